/*
 * Slides two child halves together from a 60-unit split along local z over two seconds, then keeps
 * the object spinning until NoderMain's events change what it does. OnFocusHorizon starts a
 * one-second scale-up toward 3.7 and hides a sibling sphere. OnOpenPill acts only after that
 * scale-up finishes: it turns the object to -90 degrees yaw over one second, then moves the halves
 * back apart while the sphere regrows, and destroys the object. Update picks the phase from the
 * horizonFocus and openPill flags and the elapsed-time fields. The handlers are subscribed in
 * Start and removed in OnDestroy.
 */
using UnityEngine;


public class HalfTab : MonoBehaviour {
    public Transform topHalf;
    public Transform bottomHalf;

    
    /// <summary>
    /// These are the resting positions the halves close onto. Awake records them before offsetting,
    /// so a top half at z 0 starts at z 60 and a bottom half at z 0 starts at z -60.
    /// </summary>
    Vector3 topHalfOriginalPosition;
    Vector3 bottomHalfOriginalPosition;
    Vector3 topHalfPositionStart;
    Vector3 bottomHalfPositionStart;

    float closeTimer;
    float closeTimerLegacy = 2;
    float rotateTimerLegacy = 2;
    float horizonFocusTimerLegacy = 1f;
    private Vector3 targetHorizonFocusScale = new Vector3(3.7f, 3.7f, 3.7f);
    private Vector3 originalHorizonFocusScale = Vector3.zero;
    
    bool horizonFocus;
    float horizonFocusTimer;
    Transform sphereSibling;
    Vector3 originalSphereSiblingScale;

    bool openPill;
    float openPillTimer;
    Quaternion originalRotationWhenOpenPill;
    float openPillTimerLegacy = 1f;
    float openPillTimerLegacy2 = 1f;
    float openPillTimer2;

    float lifeTime = 1f;


    private void Awake() {
        topHalfOriginalPosition = topHalf.localPosition;
        bottomHalfOriginalPosition = bottomHalf.localPosition;
        // The split positions saved just below are where the closing lerp starts and where the
        // open-pill phase sends the halves back to.
        topHalf.localPosition = new Vector3(topHalf.localPosition.x, topHalf.localPosition.y, topHalf.localPosition.z + 60f);
        bottomHalf.localPosition = new Vector3(bottomHalf.localPosition.x, bottomHalf.localPosition.y, bottomHalf.localPosition.z - 60f);
        topHalfPositionStart = topHalf.localPosition;
        bottomHalfPositionStart = bottomHalf.localPosition;
    }
    private void Start() {
        NoderMain.OnFocusHorizon += OnFocusHorizon;
        NoderMain.OnOpenPill += OnOpenPill;
    }

    void OnFocusHorizon() {
        // The scale-up starts from whatever scale the object has when the event fires.
        originalHorizonFocusScale = transform.localScale;
        horizonFocus = true;
        // The sphere is found under the parent's "Graphics" child by name, and the next line needs
        // it to exist. The last pill phase also uses sphereSibling, so that phase depends on this
        // handler having run first.
        sphereSibling = transform.parent.Find("Graphics").Find("Sphere");
        originalSphereSiblingScale = sphereSibling.localScale;
        sphereSibling.localScale = new Vector3(0f, 0f, 0f);

    }

    void OnOpenPill() {
        openPill = true;
        originalRotationWhenOpenPill = transform.localRotation;
    }

    private void Update() {
        if (horizonFocus) {
            // The t value goes from 0 to 1 over horizonFocusTimerLegacy (1 s), so at 0.5 s the
            // scale is halfway to 3.7. The spin continues during this time.
            if (horizonFocusTimer <= horizonFocusTimerLegacy) {
                float t = horizonFocusTimer / horizonFocusTimerLegacy;
                transform.localScale = Vector3.Lerp(originalHorizonFocusScale, targetHorizonFocusScale, t);
                horizonFocusTimer += Time.deltaTime;
                // With lifeTime at 1, the spin runs at 20, 120 and 60 degrees per second about x,
                // y and z.
                transform.Rotate((lifeTime * 20) * Time.smoothDeltaTime, (lifeTime * 120) * Time.smoothDeltaTime , (lifeTime * 60) * Time.smoothDeltaTime);
            } else {
                if (openPill) {
                    if (openPillTimer <= openPillTimerLegacy) {
                        float t = openPillTimer / openPillTimerLegacy;
                        Quaternion q = Quaternion.Euler(new Vector3(0, -90f, 0));
                        // Slerp goes from the rotation captured in OnOpenPill to an absolute local
                        // yaw of -90.
                        transform.localRotation = Quaternion.Slerp(originalRotationWhenOpenPill, q, t);
                        openPillTimer += Time.deltaTime;
                    } else {
                        // In the final stage the halves return from their closed positions to the
                        // 60-unit split while the sphere grows from zero. After
                        // openPillTimerLegacy2 (1 s) the object is destroyed.
                        float t = openPillTimer2 / openPillTimerLegacy2;
                        topHalf.localPosition = Vector3.Lerp(topHalfOriginalPosition, topHalfPositionStart, t);
                        bottomHalf.localPosition = Vector3.Lerp(bottomHalfOriginalPosition, bottomHalfPositionStart, t);
                        sphereSibling.localScale = Vector3.Lerp(Vector3.zero, originalSphereSiblingScale, t);
                        
                        openPillTimer2 += Time.deltaTime;
                        if (openPillTimer2 > openPillTimerLegacy2) {
                            Destroy(gameObject);
                        }
                    }
                } else {
                    transform.Rotate((lifeTime * 20) * Time.smoothDeltaTime, (lifeTime * 120) * Time.smoothDeltaTime , (lifeTime * 60) * Time.smoothDeltaTime);
                }
                
            }
            
        } else {
            // In the default closing branch, closeTimer goes past 2 and t passes 1. Vector3.Lerp
            // clamps t, so the halves stay at rest, and the spin starts from that point.
            float t = closeTimer / closeTimerLegacy;
            topHalf.localPosition = Vector3.Lerp(topHalfPositionStart, topHalfOriginalPosition, t);
            bottomHalf.localPosition = Vector3.Lerp(bottomHalfPositionStart, bottomHalfOriginalPosition, t);

            closeTimer += Time.deltaTime;
            if (closeTimer >= closeTimerLegacy) {
                transform.Rotate((lifeTime * 20) * Time.smoothDeltaTime, (lifeTime * 120) * Time.smoothDeltaTime , (lifeTime * 60) * Time.smoothDeltaTime);
            }
        }
    }

    private void OnDestroy() {
        NoderMain.OnFocusHorizon -= OnFocusHorizon;
        NoderMain.OnOpenPill -= OnOpenPill;
    }
}
