/*
 * Sequences the demo. Awake fixes the random seed and loads the Nodes and Cube prefabs. Playdemo
 * turns the current texture into a black-pixel matrix, spawns one Nodes object per entry point and
 * starts BlinkRoutine. BlinkRoutine raises blink and pupil events and then starts Cry, a long
 * timed chain that raises the static events other components subscribe to, spawns tear objects and
 * finally instantiates later scenes. textureMatrixIndex selects both the texture in t2ds and the
 * set of entry points in entryPoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoderMain : MonoBehaviour
{
    public static NoderMain instance;
    public int nodeCount;
    public Texture2D[] t2ds;
    int textureMatrixIndex = 0;
    /// <summary>
    /// Each inner array lists the start positions for one texture index. Index 0 spawns one Nodes
    /// object at the origin, and index 1 spawns three, 30 units apart on y.
    /// </summary>
    public Vector3Int[][] entryPoints = new Vector3Int[][]
    {
        new Vector3Int[]
        {
            new Vector3Int(0,0,0)
            
        },
        new Vector3Int[]
        {
            
            new Vector3Int(0,30,0),
            new Vector3Int(0,0,0),
            new Vector3Int(0,-30,0),
            
        }
    };

    /// <summary>
    /// allTrans[x][y] is true where that pixel of the current texture is exactly black. Restart
    /// sets it to null while it waits.
    /// </summary>
    public bool[][] allTrans;

    /// <summary>
    /// Half the texture's width and height, with z fixed at 1. For example, a 64x32 texture gives
    /// (32, 16, 1).
    /// </summary>
    private Vector3Int _maxLocalBounds = Vector3Int.zero;

    public int maxLocalBoundsX { get { return _maxLocalBounds.x; }}
    public int maxLocalBoundsY { get { return _maxLocalBounds.y; }}
    public int maxLocalBoundsZ { get { return _maxLocalBounds.z; }}

    public GameObject nodePrefab;
    public GameObject nodesPrefab;

    public delegate void QEvent();
    public static event QEvent OnRemovePyramidPart, OnMovePupil, OnBlink, OnEndBlink, OnRestart, OnEndNodes, OnMoveNodesToOutsideScreen,
               OnDropIsReleased, OnDropIsBobbing, OnCreateRainbow, OnFocusHorizon, OnlFlippRainbows90, OnStartFalling, OnStep1, OnStep2, OnStep3, OnEndExpensiveShuffle,
               OnStep4, OnStep4Leader, OnOpenPill;

    void Awake()
    {
        // A fixed seed means the Random.Range calls in CreateExpanisveTears produce the same
        // heights on every run, as long as the calls happen in the same order.
        Random.InitState(88);
        instance = this;
        nodesPrefab = Resources.Load("Nodes") as GameObject;
        nodePrefab = Resources.Load("Cube") as GameObject;
    }
    
    void Start()
    {
        
    }

    public void Playdemo()
    {

        expensiveTearPrefab = Resources.Load("ExpensiveTear") as GameObject;

        allTrans = CreateMatrix(t2ds[textureMatrixIndex]);
        for (int i = 0; i < entryPoints[textureMatrixIndex].Length; i++)
        {
            GameObject parent = Instantiate(nodesPrefab);
            // The Nodes prefab must carry a Noder component; otherwise GetComponent returns null
            // and this line throws.
            parent.GetComponent<Noder>().SetLastPosition(entryPoints[textureMatrixIndex][i]);
            parent.GetComponent<Noder>().spawnPrefab = nodePrefab;


        }

        StartCoroutine(BlinkRoutine());

    }

    public bool[][] CreateMatrix(Texture2D t2d)
    {

        // The bounds come from t2ds[textureMatrixIndex], not from the t2d parameter, so they match
        // only when callers pass that same texture, as both callers here do.
        _maxLocalBounds = new Vector3Int(t2ds[textureMatrixIndex].width / 2, t2ds[textureMatrixIndex].height / 2, 1);

        int width = t2d.width;
        int height = t2d.height;

        // The outer array has width entries, one column each.
        bool[][] trans = new bool[width][];
        for (int i = 0; i < trans.Length; i++)
        {
            trans[i] = new bool[height];
        }

        // GetPixels is row-major (index = y * width + x).
        Color[] pix = t2d.GetPixels();

        for (int wi = 0; wi < width; wi++)
        {
            for (int he = 0; he < height; he++)
            {
                // Exact equality with Color.black, so even a near-black pixel gives false.
                trans[wi][he] = pix[he * width + wi] != Color.black ? false : true;
            }
        }

        return trans;

    }

    private void IncreaseTextureMatrixIndex()
    {
        textureMatrixIndex++;

        // Wraps back to 0, so with two textures the index alternates 0, 1, 0.
        if(textureMatrixIndex == t2ds.Length)
        {
            textureMatrixIndex = 0;
        }
    }
    IEnumerator Restart(float seconds)
    {
        allTrans = null;
        yield return new WaitForSeconds(seconds);

        if (PupilMovement.pupilRotator != null)
        {
            Destroy(PupilMovement.pupilRotator.gameObject);
        }

        // Destroy takes effect only after the current frame, so waiting for the end of the frame
        // lets the pupil object actually go before the new nodes are built.
        yield return new WaitForEndOfFrame();

        IncreaseTextureMatrixIndex();
        allTrans = CreateMatrix(t2ds[textureMatrixIndex]);
       
        nodeCount = 0;

        latestTransform = null;


        for (int i = 0; i < entryPoints[textureMatrixIndex].Length; i++)
        {
            GameObject parent = Instantiate(nodesPrefab);
            parent.GetComponent<Noder>().SetLastPosition(entryPoints[textureMatrixIndex][i]);
            parent.GetComponent<Noder>().spawnPrefab = nodePrefab;


        }
    }

    public GameObject expensiveTearPrefab;
    public static float wireFrameLandscapeDuration = 30f;
    void CreateNewExpensiveParentAndCircleIt(Transform forceParent = null)
    {
        // Works on ExpensiveTear.expensiveParent unless a parent is passed in. Every child must
        // have an ExpensiveTear component, or script is null.
        Transform parentTransform = forceParent == null ? ExpensiveTear.expensiveParent : forceParent;

        GameObject parent = new GameObject("newExpensiveParent");
        parent.transform.localPosition = parentTransform.localPosition;

        List<Transform> tears = new List<Transform>();
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            var script = parentTransform.GetChild(i).gameObject.GetComponent<ExpensiveTear>();
            if (!script.theLeader)
            {
                tears.Add(script.transform);
            }
            else
            {
                // Reparenting the leader takes it out of parentTransform's children, which shifts
                // every later child down by one index.
                script.transform.parent = parent.transform;
                // The next child has moved down into this index.
                i--;
            }
        }

        int count = tears.Count;

        // The rotation component goes on the old parent, so only the non-leader tears rotate; the
        // leader now sits under the new parent.
        var script2 = parentTransform.gameObject.AddComponent<AllwaysRotate>();
        script2.rotation = new Vector3(0, 0, 90f);

        for (int i = 0; i < count; i++)
        {
            GameObject tear = tears[i].gameObject;

            Vector3 localPosition = tear.transform.position;

            float dist = 30f;
            Vector3 direction = Vector3.zero;
            float angle = i * 1f / count * Mathf.PI * 2f;
            float x = Mathf.Sin(angle) * dist;
            float y = Mathf.Cos(angle) * dist;
            direction = new Vector3(x, y, 0);

            tear.transform.position = localPosition;

        }

    }
    void CreateExpanisveTears()
    {
        

        // Nine tears are spaced 3.2 apart starting at x = -10.8, so the last one sits at -10.8 + 8
        // * 3.2 = 14.8.
        Vector3 spawnPos = new Vector3(-10.8f, 70, 0);
        GameObject parent = new GameObject("ExpensiveParent");

        float ydist = -17;

        for (int i = 0; i < 9; i++)
        {
            GameObject tear = Instantiate(expensiveTearPrefab);

            tear.transform.parent = parent.transform;
            tear.transform.localPosition = spawnPos;
            ExpensiveTear script = tear.GetComponent<ExpensiveTear>();


            script.targetLocalPosition = new Vector3(tear.transform.localPosition.x, Random.Range(-37f, -7f), tear.transform.localPosition.z);
            script.timerLegacy = 3f;

            script.nextTargetPosition = spawnPos;
            // ydist gives the values -17, -20, -23, -26, -29, -26, -23, -20, -17 for i = 0..8.
            // This forms a V whose lowest point is the leader at index 4.
            script.nextTargetPosition.y = ydist;
            if (i < 4)
            {
                ydist -= 3;
            }
            else { ydist += 3; }

            // m triples each offset. For example, i = 0 ends at (-10.8 - 600, 70 - 300, 0) =
            // (-610.8, -230, 0), while the leader ends 10 units above its own spawn point.
            float m = 3;
            if (i == 0)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x - (200 * m), spawnPos.y - (100 * m), spawnPos.z);
            }
            else if (i == 1)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x - (150 * m), spawnPos.y - (150 * m), spawnPos.z);

            }
            else if (i == 2)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x - (100 * m), spawnPos.y - (200 * m), spawnPos.z);

            }
            else if (i == 3)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x - (50 * m), spawnPos.y - (300 * m), spawnPos.z);

            }
            else if (i == 4)
            {
                script.theLeader = true;
                script.finalLocalPosition = new Vector3(spawnPos.x, spawnPos.y + 10, spawnPos.z);

            }
            else if (i == 5)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x + (50 * m), spawnPos.y - (300 * m), spawnPos.z);

            }
            else if (i == 6)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x + (100 * m), spawnPos.y - (200 * m), spawnPos.z);

            }
            else if (i == 7)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x + (150 * m), spawnPos.y - (150 * m), spawnPos.z);

            }
            else if (i == 8)
            {
                script.finalLocalPosition = new Vector3(spawnPos.x + (200 * m), spawnPos.y - (100 * m), spawnPos.z);

            }

            // The increment comes after finalLocalPosition is set, so each tear's final position
            // is based on its own spawn x.
            spawnPos.x += 3.2f;
        }

    }

    /// <summary>
    /// The whole timeline after the blinking. Each wait sets the gap before the next event, so
    /// changing a wait shifts every later event. From OnEndNodes to OnEndExpensiveShuffle it takes
    /// about 36.5 seconds plus one fixed-update step.
    /// </summary>
    IEnumerator Cry()
    {
        OnEndNodes.Invoke();


        yield return new WaitForSeconds(0.25f);


        GameObject smallTearsParent = new GameObject("SmallTears");
        smallTearsParent.AddComponent<SmallTearsParent>();

        GameObject smallTearPrefab = Resources.Load("SmallTear") as GameObject;
        Vector3 spawnPos = new Vector3(-12.7f, 0, 0);
        for (int i = 0; i < 9; i++)
        {
            GameObject tear = Instantiate(smallTearPrefab);
            tear.transform.parent = smallTearsParent.transform;
            tear.transform.localPosition = spawnPos;
            spawnPos.x += 3.2f;
        }



        OnRemovePyramidPart.Invoke();

        yield return new WaitForSeconds(3 + 1.5f);

        OnMoveNodesToOutsideScreen.Invoke();

        yield return new WaitForSeconds(0.75f);

        CreateExpanisveTears();


        yield return new WaitForFixedUpdate();

        OnStep1.Invoke();





        yield return new WaitForSeconds(1.5f / 2f);



        OnDropIsReleased.Invoke();



        yield return new WaitForSeconds(2 + 1f);


   


        OnStep2.Invoke();


        yield return new WaitForSeconds(1f + 0.25f);

        
        OnStep3.Invoke();
        yield return new WaitForSeconds(2f);

        // Together with the 2-second wait above, this keeps the gap between OnStep3 and
        // OnEndExpensiveShuffle equal to wireFrameLandscapeDuration, 30 seconds by default.
        yield return new WaitForSeconds(wireFrameLandscapeDuration - 2);

        OnEndExpensiveShuffle.Invoke();



        yield return new WaitForSeconds(2 + 1f);



        OnStep4.Invoke();

        OnStep4Leader.Invoke();

        OnFocusHorizon.Invoke();

        // Requires a Star with killWhenRemovingPurpleRainbows set to have registered itself in
        // Start before this point.
        Star.purpleRainbowStars.gameObject.GetComponent<ParticleSystem>().Stop();


        yield return new WaitForSeconds(1f);





        yield return new WaitForSeconds(1 + 0.5f);



        OnOpenPill.Invoke();

        // These waits sum to 2.1337 seconds.
        yield return new WaitForSeconds(0.5f + 0.5f + 0.25f + 0.25f + 0.1337f + 0.3f + 0.2f);



        FCK_TEXT.instance.Play();

        EDISON_TEXT.instance.Play();
        yield return new WaitForSeconds(6);

        // Raised eight times, 3 seconds apart, so 24 seconds pass before OnStartFalling.
        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnCreateRainbow.Invoke();

        yield return new WaitForSeconds(3);

        OnStartFalling.Invoke();

        yield return new WaitForSeconds(60 + 1f);


        // The later scenes are loaded from Resources by name, so those prefabs must exist under a
        // Resources folder.
        Instantiate(Resources.Load("CrewBeforePyramid"));
        Clint.instance.Play();
        Kim.instance.Play();
        Fara.instance.Play();


        yield return new WaitForSeconds(16 + 1f);

        Instantiate(Resources.Load("PyramidScene"));


    }

    private void Update()
    {

    }

    /// <summary>
    /// Raises five blink and pupil pairs, then OnEndBlink. With waits of 7, 4, 3, 1.5, 1.5 and 1.2
    /// seconds, that takes 18.2 seconds before Cry starts.
    /// </summary>
    IEnumerator BlinkRoutine()
    {
        yield return new WaitForSeconds(6f + 1f);

        OnBlink.Invoke();
        OnMovePupil.Invoke();
        


        yield return new WaitForSeconds(3 + 1f);
        OnBlink.Invoke();
        OnMovePupil.Invoke();

        yield return new WaitForSeconds(2 + 1f);


        OnBlink.Invoke();
        OnMovePupil.Invoke();


        yield return new WaitForSeconds(0.5f + 1f);


        OnBlink.Invoke();
        OnMovePupil.Invoke();

        yield return new WaitForSeconds(0.5f + 1f);


        OnBlink.Invoke();
        OnMovePupil.Invoke();

        yield return new WaitForSeconds(0.2f + 1f);


        OnEndBlink.Invoke();


        StartCoroutine(Cry());
    }

    public Transform latestTransform;

}
