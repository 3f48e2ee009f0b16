/*
 * Moves the vertices of this object's own mesh copy up and down along y. Awake caches the vertex
 * array and adds the component to a shared static list. The first instance to wake also records
 * its mesh's leftmost and rightmost vertices, sorted by z. Start shapes the mesh with three fixed
 * passes around the local origin, then scatters random deformer points. When NoderMain raises
 * OnEndBlink, a coroutine waits, turns on per-frame deformation by those points for a set time,
 * then hides the parent object. Both DeformMesh overloads edit the cached array in place and write
 * it back to the mesh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a vertex index with the position that vertex had when the pair was made; v3 is a struct
/// copy, so later mesh edits do not update it.
/// </summary>
public class VertIndice
{
    public int indice;
    public Vector3 v3;
    public VertIndice(int indice, Vector3 v3)
    {
        this.indice = indice;
        this.v3 = v3;
    }
}

public class BeltalixMeshDeform : MonoBehaviour
{
    #region Statics
    /// <summary>
    /// Radius and pull for the single-point DeformMesh overload; Start overwrites both, so values
    /// set in the Inspector have no lasting effect.
    /// </summary>
    public float radius = 2f;
    public float globalPull = 10f;
    Vector3 forcedDirectionDeformationVector = Vector3.down;
    /// <summary>
    /// timer counts up each moving frame. Once it passes timerLegacy, Update resets it and flips
    /// the sign of globalPull.
    /// </summary>
    float timerLegacy = 0.5f;
    float timer = 0.5f;

    /// <summary>
    /// Shared by every instance: Awake fills it and OnDestroy sets it to null. The edge lists are
    /// built only when instances is null, from the mesh of the component that creates the list.
    /// </summary>
    public static List<BeltalixMeshDeform> instances;
    public static List<VertIndice> leftEdgeIndices;
    public static List<VertIndice> rightEdgeIndices;
    #endregion
    Mesh mesh;
    BeltalixMeshDeform leftNeighbour, rightNeighbour;
    Vector3[] vertices;
    Vector3[] normals;

    /// <summary>
    /// Parallel per-deformer lists: entry p of pulldeform, originalPullDeform, timeData,
    /// timeDataLegacy and radiusdeform belongs to deformers[p]. RandomizeDeformers builds them
    /// together so their lengths match.
    /// </summary>
    List<Vector3> deformers;
    List<float> pulldeform;
    float[] originalPullDeform;
    List<float> timeData;
    List<float> timeDataLegacy;
    List<float> radiusdeform;

    int itterations = 0;

    public bool startedMoving = false;

    /// <summary>
    /// Falls from 1 at the centre to 0 at inRadius and stays 0 beyond it; e.g. distance 1 with
    /// radius 2 gives 0.5.
    /// </summary>
    static float Linear(float distance, float inRadius)
    {
        return Mathf.Clamp01(1.0f - distance / inRadius);
    }

    /// <summary>
    /// Smooth falloff 360^-((d/r)^2.5 + 0.01). It is about 0.943 at d = 0 and about 0.0026 at d =
    /// r, so it never quite reaches 1 at the centre.
    /// </summary>
    static float Gaussian(float distance, float inRadius)
    {
        return Mathf.Clamp01(Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
    }

    /// <summary>
    /// Quadratic falloff 1 - d²/r², not clamped. Callers only pass distances within the radius, so
    /// it stays in 0..1; e.g. d = 35 and r = 70 give 0.75.
    /// </summary>
    float Strict(float dist, float inRadius)
    {
        return (-(dist * dist) / (inRadius * inRadius) + 1f);
    }

    public Mesh GetMesh()
    {
        return mesh;
    }

    /// <summary>
    /// Reading MeshFilter.mesh gives this renderer its own mesh instance, so edits here leave the
    /// shared asset unchanged. The vertex array is cached once and DeformMesh edits it in place.
    /// </summary>
    void Awake()
    {
        mesh = gameObject.GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;
        normals = mesh.normals;
        if (instances == null)
        {
            instances = new List<BeltalixMeshDeform>();
            VertIndice[] left = GetEdgeVertices(true).ToArray();
            VertIndice[] right = GetEdgeVertices(false).ToArray();

            // Ascending z order, so each edge list runs from the lowest to the highest z.
            System.Array.Sort(left, delegate (VertIndice x, VertIndice y)
            {
                return x.v3.z.CompareTo(y.v3.z);
            });

            System.Array.Sort(right, delegate (VertIndice x, VertIndice y)
            {
                return x.v3.z.CompareTo(y.v3.z);
            });

            leftEdgeIndices = new List<VertIndice>(left);
            rightEdgeIndices = new List<VertIndice>(right);

        }
        instances.Add(this);
    }

    // Use this for initialization
    void Start()
    {
        // Neighbours come from instances, so only components whose Awake has already run are
        // considered.
        leftNeighbour = GetLeftNeighbour();
        rightNeighbour = GetRightNeighbour();
        // Three fixed passes run at the local origin. The first is narrow and has negative pull,
        // so it lifts vertices: the downward vector times a negative force points up. The next two
        // are wide with positive pull and push vertices down. Each result is clamped to -2..2, and
        // the size of every pass scales with Time.deltaTime of the frame Start runs in.
        globalPull = -300f;
        radius = 70;
        DeformMesh(Vector3.zero, globalPull);

        radius = 700;
        globalPull = 600;
        DeformMesh(Vector3.zero, globalPull);
        
        radius = 700;
        globalPull = 600;
        DeformMesh(Vector3.zero, globalPull);

        // Leaves a small radius and a random negative pull for later single-point calls. Update's
        // deformer pass uses per-deformer radii instead.
        radius = 2;

        globalPull = Random.Range(-10f, -1f);

        RandomizeDeformers();

        // Movement starts only when the blink sequence ends. OnDestroy removes this handler.
        NoderMain.OnEndBlink += StartMoving;
    }

    void StartMoving()
    {
        // Waits 10 seconds, then keeps moving for NoderMain.wireFrameLandscapeDuration plus 7
        // seconds.
        StartCoroutine(StartedMovingLogic(10, NoderMain.wireFrameLandscapeDuration + 7));
    }

    /// <summary>
    /// At the end the parent object is deactivated, which also stops Update here. The coroutine
    /// assumes the object has a parent.
    /// </summary>
    IEnumerator StartedMovingLogic(float secondsBeforeStart, float duration)
    {
        yield return new WaitForSeconds(secondsBeforeStart);
        startedMoving = true;
        yield return new WaitForSeconds(duration);
        startedMoving = false;
        transform.parent.gameObject.SetActive(false);
    
    }

    void RandomizeDeformers()
    {
        // timer starts at a random point of its first interval, so instances flip globalPull out
        // of phase with each other.
        timerLegacy = Random.Range(1.7f, 2f);
        timer = Random.Range(0, timerLegacy);

        // Density 100 gives 50 points on each side of x = 0. Size 50 spreads them over -50..50 in
        // z.
        deformers = CreateDeformerPoints(new Vector3(0, 0.0f, 0), 100, 50);

        pulldeform = new List<float>();
        timeData = new List<float>();
        timeDataLegacy = new List<float>();

        for (int i = 0; i < deformers.Count; i++)
        {
            pulldeform.Add(Random.Range(5f, 10f));
            // timeData starts equal to its period in timeDataLegacy. On the first moving frame it
            // passes the period at once, so the pull flips negative and lifts vertices.
            timeData.Add(Random.Range(1f, 2f));
            timeDataLegacy.Add(timeData[timeData.Count - 1]);
        }

        // Snapshot that DeformMesh negates each period; pulldeform is then reset from it.
        originalPullDeform = pulldeform.ToArray();

        radiusdeform = new List<float>();

        for (int i = 0; i < deformers.Count; i++)
        {
            radiusdeform.Add(Random.Range(7f, 10f));
        }
    }

    List<Vector3> CreateDeformerPoints(Vector3 origo, int density, int size)
    {
        List<Vector3> spawnpoints = new List<Vector3>();
        // Each loop runs ceil(density / 2) times, e.g. 50 for 100 and 3 for 5. The left half gets
        // x in [origo.x - size, origo.x - 20] and the right half gets [origo.x + 20, origo.x +
        // size]. This leaves a band 40 wide around origo.x empty, and every point sits at y = 0.
        for (int i = 0; i < density * 0.5f; i++)
        {
            Vector3 spawnPoint = new Vector3(Random.Range(origo.x - size, origo.x - 20), 0f, Random.Range(origo.z - size, origo.z + size));
            spawnpoints.Add(spawnPoint);
        }
        for (int i = 0; i < density * 0.5f; i++)
        {
            Vector3 spawnPoint = new Vector3(Random.Range(origo.x + 20, origo.x + size), 0f, Random.Range(origo.z - size, origo.z + size));
            spawnpoints.Add(spawnPoint);
        }

        return spawnpoints;
    }

    // Update is called once per frame
    void Update()
    {
        if (!startedMoving)
        {
            return;
        }
        // The array is copied from deformers each frame, so its length matches the per-deformer
        // lists.
        DeformMesh(deformers.ToArray());
        // The changes to radius, globalPull and itterations feed the single-point overload and
        // counters, not the deformer pass above; itterations alternates between 0 and 1.
        if (timer > timerLegacy)
        {
            radius = 3f;
            timer = 0;
            globalPull *= -1;
            itterations++;
            if (itterations == 2)
            {
                itterations = 0;
            }
        }

        timer += Time.deltaTime;
    }

    /// <summary>
    /// Returns the nearest other instance by 3D distance among those with a smaller world x, or
    /// null when there is none. GetRightNeighbour mirrors this with a larger x.
    /// </summary>
    BeltalixMeshDeform GetLeftNeighbour()
    {
        BeltalixMeshDeform neighbour = null;
        float closestDistance = float.MaxValue;
        foreach (BeltalixMeshDeform q in instances)
        {
            if (q == this)
                continue;
            if (q.transform.position.x < transform.position.x && closestDistance > Vector3.Distance(transform.position, q.transform.position))
            {
                closestDistance = Vector3.Distance(transform.position, q.transform.position);
                neighbour = q;
            }
        }

        return neighbour;
    }

    BeltalixMeshDeform GetRightNeighbour()
    {
        BeltalixMeshDeform neighbour = null;
        float closestDistance = float.MaxValue;
        foreach (BeltalixMeshDeform q in instances)
        {
            if (q == this)
                continue;
            if (q.transform.position.x > transform.position.x && closestDistance > Vector3.Distance(transform.position, q.transform.position))
            {
                closestDistance = Vector3.Distance(transform.position, q.transform.position);
                neighbour = q;
            }
        }
        return neighbour;
    }

    /// <summary>
    /// Two passes over local-space vertices. The first finds the smallest x (left) or largest x
    /// (right); the second keeps every vertex exactly equal to it, in index order. Exact equality
    /// holds because both passes compare the same stored floats. An empty mesh gives an empty list.
    /// </summary>
    List<VertIndice> GetEdgeVertices(bool leftOnes)
    {
        List<VertIndice> vertIndices = new List<VertIndice>();
        float minValue = float.MaxValue;
        float maxValue = float.MinValue;

        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            if (leftOnes)
            {
                if (minValue > mesh.vertices[i].x)
                {
                    minValue = mesh.vertices[i].x;
                }
            }
            else
            {
                if (maxValue < mesh.vertices[i].x)
                {
                    maxValue = mesh.vertices[i].x;
                }
            }
        }
        
        Vector3[] meshvertices = mesh.vertices;

        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            if (leftOnes)
            {
                if (meshvertices[i].x == minValue)
                {
                    vertIndices.Add(new VertIndice(i, meshvertices[i]));
                }
            }
            else
            {
                if (meshvertices[i].x == maxValue)
                {
                    vertIndices.Add(new VertIndice(i, meshvertices[i]));
                }
            }
        }


        return vertIndices;
    }


    /// <summary>
    /// Moves every vertex within radius of position, measured in mesh local space, along y by
    /// Strict falloff times pull * deltaTime, then clamps the height to -2..2. E.g. pull 600 with
    /// deltaTime 0.02 gives force 12: a vertex at the centre would move by -12, so it is set to -2
    /// instead.
    /// </summary>
    public void DeformMesh(Vector3 position, float pull)
    {
        float force = pull * Time.deltaTime;
        float rSquare = radius * radius;  // square radius; NOT the normal radius, only used for comparison for performance
        for (int i = 0; i < vertices.Length; i++)  // course against every vertex in the mesh
        {
            float xDistance = vertices[i].x;
            float yDistance = vertices[i].y;
            float zDistance = vertices[i].z;
            float xMPosition = position.x;
            float yMPosition = position.y;
            float zMPosition = position.z;

            float xyzSquareDistance = (new Vector3(xDistance, yDistance, zDistance) - new Vector3(xMPosition, yMPosition, zMPosition)).sqrMagnitude; // check distance between the position and the vertex
            if (xyzSquareDistance > rSquare)  // if the vertex is not within square radius, skip the calculations to save calculations
                continue;

            float distance = Mathf.Sqrt(xyzSquareDistance); // square root only executes once distance has been calculated to be within radius
            Vector3 toPull = forcedDirectionDeformationVector * Strict(distance, radius) * force; // get the force along the deformation direction and multiply it with the selected deformation style

            if (vertices[i].y + toPull.y < -2f)
            {
                vertices[i].y = -2f;
            }
            else if(vertices[i].y + toPull.y > 2)
            {
                vertices[i].y = 2;
            }
            else
            {
                vertices[i].y += toPull.y; // deform the mesh
            }
        }
        mesh.vertices = vertices;  // and finally reassign vertices
        // Bounds are recomputed so culling sees the new heights.
        mesh.RecalculateBounds();
    }
    /// <summary>
    /// First advances each deformer's clock and flips its pull sign once its period is exceeded.
    /// Then it adds every in-range deformer's Gaussian push to each vertex, without clamping.
    /// positions must be no longer than the per-deformer lists. E.g. pull 8 and deltaTime 0.016
    /// give force 0.128, so a vertex sitting on a deformer drops by about 0.121.
    /// </summary>
    public void DeformMesh(Vector3[] positions)
    {

        for (int p = 0; p < positions.Length; p++)
        {
            timeData[p] += Time.deltaTime;

            if (timeData[p] > timeDataLegacy[p])
            {
                timeData[p] = 0;
                originalPullDeform[p] = originalPullDeform[p] * -1;
                pulldeform[p] = originalPullDeform[p];
            }

        }
        {

            for (int i = 0; i < vertices.Length; i++)  // course against every vertex in the mesh
            {
                // The vertex position is read once, before the deformer loop. Each deformer
                // therefore measures distance from where the vertex was at the start of this
                // frame, not after earlier pushes.
                float xDistance = vertices[i].x;
                float yDistance = vertices[i].y;
                float zDistance = vertices[i].z;

                for (int p = 0; p < positions.Length; p++)
                {
                    float force = pulldeform[p] * Time.deltaTime;
                    // This local radius shadows the field, so the field value has no effect in
                    // this overload.
                    float radius = radiusdeform[p];
                    float rSquare = radius * radius;  // square radius; NOT the normal radius, only used for comparison for performance

                    Vector3 dpos = positions[p];
                    float xMPosition = dpos.x;
                    float yMPosition = dpos.y;
                    float zMPosition = dpos.z;

                    float xyzSquareDistance = (new Vector3(xDistance, yDistance, zDistance) - new Vector3(xMPosition, yMPosition, zMPosition)).sqrMagnitude; // check distance between the deformer and the vertex
                    if (xyzSquareDistance > rSquare)  // if the vertex is not within square radius, skip the calculations to save calculations
                        continue;

                    float distance = Mathf.Sqrt(xyzSquareDistance); // square root only executes once distance has been calculated to be within radius
                    Vector3 toPull = forcedDirectionDeformationVector * Gaussian(distance, radius) * force; // get the force along the deformation direction and multiply it with the selected deformation style

                    vertices[i].y += toPull.y; // deform the mesh
                }
            }
            mesh.vertices = vertices;  // and finally reassign vertices
            mesh.RecalculateBounds();
        }

    }

    /// <summary>
    /// Clearing the shared list makes the next Awake start a new list and rebuild the edge lists
    /// from that object's mesh.
    /// </summary>
    private void OnDestroy()
    {
        instances = null;
        NoderMain.OnEndBlink -= StartMoving;
    }
}
