/*
 * Plays a one-shot scale bounce. Pulse sets a target of the original scale times scalePct, and
 * Update lerps up to it over the duration, snaps to it, then lerps back over the same duration and
 * snaps to the original. The original scale is captured once in Start, so repeated pulses never
 * compound, and calling Pulse mid-bounce restarts the growth from the original scale.
 */
using UnityEngine;

public class PulseScale : MonoBehaviour
{
    enum ScaleDirection { ToNewScale, ToOriginalScale }

    float timer;

    Vector3 originalScale;
    Vector3 pulsedScale;
    ScaleDirection direction;

    float pulseDuration;

    void Start()
    {
        originalScale = transform.localScale;
    }

    public void Pulse(float duration, float scalePct)
    {
        pulseDuration = duration;
        timer = duration;
        pulsedScale = originalScale * scalePct;
        direction = ScaleDirection.ToNewScale;
    }

	// Update is called once per frame
	void Update ()
    {
        if (timer > 0f)
        {
            timer -= Time.deltaTime;

            if (direction == ScaleDirection.ToNewScale)
            {
                if (timer <= 0f)
                {
                    timer = pulseDuration;
                    direction = ScaleDirection.ToOriginalScale;
                    transform.localScale = pulsedScale;
                }
                else
                {
                    // The fraction rises from 0 to 1 as the timer falls, e.g. duration 0.1 with
                    // 0.05 left gives 0.5, halfway to pulsedScale.
                    transform.localScale = Vector3.Lerp(originalScale, pulsedScale, (pulseDuration - timer) / pulseDuration);
                }
            }
            else if (direction == ScaleDirection.ToOriginalScale)
            {
                if (timer <= 0f)
                {
                    // The timer now stays at or below zero, so Update does nothing until the next
                    // Pulse.
                    transform.localScale = originalScale;
                }
                else
                {
                    transform.localScale = Vector3.Lerp(pulsedScale, originalScale, (pulseDuration - timer) / pulseDuration);
                }
            }
        }
	}
}
