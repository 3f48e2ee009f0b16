/*
 * Grows a trail of spawned prefabs across a grid shared through NoderMain.instance. Every
 * timerLegacy seconds, Update calls SpawnCube, which asks Move for a free cell in x or y. A
 * success places a prefab there and marks the cell in allTrans; a failure lengthens the next step,
 * and seven failures in a row disable the walker. Every fifth attempt can start another Noder at
 * the current position while NoderMain's nodeCount is below 20. NoderMain's restart, end and
 * move-out events destroy or lift the node.
 */
using System.Collections.Generic;
using UnityEngine;

public class Noder : MonoBehaviour
{
    private float timerLegacy = 0.01337f;
    public static int CURRENT_ID;
    int myID;
    public GameObject spawnPrefab;
    float timer;
    Vector3 lastPosition = Vector3.zero;

    int spawnCount = 0;

    int maxSearchDistance = 7;

    private int currentSeed;

    private int searchDistance;

    private int maxItteration;

    private int itterationCounter;

    void Awake()
    {
        // IDs come from a static counter in creation order, and End uses them to stagger
        // destruction.
        myID = CURRENT_ID;
        CURRENT_ID++;
        NoderMain.instance.nodeCount++;
        NoderMain.OnRestart += Kill;
        NoderMain.OnEndNodes += End;
        NoderMain.OnMoveNodesToOutsideScreen += MoveOutSideScreen;
        // A new node continues from the latest spawned prefab, if there is one; SetLastPosition
        // can override this after instantiation.
        if (NoderMain.instance.latestTransform == null)
        {
            lastPosition = Vector3.zero;
        }
        else
        {
            lastPosition = NoderMain.instance.latestTransform.localPosition;

        }
    }

    void Kill()
    {
        this.enabled = false;
        Destroy(gameObject, 1.4f);
    }

    void End()
    {
        this.enabled = false;
        // Later IDs live longer: node 0 is destroyed after 7 seconds, node 3 after 10.
        Destroy(gameObject, 7 + myID);
    }

    void MoveOutSideScreen()
    {
        gameObject.AddComponent<MoveNodeOutOfScreen>();
    }

    public void SetLastPosition(Vector3 p)
    {
        lastPosition = p;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timer <= 0)
        {
            timer = timerLegacy;
            // Runs maxItteration + 1 spawn attempts per tick; with its default of 0 that is one
            // attempt.
            while (itterationCounter <= maxItteration)
            {
                itterationCounter++;
                SpawnCube();
            }
            itterationCounter = 0;
        }

        timer -= Time.deltaTime;

    }

    void SpawnCube()
    {
        // The step grows with each failure, from 1 cell to 2 and so on, so the walker can jump
        // over occupied cells.
        if (Move(1 + searchDistance))
        {
            GameObject go = Instantiate(spawnPrefab);
            go.transform.parent = transform;
            go.transform.position = lastPosition;
            // Grid indices are offset by the bounds so negative coordinates fit. Only x and y are
            // recorded.
            NoderMain.instance.allTrans[NoderMain.instance.maxLocalBoundsX + (int)lastPosition.x][NoderMain.instance.maxLocalBoundsY + (int)lastPosition.y] = true;
            NoderMain.instance.latestTransform = go.transform;
            searchDistance = 0; // Reset distance until we've hit a wall
        }
        else
        {
            searchDistance++;
            if (searchDistance >= maxSearchDistance)
            {
                this.enabled = false;
            }
        }


        spawnCount++;

        // spawnCount also counts failed attempts, so a branch is considered every five attempts.
        if (spawnCount % 5 == 0)
        {
            if (NoderMain.instance.nodeCount < 20)
            {
                // Spawn new parent
                GameObject go = Instantiate(NoderMain.instance.nodesPrefab);
                go.GetComponent<Noder>().SetLastPosition(lastPosition);
                go.GetComponent<Noder>().spawnPrefab = spawnPrefab;
            }

        }
    }

    List<int> CreateSeedList()
    {
        List<int> seeds = new List<int>();
        seeds.Add(1);
        seeds.Add(2);
        seeds.Add(3);
        seeds.Add(4);

        return seeds;
    }

    bool Move(int distance)
    {
        bool foundPath = false;
        Vector3 newDestination = lastPosition;
        List<int> seeds = CreateSeedList();
        Vector3 beforeLoopPos = newDestination;
        // Each candidate is offset from the starting position. A rejected candidate still becomes
        // lastPosition before its direction is removed, so when all four fail, lastPosition is
        // left at the last rejected cell.
        while (!foundPath && seeds.Count != 0)
        {
            int i = Random.Range(0, seeds.Count);
            newDestination += GetPositionFromSeed(i, seeds, distance);
            foundPath = CanAddNode((int)newDestination.x, (int)newDestination.y, (int)newDestination.z);
            if (!foundPath)
            {
                lastPosition = newDestination;
                seeds.RemoveAt(i);
                newDestination = beforeLoopPos;
            }
        }
        if (foundPath)
            lastPosition = newDestination;
        return foundPath;
    }

    /// <summary>
    /// Maps the value stored at index seed to a direction: 1 and 2 are +x and -x, 3 and 4 are +y
    /// and -y. CreateSeedList supplies only 1 to 4, so Move never reaches the z cases.
    /// </summary>
    private Vector3 GetPositionFromSeed(int seed, List<int> seeds, int distance)
    {
        Vector3 positionToGoTo = Vector3.zero;
        if (seeds[seed] == 1)
        {
            positionToGoTo.x += distance;
        }
        else if (seeds[seed] == 2)
        {
            positionToGoTo.x -= distance;
        }
        else if (seeds[seed] == 3)
        {
            positionToGoTo.y += distance;
        }
        else if (seeds[seed] == 4)
        {
            positionToGoTo.y -= distance;
        }
        else if (seeds[seed] == 5)
        {
            positionToGoTo.z += distance;
        }
        else if (seeds[seed] == 6)
        {
            positionToGoTo.z -= distance;
        }
        return positionToGoTo;
    }

    bool CanAddNode(int x, int y, int z)
    {
        // Bounds are exclusive on all three axes. E.g. with maxLocalBoundsX of 10, x must be
        // -9..9, which indexes columns 1..19. The int casts truncate toward zero, and the null
        // check on allTrans comes first, so the lookup is skipped while the grid is missing.
        if (NoderMain.instance.allTrans != null && y < NoderMain.instance.maxLocalBoundsY && y > -NoderMain.instance.maxLocalBoundsY && x < NoderMain.instance.maxLocalBoundsX && x > -NoderMain.instance.maxLocalBoundsX && z < NoderMain.instance.maxLocalBoundsZ && z > -NoderMain.instance.maxLocalBoundsZ && NoderMain.instance.allTrans[NoderMain.instance.maxLocalBoundsX + x][NoderMain.instance.maxLocalBoundsY + y] == false)
        {
            return true;
        }
        return false;
    }

    private void OnDestroy()
    {
        NoderMain.OnRestart -= Kill;
        NoderMain.OnEndNodes -= End;
        NoderMain.OnMoveNodesToOutsideScreen -= MoveOutSideScreen;
    }
}
