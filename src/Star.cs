/*
 * Registers itself in one of two static slots, chosen by killWhenRemovingPurpleRainbows, and plays
 * its particle system each time NoderMain raises OnDropIsReleased.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public static Star purpleRainbowStars;
    public static Star enRiktigFulSolve;
    ParticleSystem ps;
    public bool killWhenRemovingPurpleRainbows = false;
    private void Awake()
    {
        NoderMain.OnDropIsReleased += PlayParticleSystem;
        // GetComponentInChildren also searches this GameObject itself. If no particle system is
        // found, ps stays null and PlayParticleSystem throws.
        ps = gameObject.GetComponentInChildren<ParticleSystem>();

    }


    void PlayParticleSystem()
    {
        ps.Play();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (killWhenRemovingPurpleRainbows)
        {
            // If several Stars share the same flag, the last one to run Start fills the slot.
            // NoderMain's Cry later reads purpleRainbowStars.
            purpleRainbowStars = this;
        }
        else
        {
            enRiktigFulSolve = this;

        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
        NoderMain.OnDropIsReleased -= PlayParticleSystem;

    }
}
