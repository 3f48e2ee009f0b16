/*
 * Plays the explosion particles and swaps the crew sprites through PyramidCrewLogic. Six seconds
 * later it starts LastFCK and fades the main camera's AudioSource volume linearly toward zero over
 * seven seconds. Play relies on Start having fetched ps and asrc.
 */
using System.Collections;
using UnityEngine;

public class LastStarParticleExplosion : MonoBehaviour {
    public static LastStarParticleExplosion instance;

    private ParticleSystem ps;

    private bool musicFade;
    private float legacy = 7f;
    private float timer;


    private AudioSource asrc;

    public void Play() {
        ps.Play();
        PyramidCrewLogic.instance.SquashIlluminati();
        StartCoroutine(TurnOffMusic(6f));
    }

    IEnumerator TurnOffMusic(float seconds) {
        yield return new WaitForSeconds(seconds);

        LastFCK.instance.Play();

        musicFade = true;
    }

    void Awake() {
        instance = this;
    }
    void Start() {
        ps = gameObject.GetComponent<ParticleSystem>();
        asrc = Camera.main.gameObject.GetComponent<AudioSource>();
    }

    void Update() {
        if (musicFade) {
            float t = timer / legacy;
            // For example, 3.5 s into the fade the volume is 0.5.
            asrc.volume = 1f - t;
            timer += Time.deltaTime;
        }
    }
}
