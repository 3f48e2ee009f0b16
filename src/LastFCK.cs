/*
 * Pins a sprite in front of the main camera. Once Play is called, it fades the sprite in through
 * its ColorRamperForSprites while rocking it back and forth about local y. Awake needs a main
 * camera and that component on the same object.
 */
using UnityEngine;

public class LastFCK : MonoBehaviour {
    public static LastFCK instance;

    ColorRamperForSprites crfs;
   
    bool fadeIn;

    private float legacy = 7.337f;
    private float timer;

    private float rLegacy = 1f;
    private float rTimer;
    private Vector3 ogRota;
    private Vector3 targetRota;

    public void Play() {
        fadeIn = true;
    }

    void Awake() {
        transform.parent = Camera.main.transform;
        // Because the sprite is parented to the camera, this local offset of (0.12, 0, 4) keeps it
        // in view wherever the camera moves.
        transform.localPosition = new Vector3(.12f, 0f, 4f);
        transform.localRotation = Quaternion.identity;
        instance = this;
        crfs = gameObject.GetComponent<ColorRamperForSprites>();
        // Both ramp colors start transparent, so the sprite stays invisible until Play.
        crfs.startColor.a = 0f;
        crfs.endColor.a = 0f;
        ogRota = transform.localRotation.eulerAngles;
        targetRota = ogRota;
        targetRota.y = 10;



    }
    void Start() {

    }

    void Update() {
        if (fadeIn) {
            // Alpha rises linearly over 7.337 s. After that it holds the last value written.
            float t = timer / legacy;
            if (t <= 1) {
                crfs.startColor.a = t;
                crfs.endColor.a = t;
            }
            timer += Time.deltaTime;
            float tR = (rTimer / rLegacy);
            tR = tR * tR * tR * (tR * (6f * tR - 15f) + 10f);
            transform.localRotation = Quaternion.Slerp(Quaternion.Euler(ogRota), Quaternion.Euler(targetRota), tR);
            rTimer += Time.deltaTime;
            // Each second the target yaw swaps. The first swing goes from 0 to 10, then 10 to -10,
            // then -10 to 10, each eased with smootherstep.
            if (rTimer > rLegacy) {
                ogRota = targetRota;
                targetRota.y = targetRota.y * -1f;
                rTimer = 0f;
            }
        }
    }
}
