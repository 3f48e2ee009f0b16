/*
 * Pupils whose local position lies within 10 units of their parent's origin subscribe to the move
 * event; any other pupil disables itself. When a pupil handles that event and no rotator exists
 * yet, it creates a shared static rotator object and becomes the lead. Every pupil that handles
 * the event is then parented to the rotator. Only the lead's Update steps the rotator through the
 * movement offsets in a repeating cycle, easing each step and pausing between steps.
 */
using System;
using UnityEngine;

public class PupilMovement : MonoBehaviour
{

    public static Transform pupilRotator;
    Vector3 pupilBounds = new Vector3(4f, 0f, 0f);
    Transform _transform;

    Vector3 originalLocalPosition;

    bool leadPupil;

    float timer = 0f;

    float timerLegacy = 0.01337f;
    float delayLegacy = 0.5f;
    float delayTimer;

    Vector3 focusPosition = Vector3.zero;
    Vector3 startPosition;
    int movementIndex;
    bool isActivated;
    Vector3[] movement = new Vector3[]
    {
        new Vector3(4f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(2f, 0f, 0f),
        new Vector3(-4f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(-4f, 0f, 0f),
        new Vector3(-2f, 0f, 0f)
    };
    void Awake()
    {
        _transform = transform;
    }
    void Start()
    {
        originalLocalPosition = _transform.localPosition;
        if (Vector3.Distance(Vector3.zero, originalLocalPosition) < 10f)
        {
            NoderMain.OnMovePupil += StartMovingPupil;
        }
        else
        {
            // A disabled pupil never joins the rotator and never runs Update.
            enabled = false;
        }
        NoderMain.OnMoveNodesToOutsideScreen += KillMe;
    }

    void KillMe()
    {
        if (leadPupil)
        {
            // Destroying the rotator also destroys every pupil parented under it.
            Destroy(pupilRotator.gameObject);
        }
    }

    void StartMovingPupil()
    {
        if (pupilRotator == null)
        {
            GameObject rotator = new GameObject("PupilRotator");
            pupilRotator = rotator.transform;
            rotator.transform.localPosition = new Vector3(0f, 0f, 0f);
            leadPupil = true;
            focusPosition = movement[movementIndex];
            startPosition = rotator.transform.localPosition;
            // Starting at -1 delays the first step by 1.5 seconds, since steps run only once
            // delayTimer exceeds 0.5.
            delayTimer = -1f;
        }
        transform.parent = pupilRotator;
        isActivated = true;
    }

    void Update()
    {

        if (leadPupil && isActivated)
        {
            delayTimer += Time.deltaTime;
            if (delayTimer > delayLegacy)
            {
                timer += Time.deltaTime;
                float normalizedTimer = timer / timerLegacy;
                // Smootherstep curve 6t^5-15t^4+10t^3 eases in and out, e.g. t=0.5 gives 0.5; Lerp
                // clamps values past 1 to focusPosition.
                normalizedTimer = normalizedTimer * normalizedTimer * normalizedTimer * (normalizedTimer * (6f * normalizedTimer - 15f) + 10f);
                pupilRotator.transform.localPosition = Vector3.Lerp(startPosition, focusPosition, normalizedTimer);
                if (timer > timerLegacy)
                {
                    timer = 0f;
                    // The next pause lasts 0.5 to 1 second, as delayTimer climbs from [-0.5,0]
                    // past 0.5.
                    delayTimer = UnityEngine.Random.Range(-0.5f, 0f);
                    startPosition = focusPosition;

                    movementIndex += 1;
                    if (movementIndex == movement.Length)
                    {
                        movementIndex = 0;
                    }
                    focusPosition = movement[movementIndex];
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Static events would otherwise keep calling this destroyed component.
        NoderMain.OnMovePupil -= StartMovingPupil;
        NoderMain.OnMoveNodesToOutsideScreen -= KillMe;
    }
}
