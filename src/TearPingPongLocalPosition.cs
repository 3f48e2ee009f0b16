/*
 * Swings an object's local x back and forth in eased one-second legs. When endThePingPong is set,
 * it instead eases the object once to x = 0 and then stops moving it. Awake records the start
 * position, finds child particle systems by name and starts the drip effect. The static instance
 * refers to the most recently awoken component.
 */
using UnityEngine;

public class TearPingPongLocalPosition : MonoBehaviour
{
    public static TearPingPongLocalPosition instance;

    private Transform _transform;
    private float timer;
    private Vector3 startVector;
    private Vector3 endVector;
    private Vector3 originalLocalPosition;
    private float timerLegacy = 1f;
    private float endTimerLegacy = 1f;
    public ParticleSystem dripple;
    public ParticleSystem fizzle;

    public bool endThePingPong;
    private float endTimer;
    private bool firstEnd = true;

    private void Awake()
    {
        instance = this;

        _transform = transform;
        originalLocalPosition = _transform.localPosition;
        startVector = originalLocalPosition;
        endVector = startVector;
        endVector.x += 10f;
        // Matches by object name, including this object itself; if several objects match, the last
        // one found wins.
        foreach (var item in gameObject.GetComponentsInChildren<Transform>())
        {
            if (item.name == "Fizzle")
            {
                fizzle = item.gameObject.GetComponent<ParticleSystem>();
            }
            if(item.name == "Dripple")
            {
                dripple = item.gameObject.GetComponent<ParticleSystem>();
            }
        }
        if(dripple != null)
        {
            dripple.Play();
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!endThePingPong)
        {
            if (timer <= timerLegacy)
            {
                var n = timer / timerLegacy;
                var n2 = n * n * n * (n * (6f * n - 15f) + 10f);
                // Only x is animated; y and z are re-read from the current position each frame, so
                // changes made to them elsewhere are kept.
                _transform.localPosition = Vector3.Lerp
                (
                    new Vector3(startVector.x, _transform.localPosition.y, _transform.localPosition.z),
                    new Vector3(endVector.x, _transform.localPosition.y, _transform.localPosition.z),
                    n2
                );

                timer += Time.deltaTime;
            }
            else
            {
                // After each leg the old target becomes the start and the target x is mirrored.
                // From x = 2 the legs run 2 to 12, 12 to -12, then -12 to 12, so after the first
                // leg the swing is symmetric around 0.
                var temp = startVector;
                startVector = endVector;
                endVector.x *= -1f;
                timer = 0;
            }
        }
        else
        {
            if (firstEnd)
            {
                firstEnd = false;
                // The position at the moment ending begins is captured once and used as the start
                // of the final ease.
                startVector = _transform.localPosition;
            }
            // Once endTimer passes endTimerLegacy, nothing moves the object any more.
            if (endTimer <= endTimerLegacy)
            {
                var n = endTimer / endTimerLegacy;
                var n2 = n * n * n * (n * (6f * n - 15f) + 10f);
                _transform.localPosition = Vector3.Lerp
                (
                    new Vector3(startVector.x, startVector.y, startVector.z),
                    new Vector3(0, startVector.y, _transform.localPosition.z),
                    n2
                );

                endTimer += Time.deltaTime;
            }
        }
    }
}
