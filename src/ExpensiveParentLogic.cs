/*
 * Eases this object from its starting local position to a fixed target over three seconds with
 * smootherstep. It then rests there until NoderMain raises OnEndExpensiveShuffle, eases back to
 * the start over two seconds and removes the component.
 */
using UnityEngine;

public class ExpensiveParentLogic : MonoBehaviour
{
    Vector3 originalLocalPosition, startLocalPosition;
    float timer;
    float timer2;
    Vector3 targetLocalPosition = new Vector3(-1.5f, 35.3f, 37.4f);

    float timerLegacy = 3f;
    float timerLegacy2 = 1f;

    bool goBack;
    private void Awake()
    {
        originalLocalPosition = transform.localPosition;
        startLocalPosition = targetLocalPosition;
        startLocalPosition.y = 0;
        // OnDestroy unsubscribes.
        NoderMain.OnEndExpensiveShuffle += OnEndExpensiveShuffle;
    }
    void Start()
    {

    }

    void OnEndExpensiveShuffle()
    {
        goBack = true;
        timer = 0;
        // Restarting the timer and shortening the duration turns the return into a fresh
        // two-second ease from the target.
        timerLegacy = 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (goBack)
        {
            float t = timer / timerLegacy;
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            transform.localPosition = Vector3.Lerp(targetLocalPosition, originalLocalPosition, t);

            timer += Time.deltaTime;

            if(timer >= timerLegacy)
            {
                Destroy(this);
            }

            return;
        }


        // After three seconds, t2 exceeds 1 and the polynomial grows past 1, but Vector3.Lerp
        // clamps it. The object therefore stays at the target while the timer keeps counting.
        float t2 = timer / timerLegacy;
        t2 = t2 * t2 * t2 * (t2 * (6f * t2 - 15f) + 10f);

        transform.localPosition = Vector3.Lerp(originalLocalPosition, targetLocalPosition, t2);
        timer += Time.deltaTime;

    }

    private void OnDestroy()
    {
        // Pairs with the subscription in Awake, so the static event stops calling this component
        // once it is destroyed.
        NoderMain.OnEndExpensiveShuffle -= OnEndExpensiveShuffle;
    }
}
