using UnityEngine;

public class MeshDuplicater : MonoBehaviour
{
    public BeltalixMeshDeform qmd;

    // Start is called before the first frame update
    void Start()
    {
        // Shares the same Mesh object, so later vertex edits made by qmd show up here too; qmd
        // must have finished Awake before this runs.
        gameObject.GetComponent<MeshFilter>().mesh = qmd.GetMesh();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
