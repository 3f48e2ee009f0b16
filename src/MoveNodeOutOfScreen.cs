/*
 * Lifts its object 100 units along local y over two seconds with a smootherstep curve, then
 * deactivates the object and removes this component.
 */
using UnityEngine;

public class MoveNodeOutOfScreen : MonoBehaviour
{
    public static float DELAY_BEFORE_REMOVE;
    float myTime;
    Transform _transform;
    float timer;
    float timerLegacy = 2;
    Vector3 originalLocalPosition;
    ParticleSystem ps;
    bool hasActivatedParticleSystem = false;
    Vector3 startVector;

    public Transform cylinder;
    Vector3 cylinderStart;

    int tearState = 0;

    void Awake()
    {
        // Each Awake takes the current shared delay and raises it by 0.6, so successive instances
        // get values 0.6 apart.
        myTime = DELAY_BEFORE_REMOVE;
        DELAY_BEFORE_REMOVE += 0.6f;

        _transform = transform;
        ps = gameObject.GetComponentInChildren<ParticleSystem>();

        originalLocalPosition = _transform.localPosition;

        startVector = _transform.localPosition;

    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // timer starts at 0, so the first frame places the object at startVector.
        if (timer <= timerLegacy)
        {
            float t = timer / timerLegacy;
            t = t * t * t * (t * (6f * t - 15f) + 10);
            _transform.localPosition = Vector3.Lerp(startVector, new Vector3(originalLocalPosition.x, originalLocalPosition.y + 100, originalLocalPosition.z), t);
            timer += Time.deltaTime;
        }
        else
        {
            gameObject.SetActive(false);
            Destroy(this);
        }
    }
}
