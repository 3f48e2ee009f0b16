/*
 * Checks NoderMain's pixel grid and walkers, DemoTimerMusic's text, Blink's closing and opening,
 * and MoveToLocalPosition's helper parent. Each test builds objects, steps the engine with
 * ComponentTests.Run and reads positions or text. Place and Run come in through the static import,
 * so frames are 1/64 s unless a test passes its own length. Most tests destroy what they made
 * before finishing.
 */
using System;
using UnityEngine;
using Xunit;
using static ComponentTests;

/// <summary>
/// The rules that the show rests on: the eye's grid and its walkers, the timer's text, the blink and
/// the helper parent of MoveToLocalPosition.
/// </summary>
[Collection("Show")]
public class RuleTests
{
    [Fact]
    public void TheEyesGridMarksTheBlackPixelsAndTheWalkersKeepOffThemWithinTheBounds()
    {
        var texture = new Texture2D(16, 16);
        Color[] pixels = texture.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            // Pixel i lies at column i % 16 and row i / 16. It is black when column + 2 × row is a
            // multiple of 5; for example, i = 19 is column 3, row 1, and 3 + 2 = 5.
            if ((i % 16 + 2 * (i / 16)) % 5 == 0)
                pixels[i] = Color.black;
        }
        texture.SetPixels(pixels);
        NoderMain main = Place<NoderMain>(new GameObject("NoderMain"), m => m.t2ds = new[] { texture });

        // The grid is indexed [x][y], while the pixel array runs row by row, so grid[x][y] pairs
        // with pixels[y * 16 + x].
        bool[][] grid = main.CreateMatrix(texture);
        for (int x = 0; x < 16; x++)
        {
            for (int y = 0; y < 16; y++)
                Assert.Equal(pixels[y * 16 + x] == Color.black, grid[x][y]);
        }

        // A wide texture keeps its [column][row] layout.
        var wide = new Texture2D(16, 8);
        Color[] widePixels = wide.GetPixels();
        // Index 3 * 16 + 10 is x 10, y 3 of the 16 × 8 texture, so it must appear as
        // wideGrid[10][3].
        widePixels[3 * 16 + 10] = Color.black;
        wide.SetPixels(widePixels);
        bool[][] wideGrid = main.CreateMatrix(wide);
        Assert.Equal(16, wideGrid.Length);
        Assert.Equal(8, wideGrid[10].Length);
        Assert.True(wideGrid[10][3]);

        main.Playdemo();
        Run(3f);
        Noder[] walkers = UnityEngine.Object.FindObjectsOfType<Noder>();
        Assert.InRange(walkers.Length, 1, 20);
        Assert.Equal(walkers.Length, main.nodeCount);
        int cubes = 0;
        foreach (Noder walker in walkers)
        {
            for (int i = 0; i < walker.transform.childCount; i++, cubes++)
            {
                Vector3 p = walker.transform.GetChild(i).position;
                Assert.InRange(p.x, -7f, 7f);
                Assert.InRange(p.y, -7f, 7f);
                // World positions map to pixels by truncating toward zero and adding 8 on each
                // axis. A cube at (-3.2, 1.5) gives column 5, row 9, which is pixel 149.
                Assert.NotEqual(Color.black, pixels[((int)p.y + 8) * 16 + (int)p.x + 8]);
            }
            UnityEngine.Object.Destroy(walker.gameObject);
        }
        Assert.True(cubes > 20);
        UnityEngine.Object.Destroy(main.gameObject);
        Run(1f / 64f);
    }

    [Fact]
    public void TheTimerShows75Point25SecondsAs01_15_250()
    {
        var music = new GameObject("Music");
        music.AddComponent<AudioSource>();
        var timer = new GameObject("Timer");
        timer.transform.parent = music.transform;
        TextMesh text = timer.AddComponent<TextMesh>();
        timer.AddComponent<MeshRenderer>();
        timer.AddComponent<DemoTimerMusic>();

        // 301 frames of 0.25 s add up to exactly 75.25 s, which the timer writes as minutes,
        // seconds and milliseconds: 01, 15 and 250.
        Run(75.25f, 0.25f);
        Assert.Equal("01:15:250", text.text);
        UnityEngine.Object.Destroy(music);
    }

    [Fact]
    public void ABlinkClosesAndOpensThePiecesNearTheCentreAndTheLastLeavesThemClosed()
    {
        var near = new GameObject("Near");
        near.transform.localPosition = new Vector3(3f, 9.5f, 0f);
        Blink nearBlink = near.AddComponent<Blink>();
        var far = new GameObject("Far");
        far.transform.localPosition = new Vector3(0f, 20f, 0f);
        Blink farBlink = far.AddComponent<Blink>();
        Run(1f / 64f);

        nearBlink.StartBlink();
        farBlink.StartBlink();
        // 0.75 s after StartBlink, the near piece is closed to y 0 with its x kept. 0.75 s later
        // it is open again at 9.5, while the far piece at y 20 never moves.
        Run(0.75f);
        Assert.Equal(new Vector3(3f, 0f, 0f), near.transform.localPosition);
        Run(0.75f);
        Assert.Equal(new Vector3(3f, 9.5f, 0f), near.transform.localPosition);
        Assert.Equal(new Vector3(0f, 20f, 0f), far.transform.localPosition);

        // After EndBlink and 2 s, the near piece stays closed at y 0 instead of reopening.
        nearBlink.EndBlink();
        Run(2f);
        Assert.Equal(new Vector3(3f, 0f, 0f), near.transform.localPosition);
        UnityEngine.Object.Destroy(near);
        UnityEngine.Object.Destroy(far);
    }

    [Fact]
    public void MoveToMovesThroughAHelperParentAndHandsTheObjectBack()
    {
        var holder = new GameObject("Holder");
        holder.transform.localPosition = new Vector3(0f, 10f, 0f);
        var moved = new GameObject("Moved");
        moved.transform.parent = holder.transform;
        moved.transform.localPosition = new Vector3(1f, 2f, 3f);

        // The path runs from the current local position to (10, 0, 0) over 1 s. MoveTo puts
        // Parental_localPosition between the object and Holder straight away, before any frame
        // runs.
        MoveToLocalPosition.MoveTo(moved, new[] { moved.transform.localPosition, new Vector3(10f, 0f, 0f) }, 1f);
        Assert.Equal("Parental_localPosition", moved.transform.parent.name);
        Assert.Same(holder.transform, moved.transform.parent.parent);
        Run(0.5f);
        // Holder sits at x 0, so world x equals local x. Half way through, it must lie between 2
        // and 9, inside the path from 1 to 10.
        Assert.InRange(moved.transform.position.x, 2f, 9f);

        // At 2.6 s in all, well past the 1 s move, the object is back under Holder at the path's
        // last point, and the helper is gone.
        Run(2.1f);
        Assert.Same(holder.transform, moved.transform.parent);
        Assert.Equal(new Vector3(10f, 0f, 0f), moved.transform.localPosition);
        Assert.Null(GameObject.Find("Parental_localPosition"));
    }
}
