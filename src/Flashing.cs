/*
 * Fades this renderer's base colour from its starting value to red over flashDuration seconds on a
 * private copy of its material, then swaps in finishedMaterial and removes the component.
 */
using UnityEngine;

public class Flashing : MonoBehaviour
{
    public float flashDuration = 1.337f;
    bool isActivated = true;
    Color startColor;
    public Material finishedMaterial;
    Color endColor = Color.red;
    private float currentTime = 0.0f;
    Color currentColor;

    private Material modelMaterialInstance;

    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        // Working on a copy keeps the colour change off the original material.
        modelMaterialInstance = Instantiate(gameObject.GetComponent<Renderer>().material);
        startColor = modelMaterialInstance.GetColor("_BaseColor");
        currentColor = startColor;
        modelMaterialInstance.SetColor("_BaseColor", startColor);
        gameObject.GetComponent<Renderer>().material = modelMaterialInstance;
        currentColor = startColor;
    }

    void LateUpdate()
    {
        if (isActivated)
        {
            // proportion can pass 1 on the last frame, but Color.Lerp clamps it, so the colour
            // ends at red.
            float proportion = currentTime / flashDuration;
            currentColor = Color.Lerp(startColor, endColor, proportion);
            modelMaterialInstance.SetColor("_BaseColor", currentColor);
            if (currentTime > flashDuration)
            {
                currentTime = 0.0f;
                endColor = startColor;
                startColor = currentColor;
                isActivated = false;
                gameObject.GetComponent<Renderer>().material = finishedMaterial;
                Destroy(this);
            }
            // smoothDeltaTime is a smoothed frame time, so the fade length matches flashDuration
            // only approximately.
            currentTime += Time.smoothDeltaTime;
        }
    }
}
