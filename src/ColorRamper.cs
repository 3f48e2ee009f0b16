/*
 * Tints every particle renderer under this object with a colour that ramps linearly from one entry
 * of colors to the next. Start gives all of them one private material copy, so the tint changes
 * only these particles and not the shared asset. The ramp length follows Demo's colorDuration
 * whenever Demo raises OnColorDuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorRamper : MonoBehaviour
{
    private Color startColor = Color.red,
        endColor = Color.blue,
        currentColor;
    public float duration = 1f;
    private float time = 0;
    private Material modelMaterialInstance;
    public Color[] colors;
    private int colorIndex = 0;
    private bool randomColors = true;

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        Demo.OnColorDuration += OnColorDuration;
        modelMaterialInstance = Instantiate(
            gameObject.GetComponentInChildren<ParticleSystemRenderer>().material
        );
        ParticleSystemRenderer tempPsr = gameObject.GetComponentInChildren<
            ParticleSystemRenderer
        >();
        foreach (
            ParticleSystemRenderer psr in gameObject.GetComponentsInChildren<ParticleSystemRenderer>()
        )
        {
            psr.material = modelMaterialInstance;
            psr.trailMaterial = modelMaterialInstance;
        }
        gameObject.GetComponentInChildren<ParticleSystemRenderer>().material =
            modelMaterialInstance;
        tempPsr.trailMaterial = modelMaterialInstance;

        // colors must hold at least one entry. With random order on, the first start colour is
        // drawn from the bag instead.
        startColor = colors[0];
        if (randomColors)
        {
            rindex = new List<int>();
            startColor = colors[GetRandomColorIndex()];
        }
    }

    private void OnColorDuration()
    {
        duration = Demo.instance.colorDuration;
    }

    private List<int> rindex;

    /// <summary>
    /// Draws without repeats: the bag is refilled with every index when it is empty, so each colour
    /// is used once per cycle. With three colours, the bag [0,1,2] might yield 1, then 2, then 0,
    /// and then refill.
    /// </summary>
    private int GetRandomColorIndex()
    {
        int index;
        if (rindex.Count == 0)
            for (int i = 0; i < colors.Length; i++)
                rindex.Add(i);

        index = Random.Range(0, rindex.Count);
        int retVal = rindex[index];
        rindex.RemoveAt(index);
        return retVal;
    }

    // Update is called once per frame
    private void Update()
    {
        // The first ramp ends at Color.blue, the field's initial value; later end colours come
        // from colors.
        if (time <= duration)
        {
            // Because duration is read every frame, a change from OnColorDuration takes effect in
            // the middle of a ramp.
            float lerpValue = time / duration;

            currentColor = Color.Lerp(startColor, endColor, lerpValue);
            modelMaterialInstance.SetColor("_TintColor", currentColor);
            time += Time.smoothDeltaTime;
        }
        else
        {
            modelMaterialInstance.SetColor("_TintColor", currentColor);
            // The finished end colour becomes the next start, so consecutive ramps join without a
            // jump.
            startColor = currentColor = endColor;
            if (!randomColors)
            {
                colorIndex++;
                if (colorIndex == colors.Length)
                    colorIndex = 0;
                endColor = colors[colorIndex];
            }
            else
            {
                endColor = colors[GetRandomColorIndex()];
            }
            time = 0;
        }
    }

    private void OnDestroy()
    {
        Demo.OnColorDuration -= OnColorDuration;
    }
}
