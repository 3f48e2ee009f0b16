using UnityEngine;

/// <summary>
/// The splash when the water rises: plays the particle system on its object.
/// </summary>
public class SplashEmitter : MonoBehaviour {
    public static SplashEmitter instance;

    public void Play() {
        gameObject.GetComponent<ParticleSystem>().Play();
    }

    void Awake() {
        instance = this;
    }
}
