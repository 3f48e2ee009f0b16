/*
 * Pulses local scale linearly between startScale and endScale, swapping the two ends every
 * timerLegacy seconds. OnRestart shortens the period and stops the pulsing once the object has
 * shrunk back to its start scale.
 */
using UnityEngine;

public class ScaleToValue : MonoBehaviour
{
    public Vector3 endScale = new Vector3(1, 1, 1);
    public Vector3 startScale = new Vector3(0, 0, 0);

    float timerLegacy = 1f;
    float timer = 0f;
    Transform _transform;
    bool dissapear;
    bool removeIfPartOfPyramid;
    Vector3 originalLocalPosition;
    Vector3 originalEndScale = Vector3.one;
    private void Awake()
    {
        _transform = transform;
        // Captures the end scale in Awake, before any swap, so later checks can tell which way the
        // current leg is heading.
        originalEndScale = endScale;
    }

    private void Start()
    {
        NoderMain.OnRestart += Dissapear;
        NoderMain.OnRemovePyramidPart += RemoveThePyramidPart;
        _transform.localScale = startScale;

        originalLocalPosition = _transform.localPosition;
    }

    void Dissapear()
    {
        dissapear = true;
        // Each call multiplies the period again: 1 second becomes 0.7, then 0.49.
        timerLegacy *= 0.7f;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        float lerpValue = timer / timerLegacy;
        _transform.localScale = Vector3.Lerp(startScale, endScale, lerpValue);

        // Until this swap, timer can exceed timerLegacy by one frame, and Lerp clamps that
        // overshoot.
        if (timer > timerLegacy)
        {
            Vector3 temp = startScale;
            Vector3 temp2 = endScale;

            endScale = temp; 
            startScale = temp2;

            timer = 0;


            // After the swap, endScale equal to the original means the leg that just finished
            // moved toward the original start scale. The object therefore stops there, at zero
            // size with the default values.
            if (dissapear && endScale == originalEndScale)
            {
                this.enabled = false;
                return;
            }

            if (removeIfPartOfPyramid)
            {
                this.enabled = false;
                return;
            }


        }
    }
    void RemoveThePyramidPart()
    {

    }

    private void OnDestroy()
    {
        // Unsubscribes both handlers added in Start, so the static events stop calling a destroyed
        // component.
        NoderMain.OnRestart -= Dissapear;
        NoderMain.OnRemovePyramidPart -= RemoveThePyramidPart;


    }
}
