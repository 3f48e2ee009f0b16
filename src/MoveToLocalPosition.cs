/*
 * Moves an object through a list of local positions by wrapping it in a new parent and animating
 * that parent. MoveTo creates the wrapper with the object's local transform, reparents the object,
 * then configures the component and calls Init, so the start and first target exist before the
 * first Update. After an initial delay, each segment lasts duration seconds. After the last
 * position, unless loop is set, the child goes back to the original parent and the wrapper is
 * destroyed.
 */
using UnityEngine;

// This script will move to a local position and destroy itself, cool.
public class MoveToLocalPosition : MonoBehaviour {
	Vector3 currentPosition;

	Vector3 startPosition = Vector3.one;
	Vector3 endPosition = Vector3.zero;
    public float duration = 1f;
	float time;

    public bool useParentalTranslations; // Create a parent object that holds the original transform, script starts from parent. 
    public float delay;
    float delayTimer;

    public Vector3[] positions;
    int positionIndex = 0;
    Transform _transform;

    public bool loop;

    // Create a 'MoveToLocalPosition' object in position. Can also set duration,etc
    public static void MoveTo(GameObject g, Vector3[] positions, float duration, float delay = 0f, bool loop = false) {
        // Create the parent in position
        GameObject go = new GameObject("Parental_localPosition");
        // The wrapper takes the object's exact local pose under the same parent. Reparenting keeps
        // the world pose, so the object sits at the wrapper's origin and moves with it.
        go.transform.parent = g.transform.parent;
        go.transform.localPosition = g.transform.localPosition;
        go.transform.localRotation = g.transform.localRotation;
        go.transform.localScale = g.transform.localScale;
        g.transform.parent = go.transform;
        MoveToLocalPosition MonoBodyLocal = go.AddComponent<MoveToLocalPosition>();
        MonoBodyLocal.duration = duration;
        MonoBodyLocal.delay = delay;
        MonoBodyLocal.loop = loop;
        MonoBodyLocal.positions = positions;
        MonoBodyLocal.Init();
    }

    public void Init() {
        _transform = transform;
        startPosition = _transform.localPosition;
        // The first target is the last entry. With positions {A, B, C}, the path runs start, C, B,
        // C and then ends; with loop it continues A, B, C and so on. An empty array fails here.
        endPosition = positions[positions.Length - 1];
    }
    void Awake() {

    }
    void Start() {
    }

    void Update() {
        delayTimer += Time.deltaTime;
        // The delay applies only once, because delayTimer is never reset between segments.
        if (delayTimer < delay) {
            return;
        } 
        if (time <= duration) {
            float t = time / duration;
            currentPosition = Vector3.Lerp(startPosition, endPosition, t);
            _transform.localPosition = currentPosition;
            time += Time.smoothDeltaTime;
        } else {
                // The segment's last lerped position is reapplied, and the reached end becomes the
                // next start.
                _transform.localPosition = currentPosition;
                startPosition = currentPosition = endPosition;
                positionIndex++;
                if (positionIndex == positions.Length) {
                    positionIndex = 0;
                    if (!loop) {
                        // The first child is handed back to the wrapper's parent. Destroy takes
                        // effect at the end of the frame, so the lines below still run.
                        _transform.GetChild(0).parent = _transform.parent;
                        Destroy(gameObject);
                    }
                }
                endPosition = positions[positionIndex];
                time = 0f;
        }
    }

    private void OnDestroy() {

    }
}
