using System;
using UnityEngine;
using Xunit;

[Collection("Show")]
public class ShowTests
{
    readonly Show show;

    public ShowTests(Show show) => this.show = show;

    [Fact]
    public void StartingTheShowPlaysTheMusicSpawnsTheEyeAndCountsTheTime()
    {
        Assert.NotNull(show.musicClip);
        Assert.True(show.musicPlaying);

        // The 64x64 placeholder gives bounds of 32: cells from -31 to 31 on x and y.
        Assert.NotEmpty(show.cubePositions);
        Assert.Equal(show.markedCells, show.cubePositions.Length);
        foreach (Vector3 p in show.cubePositions)
        {
            Assert.True(Math.Abs(p.x) < 32 && Math.Abs(p.y) < 32 && p.z == 0, p.ToString());
            Assert.Equal(Math.Round(p.x), p.x);
        }

        int first = show.timerTexts.FindIndex(text => text != "");
        Assert.StartsWith("00:00:0", show.timerTexts[first]);
        Assert.Equal("00:01:000", show.timerTexts[first + 63]);
        Assert.Equal("00:05:000", show.timerTexts[first + 319]);
        Assert.Equal("", show.errors.ToString());
    }
}
