/*
 * Fades every ColorRamperForSprites under this object in and out, and swaps two sprites. Awake
 * sets their alpha to zero and shows clint1. Play fades the alpha up over 10 s. SquashIlluminati
 * shows clint2 instead. Separately, 15 s after Start, KillAll calls Pyramid.StopAll, waits 2 s,
 * and then switches to a 4 s fade-out while Wata sinks. This object is destroyed when the fade-out
 * ends.
 */
using System.Collections;
using UnityEngine;

public class PyramidCrewLogic : MonoBehaviour {
    public static PyramidCrewLogic instance;

    private float legacy = 10f;
    private float timer;

    private ColorRamperForSprites[] cr3000s;
    private bool play;
    private bool stopAll;
    public SpriteRenderer clint1;
    public SpriteRenderer clint2;

    public void Play() {
        play = true;
    }

    void Awake() {
        instance = this;
        cr3000s = gameObject.GetComponentsInChildren<ColorRamperForSprites>();
        for (int i = 0; i < cr3000s.Length; i++) {
            cr3000s[i].startColor.a = 0f;
            cr3000s[i].endColor.a = 0f;
        }
        clint2.enabled = false;
        clint1.enabled = true;
    }
    void Start() {
        // This countdown is timed from Start, not from Play.
        StartCoroutine(KillAll(15f));
    }

    public void SquashIlluminati() {
        clint2.enabled = true;
        clint1.enabled = false;
    }

    IEnumerator KillAll(float seconds) {
        yield return new WaitForSeconds(seconds);
        Pyramid.instance.StopAll();
        yield return new WaitForSeconds(2f);
        play = false;
        stopAll = true;
        // The fade-out reuses timer and legacy, so timer is reset here. Otherwise the time from
        // the fade-in would carry over.
        timer = 0f;
        legacy = 4f;
    }

    void Update() {
        if (play) {
            float t = timer / legacy;
            // The fade-in alpha is linear, and once t passes 1 it holds the last value written.
            if (t <= 1) {
                for (int i = 0; i < cr3000s.Length; i++) {
                    cr3000s[i].startColor.a = t;
                    cr3000s[i].endColor.a = t;
                }
            }
            timer += Time.deltaTime;
        }
        if (stopAll) {


            float t = timer / legacy;
            if (t <= 1) {
                for (int i = 0; i < cr3000s.Length; i++) {
                    cr3000s[i].startColor.a = 1 - t;
                    cr3000s[i].endColor.a = 1 - t;
                }
            } else {
                Destroy(gameObject);
            }
            timer += Time.deltaTime;
            // Wata moves down 70 units per second along its own y axis until this object is
            // destroyed.
            Wata.instance.transform.Translate(0, -Time.smoothDeltaTime * 70f, 0);
        }
    }
}
