/*
 * Drives the entry scene and the challenge menu: role choice, the headphone check, the challenge
 * column and its difficulty badges, unlocking, the purchase gate, congratulations, the rating
 * prompt, a hidden corner gesture, and the tips and quit panels. Badges reads the sprite names of
 * the Easy, Medium and Hard buttons in that order. SolveOffline records a solved time through
 * phone 0 and returns to the menu, so the reloaded menu shows which difficulties that time earns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    private static MenuChallengeColumn Column => Find<MenuChallengeColumn>("Column(Clone)");

    private static string[] Badges => new[] { Column.EasyButton, Column.MediumButton, Column.HardButton }
        .Select(b => b.GetComponent<ButtonWithImage>().Icon.sprite.name).ToArray();

    /// <summary>
    /// The time decides what counts as done. 95 seconds earns all three difficulties, 150 earns
    /// Easy and Medium, and 200 earns only Easy, as the cases below show.
    /// </summary>
    private static void SolveOffline(int seconds)
    {
        Run("click StatsButton", "click EasyButton", $"call 0 RequestPuzzleOver true {seconds}", "click MenuButton");
    }

    [Fact]
    public void EntryMenuResetsTheSessionAndLoadsEachChoice()
    {
        // Choosing lead sets the flag and loads the lobby. The stored audio source is the object
        // tagged AudioSource.
        Run("click ChooseTeamLead");
        Assert.True(GlobalSettings.IsTeamLead);
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Assert.Same(GlobalSettings.AudioSource.gameObject, GameObject.FindGameObjectWithTag("AudioSource"));

        // Reloading the first scene resets the ready count, here from 2 to 0.
        GlobalSettings.ReadyCount = 2;
        Reload(Scenes.First);
        Assert.Equal(0, GlobalSettings.ReadyCount);
        Run("click ChooseTeamMember");
        Assert.False(GlobalSettings.IsTeamLead);
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Reload(Scenes.First);
        Run("click Intro");
        Assert.Equal("Intro_Text", ActiveScene);
        Reload(Scenes.First);
        Run("click StatsButton");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
    }

    [Fact]
    public void HeadphoneCheckPassesOnTheCodeReadAloudAndTellsTheHost()
    {
        // Right after the team forms, the menu opens with the headphone check. The wrong code
        // differs from the spoken code only in its first digit. Four digits stay on screen, and
        // the fifth clears the display without passing.
        HostTeam();
        Assert.True(Shown("HeadPhonesRequiredView"));
        var code = PlayedCode();
        Assert.Matches("^[0-9]{5}$", code);
        var wrong = (code[0] == '1' ? "2" : "1") + code.Substring(1);
        Type(wrong.Substring(0, 4));
        Assert.Equal(wrong.Substring(0, 4), TextOf("CodeText"));
        Type(wrong.Substring(4));
        Assert.Equal("", TextOf("CodeText"));
        Assert.False(GlobalSettings.PassedHeadphoneCheck);

        // The right code passes and counts this phone as ready (1). Once the other two phones
        // report ready for the menu, the count returns to 0 and the check closes.
        Type(code);
        Assert.True(Shown("PostTestView"));
        Assert.False(Shown("PreTestView"));
        Assert.True(GlobalSettings.PassedHeadphoneCheck);
        Assert.Equal(1, GlobalSettings.ReadyCount);
        Run("call 1 SetAsReadyForScene Intro_4_Simplified_Menu", "call 2 SetAsReadyForScene Intro_4_Simplified_Menu");
        Assert.Equal(0, GlobalSettings.ReadyCount);
        Assert.False(Shown("HeadPhonesRequiredView"));
        Assert.True(Shown("EasyButton"));
    }

    [Fact]
    public void MenuShowsAColumnPerChallengeAndRequestsTheTappedOne()
    {
        Run("click StatsButton");
        // The first column is challenge #1, "Simple Code", with only Easy playable, and its button
        // container sits at x = -140.
        Assert.Equal("<b>#1</b>", TextOf("ChallengeNumber"));
        Assert.Equal("Simple Code", TextOf("ChallengeTitle"));
        Assert.Equal(new[] { "Play", "Locked", "Locked" }, Badges);
        Assert.Equal(-140f, Host.Find("ButtonContainer").transform.localPosition.x);

        Run("click EasyButton");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
        Assert.Equal(Difficulty.Easy, ChallengeManager.CurrentDifficulty);
    }

    [Fact]
    public void MediumAndHardStayLockedUntilEasyIsDone()
    {
        // Locked buttons do nothing. After a 150-second record and a reload, the badges keep their
        // old look for two seconds and then switch to the completed ones.
        Run("click StatsButton", "click MediumButton", "click HardButton");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);

        UserDataController.Instance.UserData.RecordTime("SimpleCodePuzzle", 150);
        Reload("Intro_4_Simplified_Menu");
        Assert.Equal(new[] { "Play", "Play", "Locked" }, Badges);
        Run("wait 2");
        Assert.Equal(new[] { "EasyComplete", "MediumComplete", "Play" }, Badges);
        Run("click HardButton");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
        Assert.Equal(Difficulty.Hard, ChallengeManager.CurrentDifficulty);
    }

    [Fact]
    public void LevelPastTheFreeOnesNeedsThePurchase()
    {
        // With no free levels, Easy opens the buy panel instead of the puzzle. Once the purchase
        // flag is set, it loads.
        GlobalSettings.NumberOfFreeLevels = 0;
        Run("click StatsButton", "click EasyButton");
        Assert.Equal("Intro_4_Simplified_Menu", ActiveScene);
        Assert.True(Shown("BuyPanel"));

        UserDataController.Instance.UserData.FullGamePurchased = true;
        Run("click EasyButton");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
    }

    [Fact]
    public void NewBadgesAnimateOnceWithTheCongratulations()
    {
        // New badges start as Play and animate to complete after two seconds, with congratulations
        // naming Hard. A later reload shows them complete at once, with no panel.
        SolveOffline(95);
        Assert.Equal(new[] { "Play", "Play", "Play" }, Badges);
        Run("wait 2");
        Assert.Equal(new[] { "EasyComplete", "MediumComplete", "HardComplete" }, Badges);
        Assert.Contains("every challenge on <b>Hard</b>", TextOf("CongratulationsText"));
        Run("click CloseButton");
        Assert.False(Shown("CongratulationsPanelView"));

        Reload("Intro_4_Simplified_Menu");
        Assert.Equal(new[] { "EasyComplete", "MediumComplete", "HardComplete" }, Badges);
        Assert.False(Shown("CongratulationsPanelView"));
    }

    [Fact]
    public void CongratulationsAreForTheHighestDifficultyNewlyDone()
    {
        // 200 seconds newly earns Easy only. A later 150-second solve newly earns Medium, so that
        // becomes the difficulty named.
        SolveOffline(200);
        Assert.Contains("<b>Easy</b>", TextOf("CongratulationsText"));
        Run("wait 2");
        Assert.Equal(new[] { "EasyComplete", "Play", "Play" }, Badges);
        Run("click EasyButton", "call 0 RequestPuzzleOver true 150", "click MenuButton");
        Assert.Contains("<b>Medium</b>", TextOf("CongratulationsText"));
    }

    [Fact]
    public void RatingPromptShowsWhenItsCountIsReached()
    {
        // The prompt shows on the first menu load but not the second. Setting the event count to 7
        // makes it show again.
        Run("click StatsButton");
        Assert.Contains("Rating prompt shown", Printed());
        Reload("Intro_4_Simplified_Menu");
        Assert.DoesNotContain("Rating prompt shown", Printed());
        PaperPlaneTools.RateBox.Instance.Statistics.CustomEventCount = 7;
        Reload("Intro_4_Simplified_Menu");
        Assert.Contains("Rating prompt shown", Printed());
    }

    [Fact]
    public void CornerGestureShowsBestTimes()
    {
        // Taps alternate between two opposite corners. The 500,500 tap breaks the first sequence.
        // After five corner taps the number is unchanged, and the sixth shows the best time: 95
        // seconds as 1:35, with a medium haptic.
        SolveOffline(95);
        Run("tap 10 10", "tap 1075 1915", "tap 500 500");
        Run("tap 10 10", "tap 1075 1915", "tap 10 10", "tap 1075 1915", "tap 10 10");
        Assert.Equal("<b>#1</b>", TextOf("ChallengeNumber"));
        Printed();
        Run("tap 1075 1915");
        Assert.Equal("<b>1:35</b>", TextOf("ChallengeNumber"));
        Assert.Contains("Haptic: MediumImpact", Printed());
    }

    [Fact]
    public void TipsAndQuitPanelsOpenAndClose()
    {
        // The first tip is written within three seconds. The first Quit closes the tips panel
        // within 0.2 seconds, and the next Quit opens the quit panel.
        Run("click StatsButton", "click TipsButton", "wait 3");
        Assert.Equal(Dialogue.TipsForSuccess[0], TextOf("Text"));
        Run("click QuitButton", "wait 0.2");
        Assert.False(Shown("TextWriterPanel"));

        Run("click QuitButton");
        Assert.True(Shown("QuitPanel"));
        Run("click CancelButton");
        Assert.False(Shown("QuitPanel"));
    }
}
