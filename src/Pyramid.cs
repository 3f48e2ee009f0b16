/*
 * Runs the pyramid sequence after Play. The pyramid scales up while the camera's parent moves and
 * tilts to a fixed view. Then the camera root and the Wata object move on smootherstep curves, and
 * PyramidCrewLogic starts. Halfway through that move, the pyramid begins rising and spinning, and
 * theEye detaches and drifts up and away. StopAll, called by PyramidCrewLogic, starts
 * LastStarParticleExplosion and destroys the pyramid and the eye. All timers start together when
 * play is set.
 */
using UnityEngine;

public class Pyramid : MonoBehaviour {
    public static Pyramid instance;

    public Transform theEye;

    private float legacy = 5f;
    private float legacy2 = 5f;
    private float legacy3 = 5f;
    private float legacy4 = 4f;


    private bool play;
    private Vector3 ols;
    private Vector3 tls;
    private float timer;

    // For camera
    private Vector3 targetPosition = new Vector3(0f, 19f, -64.8f);
    private Vector3 targetRotation = new Vector3(-52.067f, 0f, 0f);

    private Transform cameraRotator;
    private float timer2;
    private Vector3 startPosition2 = new Vector3(0f, 19f, -64.8f);
    private Vector3 targetPosition2 = new Vector3(0f, 19f, -64.8f);
    private float timer3;

    private Vector3 startPosition3 = new Vector3(0f, 19f, -64.8f);
    private Vector3 targetPosition3 = new Vector3(0f, -237, -64.8f);
    private float timer4;

    private Vector3 ogCameraPosition;
    private Quaternion ogCameraRotation;

    private bool startScalleEye;
    private float timerLastPyramidMaybe;
    private float timerLastPyramidMaybeLegacy = 7f;

    private bool onceAgain;

    public void Play() {
        play = true;
        // The main camera must have a parent. That parent's local pose is saved as the start of
        // the camera move.
        cameraRotator = Camera.main.transform.parent;
        ogCameraPosition = cameraRotator.localPosition;
        ogCameraRotation = cameraRotator.localRotation;
    }
    void Awake() {
        instance = this;
        ols = transform.localScale;
        tls = new Vector3(2f, 2f, 2f);
    }
    void Start() {
        startPosition2 = Camera.main.transform.root.localPosition;
        // The root moves from its position at Start to (0, 19, 1000).
        targetPosition2.z = 1000f;
    }

    public void StopAll() {
        LastStarParticleExplosion.instance.Play();
        Destroy(gameObject);
        Destroy(theEye.gameObject);
    }
    void Update() {
        if (play) {
            float t = timer / legacy;
            // The scale goes toward 2 over 5 s. Because the lerp runs only while timer is under 5,
            // the last value applied is from the final frame before 5 s.
            if (timer < legacy) {
                transform.localScale = Vector3.Lerp(ols, tls, t);
            }
            timer += Time.deltaTime;

            float t2 = timer2 / legacy2;
            if (timer2 < legacy2) {
                // The camera parent eases linearly to the fixed pose at (0, 19, -64.8), pitched
                // -52.067 degrees, over 5 s.
                cameraRotator.localPosition = Vector3.Lerp(ogCameraPosition, targetPosition, t2);
                cameraRotator.localRotation = Quaternion.Slerp(ogCameraRotation, Quaternion.Euler(targetRotation), t2);
            } 
            timer2 += Time.deltaTime;
            // Phase three starts once 5 s have passed and runs another 5 s on smootherstep.
            if (timer2 >= legacy2) {
                float t3 = timer3 / legacy3;
                t3 = t3 * t3 * t3 * (t3 * (6f * t3 - 15f) + 10f);
                timer3 += Time.deltaTime;
                if (timer3 < legacy3) {
                    cameraRotator.root.localPosition = Vector3.Lerp(startPosition2, targetPosition2, t3);


                    // Halfway through phase three, 7.5 s after Play, the eye phase is switched on
                    // and stays on.
                    if (timer3 > legacy3 * 0.5f) {
                        startScalleEye = true;
                    }
                    Wata.instance.transform.localPosition = Vector3.Lerp(startPosition3, targetPosition3, t3);

                    // The onceAgain flag makes sure PyramidCrewLogic.Play is called only once.
                    if (!onceAgain) {
                        onceAgain = true;
                        PyramidCrewLogic.instance.Play();
                    }
                }
            } else {

                // Until phase three starts, Wata's current position is sampled each frame, so its
                // drop to y -237 starts from wherever it is.
                startPosition3 = Wata.instance.transform.localPosition;
                targetPosition3 = startPosition3;
                targetPosition3.y = -237;
            }

            if (startScalleEye) {
                float t4SLOWER = timer4 / legacy4;
                // Each frame this lerps from the current position toward y 137 by a fraction that
                // grows with timer4. At timer4 2 the fraction is about 0.067 per frame, so the
                // rise speeds up over time.
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, 137, transform.localPosition.z), t4SLOWER * 0.1337f);


                timerLastPyramidMaybe += Time.deltaTime;

                // The pyramid spins at 37 degrees per second about its local z.
                transform.Rotate(0, 0, Time.smoothDeltaTime * 37f);


                // Eye Code
                if (theEye.parent != null) {
                    // After detaching, the eye's localPosition is in world space, so the target of
                    // y 181, z 1137 is a world position.
                    theEye.parent = null;
                }
                theEye.localPosition =  Vector3.Lerp(theEye.localPosition,new Vector3(theEye.localPosition.x, 181, 1137f), t4SLOWER * 0.1337f);

                if (timer4 < legacy4 * 0.5) {
                    if (theEye.parent != null) {
                        theEye.parent = null;
                    }
                } else {
                    if (theEye.parent != null) {
                        theEye.parent = null;
                    }
                }

                timer4 += Time.deltaTime;
            }
        }
    }
}
