/*
 * After a two-second delay, Update runs a one-second eased transition that tilts the camera rig,
 * pulls the camera back and raises this object to local y 19. Near its end it removes the Tunnel
 * component, plays the splash, destroys the ping-pong object and starts a coroutine that plays the
 * pyramid and ramps a color. firstTime and playSplashOnce keep these one-off steps from repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wata : MonoBehaviour
{
    public static Wata instance;
    /// <summary>
    /// Length in seconds of the eased transition run by Update.
    /// </summary>
    private float timerLegacy = 1f;

    private float timer;

    public Vector3 startVector;
    public Vector3 endVector;

    public bool startMovement;

    private bool firstTime = true;
    private bool firstTime2 = true;

    private float cameraTimer;
    private float cameraTimerLegacy = 3f;
    private float legacy2 = 5f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        startVector = transform.localPosition;
        endVector.x = startVector.x;
        endVector.z = startVector.z;
        ogp = transform.localPosition;
        tp = ogp;
        // Target of the rise: same x and z as the start, with y set to 19.
        tp.y = 19;
        StartCoroutine(StartMovement(2f));
    }

    IEnumerator StartMovement(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        startMovement = true;
    }

    Vector3 ogp;

    Vector3 tp;

    IEnumerator DelayEpilepcy(float seconds)
    {
        Pyramid.instance.Play();
        // The added ColorRamper3000 gets black, red and a 0.1 second duration.
        var comp = gameObject.AddComponent<ColorRamper3000>();
        comp.startColor = Color.black;
        comp.endColor = Color.red;
        comp.duration = 0.1f;
        yield return new WaitForSeconds(3f);

        // Runs after the three-second wait, resetting the light's rotation.
        GameObject.Find("Directional Light").transform.localRotation = Quaternion.identity;
    }

    private bool playSplashOnce;

    private float timer2;


    void Update()
    {
        if (startMovement)
        {
            if (firstTime)
            {
                TearPingPongLocalPosition.instance.endThePingPong = true;
                // Detaching the camera's grandparent makes it the root, so later transform.root
                // calls rotate that object.
                Camera.main.transform.parent.parent.parent = null;

                firstTime = false;
            }

            if (timer <= timerLegacy)
            {
                float a = timer / timerLegacy;
                // Smootherstep 6a^5 - 15a^4 + 10a^3 gives an ease in and out, e.g. a = 0.5 stays
                // 0.5.
                a = a * a * a * (a * (6f * a - 15f) + 10f);
                timer += Time.deltaTime;

                Camera.main.transform.root.localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(new Vector3(45, 0, 0)), a);
                // Scaled by frame time, so z nears -274 gradually rather than at a set moment.
                Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, -274), Time.smoothDeltaTime * 7);

                transform.localPosition = Vector3.Lerp(ogp, tp, a);

                // Fires once, in the last 0.1 seconds of the transition.
                if (timer > timerLegacy - 0.1f && !playSplashOnce)
                {
                    Destroy(Camera.main.transform.root.gameObject.GetComponentInChildren<Tunnel>());
                    SplashEmitter.instance.Play();

                    playSplashOnce = true;
                    Destroy(TearPingPongLocalPosition.instance.gameObject);
                    StartCoroutine(DelayEpilepcy(3f));

                    if (Star.enRiktigFulSolve != null)
                    {
                        Destroy(Star.enRiktigFulSolve.gameObject);
                    }
                }
            }

            else
            {
                // Runs the same teardown if the window above was missed, without the coroutine or
                // Star cleanup.
                if (!playSplashOnce)
                {
                    Destroy(Camera.main.transform.root.gameObject.GetComponentInChildren<Tunnel>());
                    SplashEmitter.instance.Play();

                    playSplashOnce = true;
                    Destroy(TearPingPongLocalPosition.instance.gameObject);
                }
            }
        }
    }
}
