/*
 * Checks the requests phones make through the networked monkey; "call N Method args" sends a
 * request as phone N, and phone 0 is this phone. Roles and the order of the connection list follow
 * sense selection and each new challenge. Challenge and scene requests are ignored for a short
 * time after one is accepted, so several cases wait before repeating a request. The last case
 * repeats the same requests offline on one phone.
 */
using System.Linq;
using UnityEngine.Networking;
using Xunit;

public class RequestTests : GameTest
{
    /// <summary>
    /// Connection ids in list order, for example {1, 2, 0} after one rotation.
    /// </summary>
    private static int[] Order => StaticServerSettings.NetworkConnections.Select(c => c.connectionId).ToArray();

    [Fact]
    public void SenseSelectionLeadsOnWhenTheThreeRolesDiffer()
    {
        HostTeam();
        // Choosing Deaf hides the other choices. When all three roles differ, the team moves on.
        Run("call 0 RequestScene Intro_3_SenseSelect", "click ChooseDeaf");
        Assert.False(Shown("ChooseBlind"));
        Assert.Equal(MonkeyType.Deaf, GlobalSettings.MonkeyType);
        Run("call 1 RequestMonkeyType Blind", "call 2 RequestMonkeyType Mute");
        Assert.Equal(Scene.PassedSenseSelect, ActiveScene);
    }

    [Fact]
    public void SameRoleTwiceSendsTheTeamBackToChoose()
    {
        HostTeam();
        // A repeated role holds the team until the third phone answers. Then every choice is
        // reset: no role is marked assigned, the ready count is 0 and the buttons return.
        Run("call 0 RequestScene Intro_3_SenseSelect", "click ChooseDeaf", "call 1 RequestMonkeyType Deaf");
        Assert.Equal("Intro_3_SenseSelect", ActiveScene);
        Assert.False(Shown("ChooseDeaf"));
        Run("call 2 RequestMonkeyType Mute");
        Assert.True(Shown("ChooseDeaf"));
        Assert.Equal(0, GlobalSettings.ReadyCount);
        Assert.DoesNotContain(true, GlobalSettings.AssignedMonkeyTypes.Values);
    }

    [Fact]
    public void InstructionsShowTheRoleAndStartTheDeafMusic()
    {
        // Played alone, one choice is enough. Deaf shows its instructions and starts its music,
        // and Ready loads the puzzle. Blind does not start the music.
        Reload("Intro_3_SenseSelect");
        Printed();
        Run("click ChooseDeaf");
        Assert.Equal(Scene.PassedSenseSelect, ActiveScene);
        Assert.Equal("HEARING DEPRIVATION PHASE", TextOf("Title"));
        Assert.StartsWith("<b>You will not be able to hear", TextOf("Instructions"));
        Assert.Contains("Sound: Audio/Music/DeafMusic", Printed());
        Run("click Ready");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);

