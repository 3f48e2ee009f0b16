/*
 * Animates this object's local scale. Update first spends initTimerLegacy3 seconds lerping from
 * originalScale to bouncerStartScale; both still equal the original scale then, so the scale is
 * held steady. After that it swings between the original scale and bouncerEndScaleValue times it,
 * using smootherstep easing and swapping the two ends after each leg. Once EndAll is called, every
 * later frame skips the bounce and eases back to the original scale over finalTimerLegacy seconds,
 * and then the component destroys itself.
 */
using UnityEngine;

public class ExpensiveBouncer : MonoBehaviour
{
    float bounceTimer = 0;


    Vector3 bouncerOriginalPosition;
    float bouncerStartPosition;
    float bouncerEndPosition;

    float initTimerLegacy = 0.5f;
    float bouncerTimerLegacy = 0.5f;

    float initTimer;


    //second Bouncer.


    float initTimerLegacy2 = 0.25f;
    float bouncerTimerLegacy2 = 0.2337f;

    float bounceTimer2 = 0;
    float bouncerStartPosition2;
    float bouncerEndPosition2;

    float initTimer2;

    //third bouncer grows.

    Vector3 originalScale;

    public float initTimerLegacy3 = 0.25f;
    public float bouncerTimerLegacy3 = 0.2337f;


    float bounceTimer3 = 0;
    Vector3 bouncerStartScale;
    Vector3 bouncerEndScale;
    /// <summary>
    /// Read only once, in Start, to build bouncerEndScale. With the default 2, the bounce reaches
    /// twice the starting scale, and changing the value afterwards has no effect.
    /// </summary>
    public float bouncerEndScaleValue = 2;

    float initTimer3;

    bool endAllNow = false;
    Vector3 finalScaleStart;
    float finalTimer;
    float finalTimerLegacy = 0.25f;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        bouncerOriginalPosition = transform.localPosition;
        bouncerStartPosition = bouncerOriginalPosition.x;
        bouncerStartPosition -= 4;

        bouncerEndPosition = bouncerOriginalPosition.x;
        bouncerEndPosition += 4;

        bouncerStartPosition2 = bouncerOriginalPosition.z;
        bouncerStartPosition2 -= 1.337f;

        bouncerEndPosition2 = bouncerOriginalPosition.z;
        bouncerEndPosition2 += 1.337f;


        originalScale = transform.localScale;
        bouncerStartScale = originalScale;
        bouncerEndScale = originalScale;
        bouncerEndScale *= bouncerEndScaleValue;
    }

    public void EndAll()
    {
        endAllNow = true;
        // Records whatever scale the bounce has reached at this moment, so the closing ease starts
        // from there without a jump.
        finalScaleStart = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (endAllNow)
        {
            // t passes 1 on the last frame or two, but Vector3.Lerp clamps t to 0..1, so those
            // frames simply hold originalScale. Destroy(this) removes only this component, not the
            // GameObject.
            float t = finalTimer / finalTimerLegacy;
            transform.localScale = Vector3.Lerp(finalScaleStart,originalScale,t);

            if (finalTimer > finalTimerLegacy)
            {
                Destroy(this);
            }

            finalTimer += Time.deltaTime;

            return;
        }

        if (initTimer3 <= initTimerLegacy3)
        {
            float t = initTimer3 / initTimerLegacy3;
            // Smootherstep, 6t^5 - 15t^4 + 10t^3, which gives an eased start and finish. For
            // example, t = 0.25 gives 0.015625 * 6.625 ≈ 0.1035, and t = 0.5 gives exactly 0.5.
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            transform.localScale = Vector3.Lerp(originalScale, bouncerStartScale,t);

            initTimer3 += Time.deltaTime;
            return;
        }

        // Uses the same timer as the check below, so whenever the branch runs t2 stays within
        // 0..1.
        float t2 = bounceTimer3 / bouncerTimerLegacy3;
        t2 = t2 * t2 * t2 * (t2 * (6f * t2 - 15f) + 10f);

        if (bounceTimer3 <= bouncerTimerLegacy3)
        {
            transform.localScale = Vector3.Lerp(bouncerStartScale, bouncerEndScale, t2);

            bounceTimer3 += Time.deltaTime;
            return;
        }

        // Swapping the ends reverses direction for the next leg. The frame that swaps leaves the
        // scale where the previous leg stopped.
        bounceTimer3 = 0;
        Vector3 temp = bouncerStartScale;
        bouncerStartScale = bouncerEndScale;
        bouncerEndScale = temp;
    }
}
