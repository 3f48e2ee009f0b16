/*
 * Spawns a ring of 18 star objects around this object's position, again every spawnTimerLegacy
 * seconds. Update adds up frame time and, when the interval passes, calls ShootRainbows with radii
 * 33 and 55 and a direction flag that flips each time. ShootRainbows puts a color node at this
 * transform's pose, parents a new RainbowParent under it and gives each star two targets on those
 * circles. Awake must cache the transform before Update runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using Random = UnityEngine.Random;

public class RainbowSpawn : MonoBehaviour
{
    private Transform _transform;
    public float spawnTimer;
    public float spawnTimerLegacy = 1f;
    private int spawnItteration;
    
    private void Awake()
    {
        _transform = transform;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        spawnTimer += Time.deltaTime;

        // The timer goes back to zero instead of having the interval taken off, so overshoot is
        // dropped: with an interval of 1 and 0.3 s frames it fires at 1.2 s, then counts again
        // from 0.
        if (spawnTimer >= spawnTimerLegacy)
        {
            // Even iterations pass true and odd ones false, so the RainbowParent end angle goes
            // 180, -179, 180 and so on.
            ShootRainbows(33, 55, spawnItteration % 2 == 0);
            spawnItteration++;
            spawnTimer = 0f;
        }
    }

    /// <summary>
    /// Fires 20 rings, one a second, flipping the flag from true on even i.
    /// </summary>
    IEnumerator trySpawning()
    {
        float gap = 1f;
        for (int i = 0; i < 20; i++)
        {
            bool a = false;
            if (i % 2 == 0)
            {
                a = true;
            }
            
            ShootRainbows(33, 55, a);
            yield return new WaitForSeconds(gap);
        }
    }
    void ShootRainbows(float rX, float rMX, bool dir = false)
    {
        float radiusX = rX;
        float radiusY = rX;
        float multiplier = rMX;
        float multiplierY = rMX;
        GameObject rainbowStarPrefab = Resources.Load("RainbowStar2") as GameObject;
        GameObject rainbowGO = Instantiate(Resources.Load("RainbowColorNode")) as GameObject;
        // Removes the node, and with it the parent and every star under it, 17 seconds after it
        // spawns.
        Destroy(rainbowGO, 17);
        GameObject parentGO = new GameObject("RainbowParent");
        RainbowParent rainbowP = parentGO.AddComponent<RainbowParent>();
        rainbowP.transform.position = _transform.position;
        rainbowGO.transform.position = _transform.position;
        rainbowGO.transform.rotation = _transform.rotation;
        parentGO.transform.parent = rainbowGO.transform;
        rainbowP.startV = new Vector3(0, 0, 0);
        // Z end angle is 180 when dir is true, else -179.
        rainbowP.endV = new Vector3(0,0, dir == true ? 180 : -179);
        int tot = 18;
        for (int i = 0; i < tot; i++)
        {
            GameObject g = Instantiate(rainbowStarPrefab);
            g.transform.parent = parentGO.transform;
            RainbowStar rainbowStar = g.GetComponent<RainbowStar>();
            Vector3 targetPosition = Vector3.zero;
            // Splits a full turn into 18 steps of 20 degrees; i=9 gives π, so the first target is
            // (0,-33,0) and the next is (0,-55,0), and i=0 sits at the top (0,r).
            float perc = i*1f / tot * Mathf.PI * 2;
            float sinOp = Mathf.Sin(perc) * radiusX;
            float cosOp = Mathf.Cos(perc) * radiusY;

            targetPosition = new Vector3(sinOp,cosOp,0);
            // Each star starts at the ring centre and only gets targets, so it spawns at the
            // centre.
            g.transform.localPosition = Vector3.zero;
            rainbowStar.targetLocalPosition = targetPosition;
            rainbowStar.timerLegacy = 1f;

            sinOp = Mathf.Sin(perc) * multiplier;
             cosOp = Mathf.Cos(perc) * multiplierY;

            targetPosition = new Vector3(sinOp,cosOp,0);
            rainbowStar.nextTargetPosition = targetPosition;
        }
    }
}
