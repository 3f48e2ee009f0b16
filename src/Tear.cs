/*
 * Plays a one-shot tear animation as a timed state machine driven by Update. Each stage runs a
 * timer up to its limit, then resets the timer, sets the next limit and advances tearState. The
 * stages are: grow the tear's height (3 s), flatten the cylinder (0.25 s), start the particles and
 * attach TearPingPongLocalPosition, then wait 5 s. The last stage waits 17 s before the component
 * removes itself. The colour fade runs in its own block, switched on by the third stage and timed
 * separately with currentTime.
 */
using UnityEngine;

public class Tear : MonoBehaviour
{
    private Transform _transform;
    private float timer;
    private Vector3 originalLocalScale;
    private ParticleSystem[] ps;
    public ParticleSystem fizzle;
    public ParticleSystem dripple;
    private bool hasActivatedParticleSystem;

    private Vector3 startVector;

    public Transform cylinder;
    private Vector3 cylinderStart;

    private int tearState;

    private Vector3 originalLocalPosition;
    private Vector3 endLolcalPosition;

    private float timerLegacy = 3f;

    private Color startColor = new Color(1f, 0.3993f, 0f);
    private Color endColor = Color.blue;
    private Color currentColor = new Color(1f, 0.3993f, 0f);
    public float freq = 0.1337f;
    private float exFlashDuration = 17f;
    private float currentTime;

    private bool hasResetMaterials;

    private Material modelMaterialInstance;

    private bool changeColor;

    private void Awake()
    {
        _transform = transform;
        ps = gameObject.GetComponentsInChildren<ParticleSystem>();
        originalLocalScale = _transform.localScale;

        // The tear starts flat (y scale 0) and stage 0 grows it back to 1; cylinder must be
        // assigned in the inspector or the next line throws.
        _transform.localScale = startVector = new Vector3(1f, 0f, 1f);
        cylinderStart = cylinder.localScale;
    }

    // Use this for initialization
    void Start()
    {
        // One material copy is built and given to every child renderer, so the colour writes in
        // Update change all of them at once.
        modelMaterialInstance = Instantiate(gameObject.GetComponentInChildren<Renderer>().material);
        foreach (var item in gameObject.GetComponentsInChildren<Renderer>())
        {
            item.material = modelMaterialInstance;
        }

        // The material's own _BaseColor replaces the startColor field initializer as the fade's
        // starting point.
        currentColor = modelMaterialInstance.GetColor("_BaseColor");
        startColor = currentColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (changeColor)
        {
            // Colour is only written while currentTime is below 17, so the last written value
            // comes from the final frame under that limit and is slightly short of endColor.
            if(currentTime < exFlashDuration)
            {
                float n = currentTime / exFlashDuration;
                currentColor = Color.Lerp(startColor, endColor, n);

                modelMaterialInstance.SetColor("_BaseColor", currentColor);
                modelMaterialInstance.SetColor("_EmissiveColor", currentColor);
            }
            else
            {
                if (!hasResetMaterials)
                {
                    hasResetMaterials = true;
                }
            }
            currentTime += Time.smoothDeltaTime;
        }

        if (tearState == 0)
        {
            if (timer <= timerLegacy)
            {
                var n = timer/timerLegacy;
                // Smootherstep 6n^5 - 15n^4 + 10n^3 eases in and out; for example n = 0.25 gives
                // about 0.10 and n = 0.5 gives 0.5.
                var n2 = n*n*n*(n*(6f*n - 15f) + 10f);
                _transform.localScale = Vector3.Lerp(startVector, new Vector3(1f, 1f, 1f), n2);

                timer += Time.deltaTime;
            }
            else if (!hasActivatedParticleSystem)
            {
                // The next stage reuses timer with a new limit of 0.25 s, so timer must be zeroed
                // here.
                tearState++;
                timer = 0f;
                timerLegacy = .25f;
                hasActivatedParticleSystem = true;
            }
        }
        else if (tearState == 1)
        {
                if (timer <= timerLegacy)
                {
                    var n = timer/timerLegacy;
                    var n2 = n*n*n*(n*(6f*n - 15f) + 10f);
                    cylinder.localScale = Vector3.Lerp(cylinderStart, new Vector3(1f, 0f, 1f), n2);

                    timer += Time.deltaTime;
                }
                else
                {

                    fizzle.Play();
                    dripple.Play();
                    // tearState only moves forward, so the destroyed cylinder is not touched
                    // again.
                    Destroy(cylinder.gameObject);

                    tearState++;
                    timerLegacy = 5f;
                    timer = 0f;

                    gameObject.AddComponent<TearPingPongLocalPosition>();

                    originalLocalPosition = _transform.localPosition;
                    endLolcalPosition = new Vector3(originalLocalPosition.x, originalLocalPosition.y, -30f);
                }
        }
        else if (tearState == 2)
        {
            if (timer <= timerLegacy)
            {
                var n = timer / timerLegacy;
                var n2 = n * n * n * (n * (6f * n - 15f) + 10f);

                timer += Time.deltaTime;
            }
            else
            {
                tearState++;
                timer = 0;
                timerLegacy = 17f;
                changeColor = true;
            }
        }
        else
        {
            if (timer <= timerLegacy)
            {
                var n = timer / timerLegacy;
                var n2 = n * n * n * (n * (6f * n - 15f) + 10f);

                timer += Time.deltaTime;
            }
            else
            {
                tearState++;
                // Destroying only this component stops Update, so the colour fade ends here too;
                // the GameObject and its added ping-pong component remain.
                Destroy(this);
            }
        }
    }
}
