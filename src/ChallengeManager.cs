/*
 * Holds the fixed challenge table and the current play state. SetCurrentChallenge records the
 * challenge, difficulty and counter in play, and the time limit and next-scene choice are both
 * derived from them.
 */
using System.Collections.Generic;

/// <summary>
/// The challenges, keyed by their puzzle scene's name, and the one being played. Each challenge is
/// one puzzle scene, followed by the solved screen.
/// </summary>
public static class ChallengeManager
{
    /// <summary>
    /// Every key here must also be a key of Challenges, because UserData looks up each one there.
    /// </summary>
    public static readonly List<string> ChallengeKeys = new List<string> { "SimpleCodePuzzle" };

    public static readonly Dictionary<string, Challenge> Challenges = new Dictionary<string, Challenge>
    {
        {
            "SimpleCodePuzzle", new Challenge
            {
                Id = "SimpleCodePuzzle",
                FriendlyName = "Simple Code",
                TimeLimits = new Dictionary<Difficulty, int>
                {
                    { Difficulty.Easy, 300 },
                    { Difficulty.Medium, 180 },
                    { Difficulty.Hard, 120 }
                }
            }
        }
    };

    public static string CurrentChallengeId { get; private set; }
    public static Difficulty CurrentDifficulty { get; private set; }
    public static int PuzzleCounter { get; private set; }

    public static int CurrentChallengeTimeLimit
    {
        // Before any SetCurrentChallenge call the id is null, and this lookup throws.
        get { return Challenges[CurrentChallengeId].TimeLimits[CurrentDifficulty]; }
    }

    public static void SetCurrentChallenge(string challengeId, Difficulty difficulty, int puzzleCounter)
    {
        CurrentChallengeId = challengeId;
        CurrentDifficulty = difficulty;
        PuzzleCounter = puzzleCounter;
    }

    public static string GetNextPuzzleOrSolvedScreen()
    {
        // When the counter is 0, it returns the puzzle scene and moves the counter to 1; every
        // later call returns PuzzleSolved. For example, after SetCurrentChallenge(id, Easy, 0),
        // two calls give id and then PuzzleSolved.
        return PuzzleCounter++ == 0 ? CurrentChallengeId : "PuzzleSolved";
    }
}
