/*
 * Animates a sprite's entrance and a staged exit after Play is called through the static instance.
 * On entry, the sprite grows from zero scale, fades from transparent red to endColor and slides to
 * targetLocalPosition, then hands colour cycling to a ColorRamperForSprites. A coroutine calls
 * Stop 2.5 seconds after Play. The exit then narrows the sprite and straightens its rotation,
 * stretches it tall, and finally drops it downward, each stage with a smootherstep ease.
 */
using System.Collections;
using UnityEngine;

public class Fara : MonoBehaviour
{
    public static Fara instance;
    public Color startColor = Color.red,
        endColor = Color.blue;

    public float scaleTimeLegacy = 0.7337f,
        fadeTimeLegacy = 0.5f;

    private float fadeOutTimeLegacy = 0.2f,
        fadeOutTimeLegacy2 = 0.1337f;
    private ColorRamperForSprites crfs;
    private bool startIntro,
        fadeIn,
        fadeOut;
    private float scaleTime = 0,
        fadeTime = 0,
        fadeOutTime = 0,
        fadeOutTime2 = 0;
    private SpriteRenderer sr;
    private Color oColor,
        fadeOutColor,
        fadeOutStartColor;

    public Vector3 startRotation = new Vector3(0, 23, 0),
        endRotation = new Vector3(0, 17, 0);
    private Vector3 finalScaleOut = Vector3.zero,
        finalPositionOut = Vector3.zero;
    public float rotationFlowTimerLegacy = 1f;

    private float finalScaleOutTimerLegacy = 0.337f;

    private Vector3 originalLocalPosition;
    public Vector3 targetLocalPosition;
    public Vector3 targetLocalScale;
    public Vector3 targetLocalScale2;
    public float rotationFlowTimer = 0;
    private float finalScaleOutTimer = 0;

    // Use this for initialization
    private void Awake()
    {
        instance = this;
        sr = gameObject.GetComponent<SpriteRenderer>();
        sr.color = new Color(1, 0, 0, 0);
        oColor = sr.color;
        originalLocalPosition = transform.localPosition;
        // Exit targets come from the inspector values: the final scale keeps targetLocalScale's z
        // but is 2 wide and 100 tall, and the final position is targetLocalPosition moved to y =
        // -800.
        finalScaleOut = targetLocalScale;
        finalScaleOut.x = 2;
        finalScaleOut.y = 100;

        finalPositionOut = targetLocalPosition;
        finalPositionOut.y = -800;
    }

    private void Start()
    {
    }

    public void Play()
    {
        scaleTime = fadeTime = 0;
        transform.localScale = new Vector3(0, 0, 0);
        fadeIn = true;
        startIntro = true;
        fadeOut = false;
        StartCoroutine(StopNumerator(2.5f));
    }

    private IEnumerator StopNumerator(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Stop();
    }

    private void Stop()
    {
        fadeOutTime = 0;
        fadeIn = false;
        startIntro = false;
        fadeOut = true;
        fadeOutColor = sr.color;
        fadeOutStartColor = sr.color;
        fadeOutColor.a = 0;
        // Removing the ramper freezes the sprite's colour, so the exit below changes only scale,
        // rotation and position.
        Destroy(crfs);
    }

    // Update is called once per frame
    private void Update()
    {
        if (fadeOut)
        {
            fadeOutTime += Time.smoothDeltaTime;
            float lerpValue = fadeOutTime / fadeOutTimeLegacy;
            lerpValue = lerpValue * lerpValue * lerpValue * (lerpValue * (6f * lerpValue - 15f) + 10f);
            // Stage one, the first 0.2 s: only x moves toward 2, so the sprite narrows while
            // keeping its height.
            Vector3 dummyScale = targetLocalScale;
            dummyScale.x = finalScaleOut.x;
            transform.localScale
                = Vector3.Lerp(
                    targetLocalScale,
                    dummyScale,
                    lerpValue);
            // Slerping from the current rotation each frame compounds, so the rotation nears
            // identity sooner than the eased value alone would suggest.
            transform.localRotation
                = Quaternion.Slerp(transform.localRotation, Quaternion.identity, lerpValue);
            // The stage-one lines above keep running on later frames, and the stages below
            // overwrite their scale.
            if (fadeOutTime > fadeOutTimeLegacy)
            {
                // Stage two, the next 0.1337 s: grows from the last stage-one scale, saved in
                // targetLocalScale2, to the 2 by 100 final scale.
                if (fadeOutTime2 <= fadeOutTimeLegacy2)
                {
                    fadeOutTime2 += Time.smoothDeltaTime;
                    float lerpValue3 = fadeOutTime2 / fadeOutTimeLegacy2;
                    lerpValue3 = lerpValue3 * lerpValue3 * lerpValue3 * (lerpValue3 * (6f * lerpValue3 - 15f) + 10f);
                    dummyScale = finalScaleOut;
                    transform.localScale
                         = Vector3.Lerp(
                             targetLocalScale2,
                             dummyScale,
                             lerpValue3);

                }
                else
                {
                    // Stage three: eases the position down to y = -800 over 0.337 s, starting from
                    // targetLocalPosition, where the fade-in left the sprite.
                    float lerpValue2 = finalScaleOutTimer / finalScaleOutTimerLegacy;
                    lerpValue2 = lerpValue2 * lerpValue2 * lerpValue2 * (lerpValue2 * (6f * lerpValue2 - 15f) + 10f);
                    transform.localPosition
                        = Vector3.Lerp(
                            targetLocalPosition,
                            finalPositionOut,
                            lerpValue2);
                    finalScaleOutTimer += Time.deltaTime;
                    // Keeps the squash, which stage one's scale above would otherwise undo.
                    transform.localScale = finalScaleOut;
                }
            }
            else
                targetLocalScale2 = transform.localScale;
        }
        if (fadeIn)
        {
            fadeTime += Time.smoothDeltaTime;
            float lerpValue = fadeTime / fadeTimeLegacy;
            lerpValue *= lerpValue;
            sr.color = Color.Lerp(oColor, endColor, lerpValue);
            transform.localPosition = Vector3.Lerp(originalLocalPosition, targetLocalPosition, lerpValue);
            if (fadeTime > fadeTimeLegacy) // max timer :)
            {
                fadeIn = false;
                // The ramper's Awake runs inside AddComponent and captures the colour written
                // above as the start of its first leg.
                crfs = gameObject.AddComponent<ColorRamperForSprites>();
                crfs.startColor = startColor;
                crfs.endColor = endColor;
                crfs.duration = 0.337f;
            }

        }
        if (startIntro)
        {
            // Quadratic growth from zero to targetLocalScale over 0.7337 s, so at half the time
            // the scale is a quarter of the target; it is held there until Stop.
            float lerpValue = scaleTime / scaleTimeLegacy;
            lerpValue *= lerpValue;
            transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), targetLocalScale, lerpValue);
            scaleTime += Time.smoothDeltaTime;
        }
    }
}
