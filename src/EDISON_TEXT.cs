/*
 * After Play is called through the static instance, slides the text's local x over eight seconds
 * from its starting x to -2.5 times it (for example, 4 to -10), leaving y and z unchanged.
 */
using UnityEngine;

public class EDISON_TEXT : MonoBehaviour
{
    public static EDISON_TEXT instance;
    private float timer = 0,
        legacy = 8f;
    private Vector3 originalPosition,
        endPosition;
    private bool startAnimation = false;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        originalPosition = transform.localPosition;
        endPosition = originalPosition;
        endPosition.x = endPosition.x * -2.5f;
    }

    public void Play()
    {
        startAnimation = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (startAnimation)
        {
            float lerpValue = timer / legacy;
            // The position is written only while the timer is under eight seconds, so it rests at
            // the value from the last frame before that.
            if (timer < legacy)
                transform.localPosition = Vector3.Lerp(originalPosition, endPosition, lerpValue);
            timer += Time.deltaTime;
        }
    }
}
