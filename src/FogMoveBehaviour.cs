/*
 * Drifts a UI element's anchored position toward random whole-unit targets inside boundsX and
 * boundsY at a constant speed in UI units per second. Start measures the first journey from the
 * current position to targetPosition. Whenever Update finds the element on its target, it picks a
 * new target and restarts the start time and journey length, and the Lerp fraction is distance
 * covered divided by that length.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class FogMoveBehaviour : MonoBehaviour
{
    RectTransform rectTransform;

    float timer;
    float startTime;
    float journeyLength;

    public float speed = 1f;
    public Vector2 boundsX = new Vector2(0f, 300f);
    public Vector2 boundsY = new Vector2(0f, 300f);
    public Vector2 targetPosition = new Vector2(0f, 0f);
    public Vector2 startPosition = new Vector2(0f, 0f);



    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition;

        startTime = Time.time;
        journeyLength = Vector3.Distance(startPosition, targetPosition);
    }

    // per frame update
    void Update()
    {
        // once the current target is reached, pick a new random target within the bounds
        if (Vector2.Distance(targetPosition, rectTransform.anchoredPosition) <= Mathf.Epsilon)
        {
            // Each bound is a min and max pair; rounding puts the target on whole UI units.
            targetPosition = new Vector2(Mathf.RoundToInt(Random.Range(boundsX.x, boundsX.y)), Mathf.RoundToInt(Random.Range(boundsY.x, boundsY.y)));
            startPosition = rectTransform.anchoredPosition;

            startTime = Time.time;
            journeyLength = Vector3.Distance(startPosition, targetPosition);
        }

        float distCovered = (Time.time - startTime) * speed;
        float fracJourney = distCovered / journeyLength;
        // Lerp clamps the fraction at 1, so the element stops exactly on the target and the
        // distance check above then finds zero.
        rectTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, fracJourney);
    }
}
