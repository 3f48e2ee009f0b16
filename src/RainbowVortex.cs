/*
 * Builds one ring of 36 star objects around this object's position when Start runs, with no timer
 * and no timed destroy. Start's loop runs once and passes spawnOffset2 (200) as the first radius
 * and spawnOffset (33) as the next, then moves the offsets on. ShootRainbows builds the same node,
 * parent and star layout as RainbowSpawn's version. It also gives each star's ScaleRamper the
 * scales 3 and 6.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using Random = UnityEngine.Random;

public class RainbowVortex : MonoBehaviour
{
    private Transform _transform;
    public float spawnTimer;
    public float spawnTimerLegacy = 1f;
    private int spawnItteration;
    private float spawnOffset = 33;
    private float spawnOffset2 = 200;
    private void Awake()
    {
        _transform = transform;
    }

    void Start()
    {
        for (int i = 0; i < 1; i++)
        {
            
        
            // The first call uses dir true because spawnItteration is 0. Afterwards spawnOffset is
            // 200 and spawnOffset2 is 210.
            ShootRainbows(spawnOffset2, spawnOffset, spawnItteration % 2 == 0);
            spawnOffset = spawnOffset2;
            spawnOffset2 += 10;
            spawnItteration++;
            spawnTimer = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    void ShootRainbows(float rX, float rMX, bool dir = false)
    {
        float radiusX = rX;
        float radiusY = rX;
        float multiplier = rMX;
        float multiplierY = rMX;
        GameObject rainbowStarPrefab = Resources.Load("RainbowStar2") as GameObject;
        GameObject rainbowGO = Instantiate(Resources.Load("RainbowColorNode")) as GameObject;
        GameObject parentGO = new GameObject("RainbowParent");
        RainbowParent rainbowP = parentGO.AddComponent<RainbowParent>();
        rainbowP.transform.position = _transform.position;
        rainbowGO.transform.position = _transform.position;
        rainbowGO.transform.rotation = _transform.rotation;
        parentGO.transform.parent = rainbowGO.transform;
        rainbowP.startV = new Vector3(0, 0, 0);
        rainbowP.endV = new Vector3(0,0, dir == true ? 180 : -179);
        int tot = 36;
        for (int i = 0; i < tot; i++)
        {
            GameObject g = Instantiate(rainbowStarPrefab);
            g.transform.parent = parentGO.transform;
            RainbowStar rainbowStar = g.GetComponent<RainbowStar>();
            Vector3 targetPosition = Vector3.zero;
            // 36 steps of 10 degrees; i=9 gives π/2, so the first target is (200,0,0) and the next
            // is (33,0,0), moving inward.
            float perc = i*1f / tot * Mathf.PI * 2;
            float sinOp = Mathf.Sin(perc) * radiusX;
            float cosOp = Mathf.Cos(perc) * radiusY;

            targetPosition = new Vector3(sinOp,cosOp,0);
            g.transform.localPosition = Vector3.zero;
            rainbowStar.targetLocalPosition = targetPosition;

            sinOp = Mathf.Sin(perc) * multiplier;
             cosOp = Mathf.Cos(perc) * multiplierY;

            targetPosition = new Vector3(sinOp,cosOp,0);
            rainbowStar.nextTargetPosition = targetPosition;
            // The star prefab needs a ScaleRamper on itself or a child; if there is none, b is
            // null and the next line throws.
            ScaleRamper b = rainbowStar.GetComponentInChildren<ScaleRamper>();
            b.scales = new Vector3[2];
            b.scales[0] = new Vector3(3, 3, 3);
            b.scales[1] = new Vector3(6,6,6);
        }
    }
}
