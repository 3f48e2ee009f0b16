/*
 * Plays a sprite intro and outro. Play grows the sprite from zero scale to targetLocalScale, fades
 * its color and slides its position, and 3.5 seconds later a coroutine calls Stop to begin the
 * outro. Update drives the fade-in, the scale-in and the outro as separate phases, using flags and
 * timers. When the fade-in ends it adds a ColorRamperForSprites between startColor and endColor,
 * which Stop later destroys. The outro first narrows x, then stretches to finalScaleOut, then
 * moves up to y 800. The static instance holds the last Kim to run Awake.
 */
using System.Collections;
using UnityEngine;

public class Kim : MonoBehaviour {
    public static Kim instance;

    public Color startColor = Color.red; // Adjust the initial color
    public Color endColor = Color.blue;  // Adjust the final color
    public float scaleTimeLegacy = 0.7337f;
    public float fadeTimeLegacy = 0.1337f;
    
    ColorRamperForSprites crfs;
    bool startIntro;
    private float scaleTime;

    private SpriteRenderer sr;
    private Color oColor;
    bool fadeIn;
    private float fadeTime;

    private float fadeOutTimeLegacy2 = 0.1337f;
    private float fadeOutTime2;
    private float fadeOutTimeLegacy = 0.7337f;
    bool fadeOut;
    private float fadeOutTime;
    private Color fadeOutColor;
    private Color fadeOutStartColor;
    private Vector3 originalLocalPosition;

    public Vector3 startRotation = new Vector3(0, 23, 0); // Starting rotation angles
    public Vector3 endRotation = new Vector3(0, 17f, 0); // Ending rotation angles
    public float rotationFlowTimerLegacy = 1f; // Duration of the rotation flow

    public Vector3 targetLocalPosition;
    public Vector3 targetLocalScale;
    public Vector3 targetLocalScale2;

    private Vector3 finalScaleOut = Vector3.zero;
    private Vector3 finalPositionOut = Vector3.zero;

    public float rotationFlowTimer;
    private float finalScaleOutTimer;
    private float finalScaleOutTimerLegacy = 0.337f;

    void Awake() {
        instance = this;
        sr = gameObject.GetComponent<SpriteRenderer>();
        // The sprite starts as fully transparent red, and that color becomes oColor, the start of
        // the fade-in.
        sr.color = new Color(1, 0, 0, 0);
        oColor = sr.color;
        originalLocalPosition = transform.localPosition;
        
        
        // finalScaleOut keeps the z of targetLocalScale, with x 2 and y 100. finalPositionOut
        // keeps the x and z of targetLocalPosition, with y 800. Both are fixed from the inspector
        // values at Awake.
        finalScaleOut = targetLocalScale; 
        finalScaleOut.x = 2f;
        finalScaleOut.y = 100f;

        finalPositionOut = targetLocalPosition; 
        finalPositionOut.y = 800;
    }
    
    void Start() {
    }

    public void Play() {
        // Resetting the timers and zeroing the scale lets the intro replay from nothing.
        scaleTime = fadeTime = 0f;
        transform.localScale = new Vector3(0, 0, 0);
        fadeIn = startIntro = true;
        fadeOut = false;

        // Each call to Play starts its own coroutine, so each call leads to its own Stop 3.5 s
        // later.
        StartCoroutine(StopNumerator(3.5f));
    }

    IEnumerator StopNumerator(float seconds) {
        yield return new WaitForSeconds(seconds);
        Stop();
    }

    private void Stop() {
        fadeOutTime = 0f;
        // Clearing startIntro stops the intro from overwriting the scale, so the outro lerps take
        // control of it.
        fadeIn = startIntro = false;
        fadeOut = true;

        fadeOutColor = sr.color;
        fadeOutStartColor = sr.color;
        fadeOutColor.a = 0;
        
        Destroy(crfs);
    }

    void Update() {
        if (fadeOut) {
            fadeOutTime += Time.smoothDeltaTime;
            float tR = (fadeOutTime / fadeOutTimeLegacy);
            // This is smootherstep, 6t^5 - 15t^4 + 10t^3, so 0.5 maps to 0.5. tR is not clamped
            // and goes beyond 1 once the time passes; Lerp and Slerp clamp it.
            tR = tR * tR * tR * (tR * (6f * tR - 15f) + 10f);
            
            
            // The first outro stage lasts 0.7337 s. Only x moves, toward finalScaleOut.x (2),
            // while the rotation eases toward identity from its current value each frame.
            Vector3 tGoal = targetLocalScale;
            tGoal.x = finalScaleOut.x;
            transform.localScale = Vector3.Lerp(targetLocalScale, tGoal, tR);
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, tR);
            
            
            if (fadeOutTime > fadeOutTimeLegacy) {
                // The second stage lasts 0.1337 s and goes from the scale captured at the end of
                // stage one to finalScaleOut (x 2, y 100).
                if (fadeOutTime2 <= fadeOutTimeLegacy2) {
                    fadeOutTime2 += Time.smoothDeltaTime;
                    float t2 = (fadeOutTime2 / fadeOutTimeLegacy2);
                    t2 = t2 * t2 * t2 * (t2 * (6f * t2 - 15f) + 10f);
                    Vector3 tGoal2 = finalScaleOut;
                    transform.localScale = Vector3.Lerp(targetLocalScale2, tGoal2, t2);
                    
                } else {
                    // The third stage slides the position from targetLocalPosition up to y 800
                    // over 0.337 s. Its timer keeps running afterward, and the clamped Lerp holds
                    // the sprite at the end.
                    float t2 = (finalScaleOutTimer / finalScaleOutTimerLegacy);
                    t2 = t2 * t2 * t2 * (t2 * (6f * t2 - 15f) + 10f);
                    transform.localPosition = Vector3.Lerp(targetLocalPosition, finalPositionOut, t2);
                    finalScaleOutTimer += Time.deltaTime;
                }
                

            } else {
                // During stage one this keeps recording the latest scale, so stage two starts
                // where stage one left off.
                targetLocalScale2 = transform.localScale;

            }
        }
        if (fadeIn) {
            fadeTime += Time.smoothDeltaTime;
            float t2 = (fadeTime / fadeTimeLegacy);
            // This is a quadratic ease-in. At half of fadeTimeLegacy, t2 is 0.25, so the color and
            // position are a quarter of the way along.
            t2 *= t2;
            sr.color = Color.Lerp(oColor, endColor, t2);
            transform.localPosition = Vector3.Lerp(originalLocalPosition, targetLocalPosition, t2);
            
            if (fadeTime > fadeTimeLegacy) {
                fadeIn = false;
                
                // Once the fade-in is done, color control passes to the ramper, which runs with a
                // 0.337 s duration.
                crfs = gameObject.AddComponent<ColorRamperForSprites>();
                crfs.startColor = startColor;
                crfs.endColor = endColor;
                crfs.duration = 0.337f;
            }
        }
        if (startIntro) {
            float tBetterTime = scaleTime / scaleTimeLegacy;
            // The scale-in also uses quadratic easing. It keeps running until Stop, but it reaches
            // its end at 0.7337 s, well before the 3.5 s stop, and the clamped Lerp then holds
            // targetLocalScale.
            tBetterTime *= tBetterTime;
            transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), targetLocalScale, tBetterTime);
            scaleTime += Time.smoothDeltaTime;
        }
    }
}
