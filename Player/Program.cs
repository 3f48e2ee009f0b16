using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the engine's part of showing the demo: builds the scene, runs about 60 frames a second in
/// real time, hands the keys typed in the terminal (Esc, C, T, Space) to Input, and prints one line
/// a second until a script quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        var clock = Stopwatch.StartNew();
        double last = 0, nextLine = 1;
        while (!Application.quitRequested)
        {
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                switch (Console.ReadKey(true).Key)
                {
                    case ConsoleKey.Escape: Input.Press(KeyCode.Escape); break;
                    case ConsoleKey.C: Input.Press(KeyCode.C); break;
                    case ConsoleKey.T: Input.Press(KeyCode.T); break;
                    case ConsoleKey.Spacebar: Input.Press(KeyCode.Space); break;
                }
            }
            double now = clock.Elapsed.TotalSeconds;
            Engine.RunFrame((float)Math.Min(now - last, 0.1));
            last = now;
            if (now >= nextLine)
            {
                Console.WriteLine($"{nextLine,4:F0} s  {Status()}");
                nextLine++;
            }
            Thread.Sleep(Math.Max(0, (int)((last + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000)));
        }
    }

    // The timer's text and whether it is shown, the music, the time scale, the live objects and
    // where the main camera is.
    static string Status()
    {
        TextMesh timer = Demo.instance.GetComponentInChildren<TextMesh>();
        AudioSource music = Demo.instance.GetComponent<AudioSource>();
        string shown = timer != null && timer.GetComponent<Renderer>().enabled ? "shown" : "hidden";
        string camera = Camera.main == null ? "none" : Camera.main.transform.position.ToString();
        return $"timer {timer?.text ?? "-"} ({shown})  music {(music.isPlaying ? "playing" : "paused")} volume {music.volume:F2}"
            + $"  timeScale {Time.timeScale}  objects {Engine.liveObjects}  camera {camera}";
    }
}
