/*
 * Swings the base and emissive colour of this object's renderers back and forth between two
 * colours with a smootherstep ease. Awake clones the first child renderer's material and assigns
 * the copy to every child renderer except doNotRamp, which keeps its own material.
 */
using UnityEngine;

public class ColorRamper3000 : MonoBehaviour
{
    public Color startColor = Color.red,
        endColor = Color.blue,
        currentColor;
    public float duration = 1f;
    private float time = 0;
    private SpriteRenderer sr;
    private Material modelMaterialInstance;
    public Renderer doNotRamp;

    private void Awake()
    {
        modelMaterialInstance = Instantiate(
            gameObject.GetComponentInChildren<Renderer>().material
        );
        foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
        {
            if (r != doNotRamp)
            {
                r.material = modelMaterialInstance;
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        float lerpValue = time / duration;
        lerpValue = lerpValue * lerpValue * lerpValue * (lerpValue * (6f * lerpValue - 15f) + 10f); // _ease_
        Color gradientColor = Color.Lerp(currentColor, startColor, lerpValue);
        modelMaterialInstance.SetColor("_BaseColor", gradientColor);
        modelMaterialInstance.SetColor("_EmissiveColor", gradientColor);

        time += Time.smoothDeltaTime;

        // At the end of a leg, the colour reached becomes the next start and the ends swap, so the
        // ramp runs from start to end and back again.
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
