/*
 * Checks, through one Show instance shared by xUnit's "Show" collection, what a run of the show
 * left behind: music, cubes, timer texts, the event log, node and landscape positions and key
 * handling. The tests only read its fields and never call it, so all of them see the same values
 * in any order.
 */
using System;
using System.Collections.Generic;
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
        // Exactly one cube exists per marked cell.
        Assert.Equal(show.markedCells, show.cubePositions.Length);
        foreach (Vector3 p in show.cubePositions)
        {
            Assert.True(Math.Abs(p.x) < 32 && Math.Abs(p.y) < 32 && p.z == 0, p.ToString());
            // Each x lies on a whole-number cell.
            Assert.Equal(Math.Round(p.x), p.x);
        }

        // Leading empty entries are skipped. The rest advance 64 per second: first+63 shows 1 s
        // and first+319 shows 5 s, which is 256 entries for 4 s. So the first shown entry sits
        // near 1/64 s, and only its prefix is checked.
        int first = show.timerTexts.FindIndex(text => text != "");
        Assert.StartsWith("00:00:0", show.timerTexts[first]);
        Assert.Equal("00:01:000", show.timerTexts[first + 63]);
        Assert.Equal("00:05:000", show.timerTexts[first + 319]);
    }

    [Fact]
    public void TheShowRunsToItsEnd()
    {
        // List equality checks count and order. The log must be five blink and pupil pairs, then
        // the fixed sequence, then eight rainbows, then the fall.
        var expected = new List<string>();
        for (int i = 0; i < 5; i++)
            expected.AddRange(new[] { "OnBlink", "OnMovePupil" });
        expected.AddRange(new[] {
            "OnEndBlink", "OnEndNodes", "OnRemovePyramidPart", "OnMoveNodesToOutsideScreen", "OnStep1", "OnDropIsReleased",
            "OnStep2", "OnStep3", "OnEndExpensiveShuffle", "OnStep4", "OnStep4Leader", "OnFocusHorizon", "OnOpenPill" });
        for (int i = 0; i < 8; i++)
            expected.Add("OnCreateRainbow");
        expected.Add("OnStartFalling");
        Assert.Equal(expected, show.events);
        // An empty error text means nothing was recorded as an error.
        Assert.Equal("", show.errors.ToString());

        Assert.All(show.crewAlpha.Values, alpha => Assert.True(alpha > 0.9f));
        Assert.Equal(new Vector3(2f, 100f, 1f), show.faraScaleWhileDropping);
        Assert.Equal("", string.Join(", ", show.deadListeners));
        Assert.True(show.lastStarPlaying);
        Assert.Equal(0f, show.finalVolume);
        Assert.True(show.lastFckAlpha > 0.9f);
        Assert.Equal(0f, show.lastFckAlphaBeforeLastStar);
        Assert.Equal(0f, show.clint1AlphaBeforeCrewPlays);
    }

    [Fact]
    public void TheEyesNodesRise100UnitsOutOfTheScreen()
    {
        Assert.NotEmpty(show.leavingWalkers);
        Assert.All(show.leavingWalkers, walker => Assert.Equal(new Vector3(0f, 100f, 0f), walker.transform.localPosition));
    }

    [Fact]
    public void TheLandscapeMovesFrom10SecondsAfterTheBlinksAndHides37SecondsLater()
    {
        Assert.Equal(show.landscapeAtEndBlink, show.landscapeBeforeMoving);
        Assert.NotEqual(show.landscapeBeforeMoving, show.landscapeMoving);
        Assert.True(show.landscapeShownBeforeEnd);
        Assert.False(show.landscapeShownAfterEnd);
    }

    [Fact]
    public void TheKeysWork()
    {
        // The first C press sets all four components to 0.1337, and the second sets them back to
        // 1.
        Assert.Equal(new[] { 0.1337f, 0.1337f, 0.1337f, 0.1337f }, show.afterFirstC);
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, show.afterSecondC);

        Assert.True(show.timerShownAfterFirstT);
        Assert.False(show.timerShownAfterSecondT);

        // Pausing stops the music, sets time scale to 0 and freezes the text. Resuming restores
        // both, and the text moves on.
        Assert.False(show.musicPlayingWhilePaused);
        Assert.Equal(0f, show.timeScaleWhilePaused);
        Assert.Equal(show.textAtPause, show.textBeforeResume);
        Assert.True(show.musicPlayingAfterResume);
        Assert.Equal(1f, show.timeScaleAfterResume);
        Assert.NotEqual(show.textBeforeResume, show.textAfterResume);

        Assert.True(show.quit);
    }
}
