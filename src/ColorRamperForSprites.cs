/*
 * Ramps a SpriteRenderer's colour linearly back and forth between startColor and endColor, one leg
 * per duration. The first leg begins from the sprite's colour at Awake; Clint and Fara add this
 * component at runtime and set its fields right after.
 */
using UnityEngine;

public class ColorRamperForSprites : MonoBehaviour
{
    public Color startColor = Color.red,
        endColor = Color.blue,
        currentColor;
    public float duration = 1f;
    private float time = 0;
    private SpriteRenderer sr;

    private void Awake()
    {
        sr = gameObject.GetComponent<SpriteRenderer>();
        currentColor = sr.color;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        float lerpValue = time / duration;
        sr.color = Color.Lerp(currentColor, startColor, lerpValue);

        time += Time.smoothDeltaTime;

        if (lerpValue >= 1)
        {
            time = 0;
            currentColor = startColor;
            Color temp = startColor;
            startColor = endColor;
            endColor = temp;
        }
    }
}
