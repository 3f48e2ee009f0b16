/*
 * Once Play is called through the static instance, moves the text linearly along local x for eight
 * seconds, ending at -2.5 times the starting x; starting at 2 it ends at -5.
 */
using UnityEngine;

public class FCK_TEXT : MonoBehaviour
{
    public static FCK_TEXT instance;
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
            // After eight seconds the position is no longer written, so it stays where the last
            // earlier frame put it, while the timer keeps counting.
            if (timer < legacy)
                transform.localPosition = Vector3.Lerp(originalPosition, endPosition, lerpValue);
            timer += Time.deltaTime;
        }
    }
}
