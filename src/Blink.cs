/*
 * Moves an object smoothly to local y = 0 and, on a normal blink, back again. Start subscribes
 * only objects within 19 units of the local origin to OnBlink and OnEndBlink and disables the
 * rest. Each event resets the state that Update then plays: a wait, a smootherstep move, and for
 * OnBlink a return leg.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
    public float originalTimerLegacy = 0.5f;
    float timerLegacy = 1f;

    Transform _transform;

    Vector3 originalLocalPosition;

    bool isActivated = false;

    float originalDelayLegacy;

    float delay;

    float timer = 0;

    Vector3 start;
    Vector3 end;

    int blinkTimes = 0;

    float delayTimer = 0;

    bool endBlink = false;

    // Start is called before the first frame update
    void Start()
    {
        _transform = transform;
        originalLocalPosition = _transform.localPosition;
        if (Vector3.Distance(Vector3.zero, originalLocalPosition) < 19)
        {
            NoderMain.OnBlink += StartBlink;
            NoderMain.OnEndBlink += EndBlink;
            _transform = transform;
            originalLocalPosition = _transform.localPosition;
            start = originalLocalPosition;
            end = new Vector3(start.x, 0, start.z);
            // Splits originalTimerLegacy by height, so higher objects wait less and move longer.
            // E.g. y = 9.5 with 0.5 gives offset 0.25, so delay 0.25 and duration 0.25. |y| is
            // below 19 here, so the offset stays below originalTimerLegacy.
            float distanceOffset = originalTimerLegacy * (System.Math.Abs(originalLocalPosition.y) / 19);
            delay = originalTimerLegacy - distanceOffset;
            timerLegacy = distanceOffset;
            // originalTimerLegacy now holds this object's duration, and StartBlink restores the
            // timings from these two saved values.
            originalTimerLegacy = timerLegacy;
            originalDelayLegacy = delay;
        }
        else
            this.enabled = false;
    }

    public void StartBlink()
    {
        if (Vector3.Distance(Vector3.zero, originalLocalPosition) < 19)
        {
            isActivated = true;
            timerLegacy = originalTimerLegacy;
            delay = originalDelayLegacy;
            blinkTimes = 0;

            start = originalLocalPosition;
            end = new Vector3(start.x, 0, start.z);
            timer = 0;
            delayTimer = 0;
        }
    }

    /// <summary>
    /// endBlink stays set, so this blink and any later one stop after the first leg, leaving the
    /// object at y = 0.
    /// </summary>
    public void EndBlink()
    {
        endBlink = true;
        StartBlink();
    }

    // Update is called once per frame
    void Update()
    {
        if (isActivated)
        {
            delayTimer += Time.deltaTime;
            if (delayTimer >= delay)
            {
                timer += Time.deltaTime;
                float t = timer / timerLegacy;
                // Smootherstep 6t^5 - 15t^4 + 10t^3 gives zero speed at both ends.
                t = t * t * t * (t * (6f * t - 15f) + 10);
                Vector3 pos = Vector3.Lerp(start, end, t);
                transform.localPosition = pos;
                if (timer >= timerLegacy)
                {
                    if (blinkTimes == 0 && !endBlink)
                    {
                        Vector3 temp = start;
                        Vector3 temp2 = end;
                        end = temp;
                        start = temp2;
                        timer = 0;
                        blinkTimes++;
                        delayTimer = 0;
                        float tempLegacy = timerLegacy;
                        float tempFloat = delay;
                        // Mathf.Clamp tests the lower bound first. The return duration is
                        // therefore originalTimerLegacy whenever that exceeds 0.15337, and the
                        // return delay is always 0.5 because 0.001 is below 0.5.
                        timerLegacy = Mathf.Clamp(0.15337f, originalTimerLegacy, tempFloat);
                        delay = Mathf.Clamp(0.001f, 0.5f, tempLegacy);
                    }
                    else
                    {
                        isActivated = false;
                    }

                }

            }

        }
    }

    private void OnDestroy()
    {
        NoderMain.OnBlink -= StartBlink;
        NoderMain.OnEndBlink -= EndBlink;
    }
}