        Reload("Intro_3_SenseSelect");
        Run("click ChooseBlind");
        Assert.Equal("SIGHT DEPRIVATION", TextOf("Title"));
        Assert.DoesNotContain("DeafMusic", Printed());
    }

    [Fact]
    public void ChallengeRequestSetsSyncsAndLoadsItsPuzzle()
    {
        HostTeam();
        // The host gets Mute with the order 0, 1, 2. A second request within two seconds is
        // ignored. After the wait it is accepted, sets Hard and rotates the order to 1, 2, 0.
        Run("click EasyButton");
        Assert.Equal("SimpleCodePuzzle", ActiveScene);
        Assert.Equal("SimpleCodePuzzle", ChallengeManager.CurrentChallengeId);
        Assert.Equal(1, ChallengeManager.PuzzleCounter);
        Assert.Equal(MonkeyType.Mute, GlobalSettings.MonkeyType);
        Assert.Equal(new[] { 0, 1, 2 }, Order);

        Run("call 1 RequestChallenge SimpleCodePuzzle Hard");
        Assert.Equal(Difficulty.Easy, ChallengeManager.CurrentDifficulty);
        Run("wait 2", "call 1 RequestChallenge SimpleCodePuzzle Hard");
        Assert.Equal(Difficulty.Hard, ChallengeManager.CurrentDifficulty);
        Assert.Equal(new[] { 1, 2, 0 }, Order);
    }

    [Fact]
    public void NewChallengesRotateRolesButEveryFifthSwapsDeafAndBlind()
    {
        HostTeam();
        // The lambda runs only when ToArray enumerates, once per index. Clearing the challenge
        // first makes each request a new challenge. The order moves left by one for five
        // challenges, while the sixth repeats "120" instead of going on to "201".
        var orders = Enumerable.Range(0, 6).Select(i =>
        {
            ChallengeManager.SetCurrentChallenge(null, Difficulty.Easy, 0);
            Run("wait 2", "call 1 RequestChallenge SimpleCodePuzzle Easy");
            return string.Concat(Order);
        });
        Assert.Equal(new[] { "012", "120", "201", "012", "120", "120" }, orders.ToArray());
    }

    [Fact]
    public void PuzzleOverLeadsToSolvedWithTheTimeOrToFailed()
    {
        HostTeam();
        // A solved report loads PuzzleSolved and records the best time: 95 seconds is shown as
        // 1:35. A failed report loads PuzzleFailed.
        Run("click EasyButton", "call 2 RequestPuzzleOver true 95");
        Assert.Equal("PuzzleSolved", ActiveScene);
        Assert.Equal(95, UserDataController.Instance.UserData.GetBestTime("SimpleCodePuzzle"));
        Assert.Equal("(1:35)", TextOf("TimeTaken"));

        Run("wait 2", "call 1 RequestChallenge SimpleCodePuzzle Easy", "call 1 RequestPuzzleOver false");
        Assert.Equal("PuzzleFailed", ActiveScene);
    }

    [Fact]
    public void SceneRequestsFreezeForASecondAndBroadcastsReachListeners()
    {
        HostTeam();
        int key = 0;
        string message = null;
        EventManager.Instance.MonkeyMessage += k => key = k;
        EventManager.Instance.MonkeyStringMessage += m => message = m;

        // The second scene request within one second is ignored. After the wait it loads. An
        // integer broadcast reaches MonkeyMessage and a string broadcast reaches
        // MonkeyStringMessage.
        Run("call 1 RequestScene Intro_3_SenseSelect", "call 2 RequestScene Intro_Text");
        Assert.Equal("Intro_3_SenseSelect", ActiveScene);
        Run("wait 1", "call 2 RequestScene Intro_Text", "call 1 Broadcast 7", "call 2 Broadcast hello");
        Assert.Equal("Intro_Text", ActiveScene);
        Assert.Equal(7, key);
        Assert.Equal("hello", message);
    }

    [Fact]
    public void OfflinePlayAnswersTheSameRequestsOnThisPhone()
    {
        // Without a team, the editor emulator answers every request on this phone, from the
        // headphone check to quitting back to the lobby with no client running.
        Run("click StatsButton");
        Assert.Same(NetworkedMonkeyEmulatorForEditor.Instance, GlobalSettings.NetworkedMonkey);
        Type(PlayedCode());
        Assert.False(Shown("HeadPhonesRequiredView"));
        Run("click EasyButton", "call 0 RequestPuzzleOver true 95");
        Assert.Equal("(1:35)", TextOf("TimeTaken"));
        Run("call 0 RequestPuzzleOver false");
        Assert.Equal("PuzzleFailed", ActiveScene);
        Run("call 0 RequestMonkeyType Blind");
        Assert.Equal(Scene.PassedSenseSelect, ActiveScene);
        Run("call 0 SetAsReadyForScene Intro_4_Simplified_Menu", "call 0 Broadcast 3", "click QuitButton", "click ConfirmButton");
        Assert.Equal("Intro_1_Lobby", ActiveScene);
        Assert.False(NetworkClient.active);
    }
}
