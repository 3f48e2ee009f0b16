/*
 * Turns the object about its local y. The first sweep goes over 14 s from the start yaw to start
 * plus 360, and the second goes back over 7 s. Each sweep uses smootherstep, and the rotation
 * chases the target through Slerp, so it trails the curve slightly. After two sweeps the component
 * removes itself and puts the main camera back under oldParent.
 */
using UnityEngine;

public class RotateCameraAroundPill : MonoBehaviour {
    private float rotateTimerLegacy = 14f;
    private float rotateTimer;
    private Quaternion originalRotation;
    private float degrees = 360;
    private float startValue;
    private float endValue;
    private int timesRotating = 2;

    public Transform oldParent;

    void Start() {
        originalRotation = transform.localRotation;
        // For example, a start yaw of 30 gives an end of 390. Lerping the angle itself lets the
        // turn pass 360 instead of wrapping back.
        degrees += originalRotation.eulerAngles.y;
        startValue = originalRotation.eulerAngles.y;
        endValue = degrees;
    }

    // Update is called once per frame
    void Update() {
        float t = rotateTimer / rotateTimerLegacy;
        
        t = t * t * t * (t * (6f * t - 15f) + 10f);

        Quaternion targetRotation = Quaternion.Euler(new Vector3(originalRotation.eulerAngles.x, Mathf.Lerp(startValue, endValue, t), originalRotation.eulerAngles.z));
        // A factor of 17 × smoothDeltaTime per frame makes the rotation follow the eased target
        // instead of snapping to it.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, Time.smoothDeltaTime * 17f);
        // At the end of a sweep, the start and end swap and the next sweep's duration is halved,
        // from 14 s to 7 s.
        if (rotateTimer >= rotateTimerLegacy) {
            rotateTimer = 0f;
            float endOld = startValue;
            startValue = endValue;
            endValue = endOld;
            timesRotating -= 1;
            rotateTimerLegacy /= 2f;
        }
        if (timesRotating == 0) {
            // Destroy(this) removes only this component, and OnDestroy then reparents the camera.
            Destroy(this);
        }
        rotateTimer += Time.deltaTime;
    }

    private void OnDestroy() {
        Camera.main.transform.parent = oldParent;
    }

}
