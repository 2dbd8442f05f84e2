/*
 * Checks challenge sequencing and the score records kept by UserData. Finishing a challenge
 * returns its scene and then the solved screen, broadcast success times feed the best time, and
 * the just-completed lists report newly reached difficulties once until WipeScores clears them.
 */
using System.Collections.Generic;
using Xunit;

public class UserDataTests : GameTest
{
    private static UserData UserData => UserDataController.Instance.UserData;

    [Fact]
    public void ChallengeIsItsSceneThenTheSolvedScreen()
    {
        ChallengeManager.SetCurrentChallenge("SimpleCodePuzzle", Difficulty.Hard, 0);
        Assert.Equal("SimpleCodePuzzle", ChallengeManager.GetNextPuzzleOrSolvedScreen());
        Assert.Equal("PuzzleSolved", ChallengeManager.GetNextPuzzleOrSolvedScreen());
        // Each call to GetNextPuzzleOrSolvedScreen advances the counter, so two calls give 2.
        Assert.Equal(2, ChallengeManager.PuzzleCounter);
        Assert.Equal(120, ChallengeManager.CurrentChallengeTimeLimit);
    }

    [Fact]
    public void SuccessTimesAreRecordedAndTheBestKept()
    {
        ChallengeManager.SetCurrentChallenge("SimpleCodePuzzle", Difficulty.Easy, 1);
        EventManager.Instance.BroadcastSuccessTime(200);
        EventManager.Instance.BroadcastSuccessTime(250);
        Assert.Equal(250, UserData.LastPuzzleTime);
        // 250 is the latest time but is slower than 200, so only the last time changes.
        Assert.Equal(200, UserData.GetBestTime("SimpleCodePuzzle"));
    }

    [Fact]
    public void JustCompletedListsHoldWhatIsNewSinceTheLastRead()
    {
        // Precondition: no earlier best under 300, so the 200 below counts as new.
        Assert.True(UserData.GetBestTime("SimpleCodePuzzle") > 300);
        UserData.RecordTime("SimpleCodePuzzle", 200);
        Assert.Equal(new[] { Difficulty.Easy }, UserData.GetAndWipeJustCompletedList()["SimpleCodePuzzle"]);
        Assert.Equal(new Dictionary<Difficulty, bool> { { Difficulty.Easy, true }, { Difficulty.Medium, false }, { Difficulty.Hard, false } },
            UserData.GetAndWipeJustCompletedAll());
        Assert.Empty(UserData.GetAndWipeJustCompletedList());
        Assert.DoesNotContain(true, UserData.GetAndWipeJustCompletedAll().Values);

        // The faster 100 adds Medium and Hard, while Easy, already reported, is not listed again.
        UserData.RecordTime("SimpleCodePuzzle", 100);
        Assert.Equal(new[] { Difficulty.Medium, Difficulty.Hard }, UserData.GetAndWipeJustCompletedList()["SimpleCodePuzzle"]);
        UserDataController.Instance.WipeScores();
        Assert.Equal(int.MaxValue, UserData.GetBestTime("SimpleCodePuzzle"));

        UserData.RecordTime("SimpleCodePuzzle", 200);
        UserDataController.Instance.WipeScores();
        // WipeScores also clears pending just-completed entries.
        Assert.Empty(UserData.GetAndWipeJustCompletedList());
        Assert.DoesNotContain(true, UserData.GetAndWipeJustCompletedAll().Values);
    }
}
