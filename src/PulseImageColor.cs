/*
 * While pulsing, shades this object's Image between grey at 0.5 and white with the absolute sine
 * of time since level load; turning the pulse off restores white at once, fetching the Image first
 * if Start has not run yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulseImageColor : MonoBehaviour
{
    Image image;
    bool pulse = false;

    void Start()
    {
        image = GetComponent<Image>();
        pulse = false;
    }

    public void Pulse(bool p)
    {
        pulse = p;

        if (pulse == false)
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            image.color = Color.white;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (!pulse)
            return;

        float c =0.5f + Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad) * 0.5f);

        image.color = new Color(c,c,c,1f);
	}
}
