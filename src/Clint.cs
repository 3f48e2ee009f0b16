/*
 * Animates a sprite's entrance, idle swing and fade-out after Play is called through the static
 * instance. Play resets the scale to zero and raises fadeIn and startIntro. Update then grows the
 * scale, fades the colour in and slides the sprite to targetLocalPosition; when the fade ends, it
 * attaches a ColorRamperForSprites to keep cycling the colour. Eight seconds after Play a
 * coroutine calls Stop, which clears the intro flags, removes the ramper and fades the alpha to
 * zero.
 */
using System.Collections;
using UnityEngine;

public class Clint : MonoBehaviour
{
    public static Clint instance;
    public Color startColor = Color.red,
        endColor = Color.blue;

    public float scaleTimeLegacy = 0.7337f,
        fadeTimeLegacy = 0.5f;

    private float fadeOutTimeLegacy = 0.7337f;
    private ColorRamperForSprites crfs;
    private bool startIntro,
        fadeIn,
        fadeOut;
    private float scaleTime = 0,
        fadeTime = 0,
        fadeOutTime = 0;
    private SpriteRenderer sr;
    private Color oColor,
        fadeOutColor,
        fadeOutStartColor;

    public Vector3 startRotation = new Vector3(0, 23, 0),
        endRotation = new Vector3(0, 17, 0);
    public float rotationFlowTimerLegacy = 1f;

    private Vector3 originalLocalPosition;
    public Vector3 targetLocalPosition;
    public Vector3 targetLocalScale;
    public float rotationFlowTimer = 0;

    // Use this for initialization
    private void Awake()
    {
        instance = this;
        sr = gameObject.GetComponent<SpriteRenderer>();
        // Starts as fully transparent red, which becomes the fade-in's start colour.
        sr.color = new Color(1, 0, 0, 0);
        oColor = sr.color;
        originalLocalPosition = transform.localPosition;
    }

    /// <summary>
    /// Counts down only while startIntro is set. The rotation swing begins once it drops below
    /// zero, about five seconds after the first Play.
    /// </summary>
    private float timerBeforeSpazmer = 5f;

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
        StartCoroutine(StopNumerator(8f));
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
        // Start and end share the current colour, with only the alpha dropped to 0, so the
        // fade-out keeps the hue the ramper left.
        fadeOutColor = sr.color;
        fadeOutStartColor = sr.color;
        fadeOutColor.a = 0;
        // Removing the ramper stops it from overwriting sr.color, which would otherwise cancel the
        // fade.
        Destroy(crfs);
    }

    // Update is called once per frame
    private void Update()
    {
        if (fadeOut)
        {
            fadeOutTime += Time.smoothDeltaTime;
            float time = fadeOutTime / fadeOutTimeLegacy;
            // Smootherstep over 0.7337 s. Color.Lerp clamps, so once the fade finishes the sprite
            // stays transparent.
            time = time * time * time * (time * (6f * time - 15f) + 10f);
            sr.color = Color.Lerp(fadeOutStartColor, fadeOutColor, time);
        }
        if (fadeIn)
        {
            fadeTime += Time.smoothDeltaTime;
            // Quadratic ease over fadeTimeLegacy. At 0.25 s of 0.5 s the value is 0.5 squared =
            // 0.25, so colour and position start slowly.
            float lerpValue = fadeTime / fadeTimeLegacy;
            lerpValue *= lerpValue;
            sr.color = Color.Lerp(oColor, endColor, lerpValue);
            transform.localPosition = Vector3.Lerp(
                originalLocalPosition,
                targetLocalPosition,
                lerpValue
            );
            if (fadeTime > fadeTimeLegacy) // max timer :)
            {
                fadeIn = false;
                // AddComponent runs the ramper's Awake immediately, so the ramper starts from the
                // colour just written and carries on from it.
                crfs = gameObject.AddComponent<ColorRamperForSprites>();
                crfs.startColor = startColor;
                crfs.endColor = endColor;
                crfs.duration = 0.337f;
            }
        }
        if (startIntro)
        {
            float lerpValue = scaleTime / scaleTimeLegacy;
            lerpValue *= lerpValue;
            // Keeps writing every frame after the target is reached, and the clamped Lerp then
            // holds targetLocalScale.
            transform.localScale = Vector3.Lerp(
                new Vector3(0, 0, 0),
                targetLocalScale,
                lerpValue
            );
            scaleTime += Time.smoothDeltaTime;

            // now flow movement
            if (timerBeforeSpazmer < 0) // rotation spazmer by a timer
            {
                float lerpValueRotation = rotationFlowTimer / rotationFlowTimerLegacy; // gm
                transform.localRotation = Quaternion.Slerp(
                    Quaternion.Euler(startRotation),
                    Quaternion.Euler(endRotation),
                    lerpValueRotation
                ); // gm
                rotationFlowTimer 
                    += Time.deltaTime;
                // Swapping the ends makes the Y rotation swing back and forth between 23 and 17
                // degrees with the defaults, one second per leg.
                if (rotationFlowTimer > rotationFlowTimerLegacy)
                {
                    rotationFlowTimer = 0;
                    Vector3 temp = startRotation;
                    startRotation = endRotation;
                    endRotation = temp;
                }
            }
            else
            {
                timerBeforeSpazmer -= Time.deltaTime;
            }
        }
    }
}
