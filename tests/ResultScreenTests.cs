/*
 * Drives the result screens through GameTest's scripted commands and checks what a finish shows,
 * plays and leads to. A private helper reads private static remark lists from the controllers by
 * reflection, so each test can check that a displayed tip or remark came from the expected list.
 * Another helper puts the blind role into a challenge with a held touch before finishing it, and
 * the tests release that touch before touching buttons. The tests cover the solved and failed
 * paths, the draw from remark lists at harder difficulty, and the corner gesture that resets best
 * times.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultScreenTests : GameTest
{
    /// <summary>
    /// Returns the named private static List&lt;string&gt; field of T; a wrong name makes GetField
    /// return null, so GetValue throws.
    /// </summary>
    private static List<string> Remarks<T>(string list)
    {
        return (List<string>)typeof(T).GetField(list, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>
    /// The blind role finishes the challenge with a finger still on the screen.
    /// </summary>
    private void FinishAsBlindWithAFingerDown(Difficulty difficulty, string request)
    {
        Run("click StatsButton");
        GlobalSettings.NetworkedMonkey.RequestChallenge("SimpleCodePuzzle", difficulty);
        GlobalSettings.MonkeyType = MonkeyType.Blind;
        // The stationary touch is still held when the result screen appears, which is when
        // Protection is expected to be shown.
        FrameDriver.SetTouches(new Touch(500, 500, TouchPhase.Stationary));
        Run(request);
    }

    [Fact]
    public void SolvedScreenShowsTheTimeATipAndLeadsOn()
    {
        FinishAsBlindWithAFingerDown(Difficulty.Easy, "call 0 RequestPuzzleOver true 3725");
        Assert.Contains("Sound: Audio/SFX/TestSuccess", Printed());
        Assert.True(Shown("Protection"));
        Assert.Equal("(2:05)", TextOf("TimeTaken"));
        Assert.Contains(TextOf("Tip"), Remarks<PuzzleSolvedController>("HelpfulSolvedTips"));
        // Releasing every touch is what lets Protection go away after the next clicks.
        FrameDriver.SetTouches();
        Run("click TipsButton", "wait 3");
        Assert.False(Shown("Protection"));
        Assert.Equal(Dialogue.TipsForSuccess[0], TextOf("Text"));

        Run("click ReplayPuzzleButton");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
        Run("call 0 RequestPuzzleOver true 95", "click MenuButton");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
    }

    [Fact]
    public void HarderChallengesGetTheWholeListOfRemarks()
    {
        Run("click StatsButton");
        var solved = new HashSet<string>();
        var failed = new HashSet<string>();
        // Sixty solves and sixty failures give the random picks many draws, so the sets collect a
        // spread of texts.
        for (var i = 0; i < 60; i++)
        {
            GlobalSettings.NetworkedMonkey.RequestChallenge("SimpleCodePuzzle", Difficulty.Medium);
            Run("call 0 RequestPuzzleOver true 95");
            solved.Add(TextOf("Tip"));
            Run("call 0 RequestPuzzleOver false");
            failed.Add(TextOf("Tip"));
        }
        Assert.Subset(new HashSet<string>(Remarks<PuzzleSolvedController>("SolvedTips")), solved);
        // At least one solved tip outside HelpfulSolvedTips proves Medium does not restrict tips
        // to the helpful list.
        Assert.False(solved.IsSubsetOf(Remarks<PuzzleSolvedController>("HelpfulSolvedTips")));
        Assert.Subset(new HashSet<string>(Remarks<PuzzleFailedController>("FailedRemarks")), failed);
    }

    [Fact]
    public void CornerGestureWipesTheScores()
    {
        Run("click StatsButton", "click EasyButton", "call 0 RequestPuzzleOver true 95");
        // Five alternating corner taps leave the score untouched; the sixth tap below is the one
        // that wipes it.
        Run("tap 10 10", "tap 1075 1915", "tap 10 10", "tap 1075 1915", "tap 10 10");
        Assert.Equal(95, UserDataController.Instance.UserData.GetBestTime("SimpleCodePuzzle"));
        // Printed output up to here is read and dropped before the last tap.
        Printed();
        Run("tap 1075 1915");
        Assert.Equal(int.MaxValue, UserDataController.Instance.UserData.GetBestTime("SimpleCodePuzzle"));
        Assert.Contains("Vibration", Printed());
    }

    [Fact]
    public void FailedScreenShowsTheTimeLimitARemarkAndLeadsOn()
    {
        FinishAsBlindWithAFingerDown(Difficulty.Hard, "call 0 RequestPuzzleOver false");
        Assert.Contains("Sound: Audio/SFX/TestFail", Printed());
        Assert.True(Shown("Protection"));
        Assert.Equal("(Time limit for this test is 2:00)", TextOf("TimeLimit"));
        Assert.Contains(TextOf("Tip"), Remarks<PuzzleFailedController>("FailedRemarks"));
        FrameDriver.SetTouches();
        Run("click TipsButton");
        Assert.False(Shown("Protection"));
        Assert.True(Shown("TextWriterPanel"));

        Run("click ReplayPuzzleButton");
        // Replaying keeps the difficulty of the failed challenge.
        Assert.Equal(Difficulty.Hard, ChallengeManager.CurrentDifficulty);
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
        GlobalSettings.NetworkedMonkey.RequestChallenge("SimpleCodePuzzle", Difficulty.Easy);
        Run("call 0 RequestPuzzleOver false");
        // An Easy failure draws from KindFailedRemarks instead.
        Assert.Contains(TextOf("Tip"), Remarks<PuzzleFailedController>("KindFailedRemarks"));
        Run("click MenuButton");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
    }
}
