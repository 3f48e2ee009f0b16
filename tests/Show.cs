using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the show once for the whole test process, as Player builds it, at a fixed frame length,
/// pressing the keys at set moments, and records what the tests check. The scripts' statics keep
/// their values for the whole process, as in one engine session, so the show cannot run twice.
/// </summary>
public class Show
{
    // Exact in binary, so the timer's sums are exact.
    public const int FramesPerSecond = 64;
    const float Frame = 1f / FramesPerSecond;
    // C at 20 s and again at 25 s, T at 30 s and 31 s, Space at 40 s and 42 s, Esc at the end.
    const int C1 = 20 * FramesPerSecond, C2 = 25 * FramesPerSecond, T1 = 30 * FramesPerSecond, T2 = 31 * FramesPerSecond;
    const int Pause = 40 * FramesPerSecond, Resume = 42 * FramesPerSecond, End = 215 * FramesPerSecond;

    public readonly StringWriter errors = new StringWriter();
    public readonly List<string> timerTexts = new List<string>();
    public readonly List<string> events = new List<string>();
    public AudioClip musicClip;
    public bool musicPlaying;
    public Vector3[] cubePositions;
    public int markedCells;
    public Noder[] leavingWalkers;

    public Vector3[] landscapeAtEndBlink, landscapeBeforeMoving, landscapeMoving;
    public bool landscapeShownBeforeEnd, landscapeShownAfterEnd;
    int endBlinkFrame = -1;

    // Demo's colour and scale durations and the purple star's ColorRamper and ScaleRamper, after
    // each press of C.
    public float[] afterFirstC, afterSecondC;
    public bool timerShownAfterFirstT, timerShownAfterSecondT;
    public bool musicPlayingWhilePaused, musicPlayingAfterResume;
    public float timeScaleWhilePaused, timeScaleAfterResume;
    public string textAtPause, textBeforeResume, textAfterResume;

