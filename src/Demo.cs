/*
 * Loads music.ogg from the application's data folder, then starts NoderMain's demo and the audio
 * together and attaches a DemoTimer instance as a child. Also handles the Escape and C keys and
 * exposes the static events that C raises.
 */
using System.Collections;
using UnityEngine;

public class Demo : MonoBehaviour
{
    public static Demo instance;
    public float colorDuration = 1f;
    public float scaleDuration = 1f;

    private void Awake()
    {
        instance = this;
        StartCoroutine(LoadSongCoroutine());
    }

    private IEnumerator LoadSongCoroutine()
    {
        AudioSource asrc = gameObject.GetComponent<AudioSource>();
        string path = string.Format("file://{0}", Application.dataPath + "/music.ogg");
        WWW www = new WWW(path);
        yield return www;
        asrc.clip = www.GetAudioClip();
        NoderMain.instance.Playdemo();
        asrc.Play();

        GameObject T = Instantiate(Resources.Load("DemoTimer")) as GameObject;
        T.transform.parent = this.transform;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            // Any value other than exactly 1 switches to 1, so the key toggles between 1 and
            // 0.1337 seconds.
            if (colorDuration == 1f)
                colorDuration = 0.1337f;
            else
                colorDuration = 1f;
            if (scaleDuration == 1f)
                scaleDuration = 0.1337f;
            else
                scaleDuration = 1f;
            // Both events are raised on every C press; ColorRamper then reads the new
            // colorDuration through instance.
            OnColorDuration();
            OnScaleDuration();
        }
    }

    public delegate void QEvent();
    public static event QEvent OnColorDuration;
    public static event QEvent OnScaleDuration;
}
