/*
 * Rotates the object by putting a new parent at its world position and easing that parent's local
 * rotation from identity to targetRotation over duration seconds. When it finishes, it can delete
 * the helper parent and restore the original parent, and it then removes this component.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    Transform _transform;
    Transform _oldParent;

    public bool resetToOldParentAfter = true;
    public float duration = 3f;
    private float timer;

    private Quaternion startRotation;
    public Quaternion targetRotation;
    void Start() {
        _transform = transform;
        _oldParent = _transform.parent;
        GameObject go = new GameObject("RainbowParentRotator");
        go.transform.position = _transform.position;
        // Reparenting keeps the world pose, so the rotation pivots around the object's own
        // position.
        _transform.parent = go.transform;

        startRotation = Quaternion.identity;

    }

    // Update is called once per frame
    void Update() {
        if (timer <= duration) {
            float t = timer / duration;
            // This is smootherstep, so halfway through the duration the rotation is exactly
            // halfway.
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            _transform.parent.localRotation = Quaternion.Slerp(startRotation, targetRotation, t);
            timer += Time.deltaTime;
        } else {
            End();
        }
    }
      
    private void End() {
        if (resetToOldParentAfter) {
            // The destroy is deferred, so the child is reparented first and keeps the rotated
            // world pose.
            Destroy(_transform.parent.gameObject);
            _transform.parent = _oldParent;
        }
        Destroy(this);
    }
}
