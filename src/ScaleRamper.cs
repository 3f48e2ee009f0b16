/*
 * Cycles an object's local scale through the scales array, lerping each step over duration
 * seconds. In order mode it starts at scales[0], goes to the last entry, and then moves through
 * index 1 onward, wrapping at the end. In random mode it draws indices without repeats until each
 * has been used, then refills. Demo.OnScaleDuration replaces duration with
 * Demo.instance.scaleDuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleRamper : MonoBehaviour{ 
    public static float scaleRampDelay = 0f;
    Vector3 currentScale;
    Vector3 startScale = Vector3.one;
    Vector3 endScale = Vector3.zero;
    public float duration = 1f;
    float time;

    public Vector3[] scales;
    int scaleIndex = 0;
    bool randomScales;
    List<int> rindex;
    Transform _transform;

    float delayTimer;
    float delayDuration;

    void Awake() {
    }
    void Start() {
        Demo.OnScaleDuration += OnScaleDuration;
        _transform = transform;
        // The scales array must be non-empty before Start.
        startScale = scales[0];
        endScale = scales[scales.Length - 1];

        if (randomScales) {
            rindex = new List<int>();
            startScale = scales[GetRandomScaleIndex()];
        }
    }

    void OnScaleDuration() {
        duration = Demo.instance.scaleDuration;
    }

    /// <summary>
    /// This works as a bag. With 3 scales, each of 0, 1 and 2 is returned once before the list
    /// refills.
    /// </summary>
    private int GetRandomScaleIndex() {
        int rslist;
        if (rindex.Count == 0) {
            for (int i = 0; i < scales.Length; i++) {
                rindex.Add(i);
            }
        }

        rslist = Random.Range(0, rindex.Count);
        int returnIndex = rindex[rslist];
        rindex.RemoveAt(rslist);
        return returnIndex;
    }

    void Update() {
        if (time <= duration) {
            // A duration changed by the event takes effect immediately, because t is recomputed
            // every frame.
            float t = time / duration;
            currentScale = Vector3.Lerp(startScale, endScale, t);
            _transform.localScale = currentScale;
            time += Time.smoothDeltaTime;
        } else {
            // The reached target becomes the new start. In random mode, the first draw after a
            // refill can pick the scale just reached.
            _transform.localScale = currentScale;
            startScale = currentScale = endScale;
            if (!randomScales) {
                scaleIndex += 1;
                if (scaleIndex == scales.Length) {
                    scaleIndex = 0;
                }
                endScale = scales[scaleIndex];
            } else {
                endScale = scales[GetRandomScaleIndex()];
            }
            time = 0f;
        }
    }

    private void OnDestroy() {
        Demo.OnScaleDuration -= OnScaleDuration;
    }
}
