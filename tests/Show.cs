using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the show once for the whole test process, as Player builds it, at a fixed frame length, and
/// records what the tests check. The scripts' statics keep their values for the whole process, as
/// in one engine session, so the show cannot run twice.
/// </summary>
public class Show
{
    // Exact in binary, so the timer's sums are exact.
    public const float Frame = 1f / 64f;

    public readonly StringWriter errors = new StringWriter();
    public readonly List<string> timerTexts = new List<string>();
    public AudioClip musicClip;
    public bool musicPlaying;
    public Vector3[] cubePositions;
    public int markedCells;
    public int frames;

    public Show()
    {
        TextWriter console = Console.Error;
        Console.SetError(errors);
        try
        {
            Scene.Build();
            AudioSource music = Demo.instance.GetComponent<AudioSource>();
            while (frames < 8 * 64)
            {
                Engine.RunFrame(Frame);
                frames++;
                TextMesh timer = Demo.instance.GetComponentInChildren<TextMesh>();
                timerTexts.Add(timer == null ? "" : timer.text);
                if (frames == 64)
                {
                    musicClip = music.clip;
                    musicPlaying = music.isPlaying;
                }
                if (frames == 6 * 64)
                    RecordEye();
            }
        }
        finally
        {
            Console.SetError(console);
        }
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
}

[CollectionDefinition("Show")]
public class ShowCollection : ICollectionFixture<Show>
{
}