    public readonly Dictionary<string, float> crewAlpha = new Dictionary<string, float> { ["Clint"] = 0f, ["Kim"] = 0f, ["Fara"] = 0f };
    public bool lastStarPlaying, quit;
    public float finalVolume, lastFckAlpha;
    // The ending's sprites before they are played: LastFCK's until the last star plays, clint1's
    // until PyramidCrewLogic plays.
    public float lastFckAlphaBeforeLastStar, clint1AlphaBeforeCrewPlays;
    bool lastStarStarted, crewPlayed;
    // Fara's scale once she drops off screen, and the destroyed scripts that NoderMain's events
    // still call after the show, with the landscape destroyed at its end.
    public Vector3 faraScaleWhileDropping;
    public readonly List<string> deadListeners = new List<string>();
    static readonly System.Reflection.FieldInfo crewPlaying =
        typeof(PyramidCrewLogic).GetField("play", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    public Show()
    {
        TextWriter console = Console.Error;
        Console.SetError(errors);
        try
        {
            Listen();
            Scene.Build();
            Run();
        }
        finally
        {
            Console.SetError(console);
        }
    }

    // Records each NoderMain event in its order, and whether the scene had a listener for it.
    void Listen()
    {
        foreach (var e in typeof(NoderMain).GetEvents())
        {
            e.AddEventHandler(null, new NoderMain.QEvent(() =>
            {
                bool heard = Listeners(e.Name).GetInvocationList().Length > 1;
                events.Add(heard ? e.Name : e.Name + " with no listener");
                if (e.Name == "OnEndBlink")
                    endBlinkFrame = timerTexts.Count + 1;
                if (e.Name == "OnMoveNodesToOutsideScreen")
                    leavingWalkers = UnityEngine.Object.FindObjectsOfType<Noder>();
            }));
        }
    }

    // The listeners of one of NoderMain's events, read from the field behind it.
    internal static Delegate Listeners(string eventName) =>
        (Delegate)typeof(NoderMain).GetField(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

    void Run()
    {
        AudioSource music = Demo.instance.GetComponent<AudioSource>();
        GameObject landscape = GameObject.Find("Landscape");
        MeshFilter land = landscape.GetComponentInChildren<MeshFilter>();
        GameObject purple = GameObject.Find("PurpleRainbowStars");
        for (int frame = 1; frame <= End + Resume - Pause; frame++)
        {
            if (frame == C1 || frame == C2)
                Input.Press(KeyCode.C);
            if (frame == T1 || frame == T2)
                Input.Press(KeyCode.T);
            if (frame == Pause || frame == Resume)
                Input.Press(KeyCode.Space);
            if (frame == End + Resume - Pause)
                Input.Press(KeyCode.Escape);

            Engine.RunFrame(Frame);

            TextMesh timer = Demo.instance.GetComponentInChildren<TextMesh>();
            timerTexts.Add(timer == null ? "" : timer.text);
            if (frame == FramesPerSecond)
            {
                musicClip = music.clip;
                musicPlaying = music.isPlaying;
            }
            if (frame == 6 * FramesPerSecond)
                RecordEye();

            if (frame == endBlinkFrame)
                landscapeAtEndBlink = land.mesh.vertices;
            if (frame == endBlinkFrame + 9 * FramesPerSecond)
                landscapeBeforeMoving = land.mesh.vertices;
            if (frame == endBlinkFrame + 11 * FramesPerSecond)
                landscapeMoving = land.mesh.vertices;
            // The two seconds of pause at 40 s come between.
            if (frame == endBlinkFrame + 48 * FramesPerSecond)
                landscapeShownBeforeEnd = landscape.activeSelf;
            if (frame == endBlinkFrame + 50 * FramesPerSecond)
                landscapeShownAfterEnd = landscape.activeSelf;

            float[] durations = {
                Demo.instance.colorDuration, Demo.instance.scaleDuration,
                purple.GetComponent<ColorRamper>().duration, purple.GetComponent<ScaleRamper>().duration };
            if (frame == C1)
                afterFirstC = durations;
            if (frame == C2)
                afterSecondC = durations;
            if (frame == T1)
                timerShownAfterFirstT = timer.GetComponent<Renderer>().enabled;
            if (frame == T2)
                timerShownAfterSecondT = timer.GetComponent<Renderer>().enabled;
            if (frame == Pause)
            {
                musicPlayingWhilePaused = music.isPlaying;
                timeScaleWhilePaused = Time.timeScale;
                textAtPause = timer.text;
            }
            if (frame == Resume - 1)
                textBeforeResume = timer.text;
            if (frame == Resume)
            {
                musicPlayingAfterResume = music.isPlaying;
                timeScaleAfterResume = Time.timeScale;
            }
            if (frame == Resume + 1)
                textAfterResume = timer.text;

            RecordCrew(Clint.instance, "Clint");
            RecordCrew(Kim.instance, "Kim");
            RecordCrew(Fara.instance, "Fara");
            if (Fara.instance != null && Fara.instance.transform.localPosition.y < -100f && faraScaleWhileDropping == Vector3.zero)
                faraScaleWhileDropping = Fara.instance.transform.localScale;
            RecordEnding();
        }
        UnityEngine.Object.Destroy(landscape);
        Engine.RunFrame(Frame);
        foreach (var e in typeof(NoderMain).GetEvents())
        {
            foreach (Delegate listener in Listeners(e.Name).GetInvocationList())
            {
                if (listener.Target is UnityEngine.Object script && script == null)
                    deadListeners.Add(e.Name + " " + script.GetType().Name);
            }
        }
        lastStarPlaying = LastStarParticleExplosion.instance.GetComponent<ParticleSystem>().isPlaying;
        finalVolume = music.volume;
        lastFckAlpha = LastFCK.instance.GetComponent<SpriteRenderer>().color.a;
        quit = Application.quitRequested;
    }

    // Before the first blink, while every cube still hangs under its walker.
    void RecordEye()
    {
        var positions = new List<Vector3>();
        foreach (Noder walker in UnityEngine.Object.FindObjectsOfType<Noder>())
        {
            for (int i = 0; i < walker.transform.childCount; i++)
                positions.Add(walker.transform.GetChild(i).position);
        }
        cubePositions = positions.ToArray();
        foreach (bool[] column in NoderMain.instance.allTrans)
            markedCells += Array.FindAll(column, marked => marked).Length;
    }

    void RecordEnding()
    {
        if (LastFCK.instance == null)
            return;
        lastStarStarted |= LastStarParticleExplosion.instance.GetComponent<ParticleSystem>().isPlaying;
        if (!lastStarStarted)
            lastFckAlphaBeforeLastStar = Math.Max(lastFckAlphaBeforeLastStar, LastFCK.instance.GetComponent<SpriteRenderer>().color.a);
        crewPlayed |= (bool)crewPlaying.GetValue(PyramidCrewLogic.instance);
        if (!crewPlayed)
            clint1AlphaBeforeCrewPlays = Math.Max(clint1AlphaBeforeCrewPlays, PyramidCrewLogic.instance.clint1.color.a);
    }

    void RecordCrew(Component member, string name)
    {
        if (member != null)
            crewAlpha[name] = Math.Max(crewAlpha[name], member.GetComponent<SpriteRenderer>().color.a);
    }
}

[CollectionDefinition("Show")]
public class ShowCollection : ICollectionFixture<Show>
{
}
