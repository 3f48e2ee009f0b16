/*
 * Drives a tunnel flight and then a spin around a teardrop. Normally Awake creates the rainbow
 * spawner and starts StopRainbows, which removes the spawner after 30 s and calls
 * StartTeardropping 13 s later; with dbgVortex it goes straight to StartTeardropping.
 * StartTeardropping reverses the hierarchy so that this object becomes a child of the teardrop. It
 * also sets slepRotation, which switches Update from forward flight with roll to a 3 s slerp back
 * to identity, followed by continuous x/y rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tunnel : MonoBehaviour
{
    private RainbowSpawn rainbowSpawn;

    private RainbowVortex rainbowVortex;

    public GameObject expensisiveTearDropGameObject;

    private float speedLimit = 30f;

    private Transform _transform;

    private float speed = 30f;
    public float duration = 3f;
    private bool slepRotation;
    private float time;



    public bool dbgVortex;

    private Quaternion endRotation;

    private void Awake()
    {
        _transform = transform;

        // Without an assigned teardrop the leader ExpensiveTear's object is used, so
        // ExpensiveTear.leader must already be set when this Awake runs.
        if (expensisiveTearDropGameObject == null)
        {
            expensisiveTearDropGameObject = ExpensiveTear.leader.gameObject;
        }

        if (dbgVortex)
        {
            gameObject.GetComponentInChildren<Camera>().gameObject.transform.localPosition = new Vector3(0f,0f,-100f);
            CreateRainbowVortex();
            // StartTeardropping above set speedLimit to 30; zeroing both afterwards keeps the
            // debug vortex still once the slerp ends.
            speed = 0f;
            speedLimit = 0f;
        }
        else
        {
            CreateRainbowSpawner();

            // Not started in debug mode, where no spawner exists and rainbowSpawn stays null.
            StartCoroutine(StopRainbows(30f));

            GameObject expensiveLegacy = gameObject.GetComponentInChildren<Camera>().gameObject;
            MoveToLocalPosition.MoveTo(
                expensiveLegacy, 
                new Vector3[] 
                { 
                    expensiveLegacy.transform.localPosition, 
                    new Vector3(0f, 0f, -100f) 
                }, 
                3f, 
                0f, 
                false);
        }
    }

    private void CreateRainbowSpawner()
    {
        GameObject rainbowSpawnerGameObject = Instantiate(Resources.Load("RainbowSpawner")) as GameObject;
        rainbowSpawn = rainbowSpawnerGameObject.GetComponentInChildren<RainbowSpawn>();
        rainbowSpawnerGameObject.transform.parent = transform;
        rainbowSpawnerGameObject.transform.localPosition = new Vector3(0f, 0f, 150f);
        rainbowSpawnerGameObject.transform.localRotation = Quaternion.identity;
    }

    private void StartTeardropping()
    {
        // Detach the teardrop and hang this tunnel under it, so the tunnel's later rotations turn
        // it around the teardrop instead of moving the teardrop.
        expensisiveTearDropGameObject.transform.parent = null;
        expensisiveTearDropGameObject.transform.localRotation = Quaternion.identity;
        expensisiveTearDropGameObject.AddComponent<TearPingPongLocalPosition>();
        transform.parent = expensisiveTearDropGameObject.transform;

        // These are the slerp endpoints Update uses; speed 0 means the spin starts from rest when
        // the slerp ends.
        lastRotation = transform.localRotation;
        endRotation = Quaternion.identity;
        slepRotation = true;
        speed = 0f;
        speedLimit = 30f;

        GameObject theTearStarGameObject = Instantiate(Resources.Load("TearDropStars")) as GameObject;

        var position = expensisiveTearDropGameObject.transform.position;
        // The stars are placed 900 world units below the teardrop.
        position.y-=900f;
        theTearStarGameObject.transform.position = position;

        Transform t = Camera.main.transform;
        MoveToLocalPosition.MoveTo
        (
            t.gameObject,
            new Vector3[] {t.localPosition, new Vector3(t.localPosition.x, t.localPosition.y, -120f)},
            2f,
            0f,
            false
        );
    }
    Quaternion lastRotation;

    private void CreateRainbowVortex()
    {
        StartTeardropping();
    }

    IEnumerator StopRainbows(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        
        Destroy(rainbowSpawn.gameObject);
        yield return new WaitForSeconds(13f);

        // StartTeardropping on the next line sets speedLimit back to 30, so the vortex still spins
        // up toward 30.
        speedLimit = 0f;
        CreateRainbowVortex();
    }

    // Use this for initialization
    void Start()
    {
        // If a teardrop is nested under this object, it is sent to local z 65 with the same 3f,
        // 0f, false arguments as the camera move.
        var expensive = gameObject.GetComponentInChildren<ExpensiveTear>();
        if (expensive != null)
        {
            MoveToLocalPosition.MoveTo
            (
                expensive.gameObject,
                new Vector3[] { expensive.transform.localPosition, new Vector3(0f, 0f, 65f) },
                3f,
                0f,
                false
            );
        }
    }

    private void OnStartMoving()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(slepRotation)
        {
            // time is never reset, so the slerp happens once; its progress is linear in time,
            // unlike the eased curves in the other scripts.
            if (time <= duration)
            {
                float n = time / duration;
                transform.localRotation = Quaternion.Slerp(lastRotation,endRotation,n);

                time += Time.smoothDeltaTime;

                // Each frame closes a smoothDeltaTime * 2 fraction of the gap to local (0, 0, 15),
                // about 3% at 60 fps, so the tunnel approaches that point without a fixed arrival
                // time.
                _transform.localPosition = Vector3.Lerp(_transform.localPosition, new Vector3(0f, 0f, 15f), Time.smoothDeltaTime * 2f);
            }
            else
            {
                // Mathf.Lerp with t = smoothDeltaTime moves speed about 1.7% of the way to
                // speedLimit per frame at 60 fps; starting from 0 toward 30, it passes 15 after
                // roughly 0.7 s.
                speed = Mathf.Lerp(speed, speedLimit, Time.smoothDeltaTime);
                _transform.Rotate(Time.smoothDeltaTime * speed, Time.smoothDeltaTime * speed, 0f);
            }
        }
        else
        {
            speed = Mathf.Lerp(speed, speedLimit, Time.smoothDeltaTime);
            // Translate and Rotate default to local space, so the tunnel flies along its own z and
            // rolls about it at speed units and degrees per second, which is 30 from the start.
            _transform.Translate(0f, 0f, Time.smoothDeltaTime * speed);
            _transform.Rotate(0f, 0f, Time.smoothDeltaTime * speed);
        }
    }
}
