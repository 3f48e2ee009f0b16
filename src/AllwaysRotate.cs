using UnityEngine;

/// <summary>
/// Spins the object at a constant rate; rotation is in degrees per second on each axis.
/// </summary>
public class AllwaysRotate : MonoBehaviour
{
    public Vector3 rotation;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotation * Time.smoothDeltaTime);
    }
}
