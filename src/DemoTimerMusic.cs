/*
 * Shows the elapsed demo time on a TextMesh, which stays hidden until T toggles it. Space pauses
 * and resumes both the parent AudioSource and game time.
 */
using UnityEngine;

public class DemoTimerMusic : MonoBehaviour
{
    private TextMesh tm;
    private float timerOfMusic = 0f;
    private AudioSource asrc;
    private bool isStopped = false;

    // Use this for initialization
    private void Awake()
    {
    }

    private void Start()
    {
        tm = gameObject.GetComponent<TextMesh>();
        asrc = gameObject.GetComponentInParent<AudioSource>();
        tm.gameObject.GetComponent<Renderer>().enabled = false;
    }

    private string TimeStuff(float time)
    {
        int seconds = (int)time;
        int mintues = seconds / 60;
        // For 75.25: 75 whole seconds gives 1 minute and 15 seconds left plus 250 milliseconds,
        // shown as 01:15:250.
        int leftOverSeconds = seconds % 60;

        float leftOverTicks = time * 1000.0f;
        leftOverTicks %= 1000.0f;

        return string.Format("{0:00}:{1:00}:{2:000}", mintues, leftOverSeconds, (int)leftOverTicks);
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            tm.gameObject.GetComponent<Renderer>().enabled
                = !tm.gameObject.GetComponent<Renderer>().enabled;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isStopped = !isStopped;
            if (isStopped)
            {
                asrc.Pause();
                // With timeScale at 0, scaled frame times are zero, so animations that advance by
                // them hold still.
                Time.timeScale = 0f;
            }
            else
            {
                asrc.Play();
                Time.timeScale = 1f;
            }
        }
        if (!isStopped)
        {
            // Counts scaled frame time rather than reading the audio position, so the display
            // follows the music only while the two advance together.
            timerOfMusic += Time.deltaTime;
            tm.text = TimeStuff(timerOfMusic);
        }
    }
}
