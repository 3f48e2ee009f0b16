/*
 * Drives the camera rig from NoderMain's static events. Each handler only records a start value,
 * an end value and a duration, then raises a flag; Update eases toward the target every frame.
 * Three independent tracks exist (the root's world position, this transform's local position and
 * the parent's local rotation), so they can run at the same time. A new event on a track restarts
 * it from wherever that track currently is. Subscriptions are made in Awake and removed in
 * OnDestroy, which also runs when ActivateTunnel destroys this component.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private Transform _transform;
    public float timerLegacy = 2f;
    public float rotationTimerLegacy = 2f;
    /// <summary>
    /// The initial value of endLocalRotationLerp is replaced by every rotation handler before the
    /// rotation track can start.
    /// </summary>
    private Vector3 originalLocalPosition,
        endLocalRotationLerp = new Vector3(45, 0, 0);
    private float timer = 0;
    private bool lerpToTargetLocalPosition = false;

    private Vector3 startLocalPositionLerp, endLocalPositionLerp;

    private float rotationTimer = 0;
    private bool lerpToTargetLocalRotation = false;
    private Vector3 startLocalRotationLerp;
    private bool lerpToStrictQuaternions = false;
    public float worldPositionTimerLegacy = 3f;
    private bool tunnelMode = true,
        lerpTargetWorldPosition;
    private float worldPositionTimer = 0,
        expandedRainbowOffsetZ = -160,
        rainbowRotationOffset = 180;
    private Vector3 startWorldPositionLerp, endWorldPositionLerp;
    private bool hasRainbowExpandedView;

    private void Awake()
    {
        // Cached once; every handler and Update work through it, its parent or its root.
        _transform = transform;
        originalLocalPosition = _transform.localPosition;
        NoderMain.OnEndBlink += OnFocusCryEye;
        NoderMain.OnDropIsReleased += FocusOnTear;
        NoderMain.OnFocusHorizon += FocusHorizon;
        NoderMain.OnCreateRainbow += RainbowExpandView;
        NoderMain.OnlFlippRainbows90 += RotateTo90X;
        NoderMain.OnStartFalling += ActivateTunnel;
    }

    private void ActivateTunnel()
    {
        // Hands the rig to a Tunnel component on the root and removes this controller. Its
        // OnDestroy then drops every NoderMain subscription, so later events no longer reach it.
        transform.root.gameObject.AddComponent<Tunnel>();
        Destroy(this); // destroy the cameracontroller
    }

    private void OnFocusCryEye()
    {
    }

    private void RotateTo90X()
    {
        rotationTimer = 0;
        rotationTimerLegacy = 3f;
        lerpToTargetLocalRotation = true;
        // Starting from the parent's current Euler angles lets a call made mid-turn continue
        // smoothly instead of snapping back to an older start.
        startLocalRotationLerp = _transform.parent.localRotation.eulerAngles;
        endLocalRotationLerp = new Vector3(90, 0, 0);
    }

    private void RainbowExpandView()
    {
        // Runs once, and later rainbow events are ignored. With the initial offset of -160 the
        // target is z = -260, reached after about 20.3 seconds.
        if (!hasRainbowExpandedView)
        {
            timerLegacy = 20.337f;
            timer = 0;
            lerpToTargetLocalPosition = true;
            startLocalPositionLerp = _transform.localPosition;
            endLocalPositionLerp = new Vector3(0, 0, expandedRainbowOffsetZ - 100);
            expandedRainbowOffsetZ -= 30;
            hasRainbowExpandedView = true;
        }
    }

    private void FocusOnTear()
    {
        rotationTimer = 0;
        rotationTimerLegacy = 6f;
        lerpToTargetLocalRotation = true;
        startLocalRotationLerp = _transform.parent.localRotation.eulerAngles;
        endLocalRotationLerp = new Vector3(120, 0, 0);
    }

    private void FocusHorizon()
    {
        rotationTimer = 0;
        rotationTimerLegacy = 6f;
        lerpToTargetLocalRotation = true;
        startLocalRotationLerp = _transform.parent.localRotation.eulerAngles;
        endLocalRotationLerp = new Vector3(0, 0, 0);
        // The rotation back to level and the delayed root move overlap: the rotation runs from 0
        // to 6 s and the root move from 1.5 to 4.5 s.
        StartCoroutine(GoToSiluetteShotFromHorizon(1.5f));
    }

    private IEnumerator GoToSiluetteShotFromHorizon(float delay)
    {
        yield return new WaitForSeconds(delay);
        lerpTargetWorldPosition = true;
        worldPositionTimer = 0;
        worldPositionTimerLegacy = 3f;
        // The root position is read when the delay ends, not when the event fired.
        startWorldPositionLerp = _transform.root.position;
        endWorldPositionLerp = new Vector3(0, 80, -0);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (lerpTargetWorldPosition)
        {
            // Progress from 0 to 1 by elapsed time. The smootherstep below turns it into 6t^5 -
            // 15t^4 + 10t^3, so t = 0.25 gives about 0.10 and t = 0.5 gives 0.5; motion starts and
            // ends with zero speed.
            float lerpValueWorldPosition = worldPositionTimer / worldPositionTimerLegacy;

            // POSITION LERP
            lerpValueWorldPosition =
                lerpValueWorldPosition
                * lerpValueWorldPosition
                * lerpValueWorldPosition
                * (
                    lerpValueWorldPosition * (6f * lerpValueWorldPosition - 15f) + 10f
                ); // _ease_

            // Vector3.Lerp clamps its parameter, so on the frame where the timer passes its length
            // the eased value above 1 still lands exactly on the end position.
            _transform.root.position = Vector3.Lerp(
                startWorldPositionLerp,
                endWorldPositionLerp,
                lerpValueWorldPosition
            ); // gm

            // stop lerping after timer is done.
            if (worldPositionTimer >= worldPositionTimerLegacy)
                lerpTargetWorldPosition = false; //bye lerp
            // ADVANCE TIMER! IMPORTANT
            worldPositionTimer += Time.deltaTime; //timer
        }

        // Same timing scheme as the world track, applied to this transform's own local position.
        if (lerpToTargetLocalPosition)
        {
            float lerpValue = timer / timerLegacy;

            // POSITION LERP
            lerpValue =
                lerpValue
                * lerpValue
                * lerpValue
                * (lerpValue * (6f * lerpValue - 15f) + 10f); // _ease_
            // The stop check comes after this write, so the finishing frame still writes the
            // clamped end value before the flag clears.
            _transform.localPosition = Vector3.Lerp(
                startLocalPositionLerp,
                endLocalPositionLerp,
                lerpValue
            ); // gm
            // stop lerping after timer is done.
            if (timer >= timerLegacy)
                lerpToTargetLocalPosition = false; //bye lerp
            // ADVANCE TIMER! IMPORTANT
            timer += Time.deltaTime; //timer
        }

        // The rotation is applied to the parent, so this track turns the parent, and the camera
        // with it, while the position tracks move the camera inside it.
        if (lerpToTargetLocalRotation)
        {
            float lerpValueRotation = rotationTimer / rotationTimerLegacy;

            // ROTATION LERP
            lerpValueRotation =
                lerpValueRotation
                * lerpValueRotation
                * lerpValueRotation
                * (
                    lerpValueRotation * (6f * lerpValueRotation - 15f) + 10f
                ); // _ease_
            // Quaternion.Slerp takes the shortest arc between the two Euler orientations and
            // clamps the eased value to 1, like Lerp.
            _transform.parent.localRotation = Quaternion.Slerp(
                Quaternion.Euler(startLocalRotationLerp),
                Quaternion.Euler(endLocalRotationLerp),
                lerpValueRotation
            ); // gm

            // stop lerping after timer is done.
            if (rotationTimer >= rotationTimerLegacy)
                lerpToTargetLocalRotation = false; //bye lerp
            // ADVANCE TIMER! IMPORTANT
            rotationTimer += Time.deltaTime; //timer
        }
    }

    /// <summary>
    /// The events are static, so without this removal NoderMain would keep calling into a destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        NoderMain.OnEndBlink -= OnFocusCryEye;
        NoderMain.OnDropIsReleased -= FocusOnTear;
        NoderMain.OnFocusHorizon -= FocusHorizon;
        NoderMain.OnCreateRainbow -= RainbowExpandView;
        NoderMain.OnlFlippRainbows90 -= RotateTo90X;
        NoderMain.OnStartFalling -= ActivateTunnel;
    }
}
