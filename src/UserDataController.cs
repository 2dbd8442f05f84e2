/*
 * Keeps the player's progress. UserDataController lazily creates one instance that holds a
 * UserData. UserData stores best times in PlayerPrefs and tracks which difficulties a new best
 * time has just passed. RecordTime, reached through EventManager's success event, updates both;
 * the two GetAndWipe methods return the pending results once and then reset them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UserDataController
{
    private static UserDataController _instance;

    public static UserDataController Instance
    {
        get { return _instance ?? (_instance = new UserDataController()); }
    }

    public UserData UserData { get; } = new UserData();

    public void WipeScores()
    {
        UserData.Wipe();
    }
}

/// <summary>
/// Best times are kept in PlayerPrefs; a challenge never solved has a best time above every limit.
/// The just-completed lists hold what recorded times have completed since they were last read.
/// </summary>
public class UserData
{
    /// <summary>
    /// Prefixed to the challenge key; for example, the stored key for SimpleCodePuzzle is
    /// BestTime_SimpleCodePuzzle.
    /// </summary>
    private const string BestTimeKey = "BestTime_";

    private readonly Dictionary<string, List<Difficulty>> _justCompleted = new Dictionary<string, List<Difficulty>>();
    /// <summary>
    /// One flag per difficulty, set when every challenge's best time meets that difficulty's limit.
    /// </summary>
    private readonly Dictionary<Difficulty, bool> _justCompletedAll = NoDifficulties();

    /// <summary>
    /// Nothing in the game sells the full game; only a test sets this.
    /// </summary>
    public bool FullGamePurchased { get; set; }

    public int LastPuzzleTime { get; private set; }

    public int GetBestTime(string challengeKey)
    {
        return PlayerPrefs.GetInt(BestTimeKey + challengeKey, int.MaxValue);
    }

    /// <summary>
    /// LastPuzzleTime is always set, but the saved state changes only for a strictly better time. A
    /// difficulty counts as just completed when the new time is within its limit and the old best
    /// was not. For example, an old best of 200 and a new time of 150 pass Medium (180), but not
    /// Easy (already met) or Hard (120).
    /// </summary>
    public void RecordTime(string challengeKey, int seconds)
    {
        LastPuzzleTime = seconds;
        var bestTime = GetBestTime(challengeKey);
        if (seconds >= bestTime)
        {
            return;
        }
        PlayerPrefs.SetInt(BestTimeKey + challengeKey, seconds);

        // Throws if the key is not in ChallengeManager.Challenges.
        var limits = ChallengeManager.Challenges[challengeKey].TimeLimits;
        foreach (var difficulty in limits.Keys.Where(d => seconds <= limits[d] && bestTime > limits[d]))
        {
            if (!_justCompleted.ContainsKey(challengeKey))
            {
                _justCompleted[challengeKey] = new List<Difficulty>();
            }
            _justCompleted[challengeKey].Add(difficulty);
            // The |= keeps a flag true until it is read. The check reads the best time saved just
            // above, so this challenge's new time counts toward it.
            _justCompletedAll[difficulty] |= ChallengeManager.ChallengeKeys
                .All(key => GetBestTime(key) <= ChallengeManager.Challenges[key].TimeLimits[difficulty]);
        }
    }

    /// <summary>
    /// Returns a copy and clears the pending set, so each completion is reported only once.
    /// </summary>
    public Dictionary<string, List<Difficulty>> GetAndWipeJustCompletedList()
    {
        var justCompleted = new Dictionary<string, List<Difficulty>>(_justCompleted);
        _justCompleted.Clear();
        return justCompleted;
    }

    /// <summary>
    /// Loops over the copy's keys, which lets the original's values be reset during the loop.
    /// </summary>
    public Dictionary<Difficulty, bool> GetAndWipeJustCompletedAll()
    {
        var justCompletedAll = new Dictionary<Difficulty, bool>(_justCompletedAll);
        foreach (var difficulty in justCompletedAll.Keys)
        {
            _justCompletedAll[difficulty] = false;
        }
        return justCompletedAll;
    }

    /// <summary>
    /// Deletes the saved best time of every listed challenge and clears both pending sets;
    /// LastPuzzleTime is left unchanged.
    /// </summary>
    public void Wipe()
    {
        foreach (var key in ChallengeManager.ChallengeKeys)
        {
            PlayerPrefs.DeleteKey(BestTimeKey + key);
        }
        _justCompleted.Clear();
        GetAndWipeJustCompletedAll();
    }

    private static Dictionary<Difficulty, bool> NoDifficulties()
    {
        return new Dictionary<Difficulty, bool>
        {
            { Difficulty.Easy, false },
            { Difficulty.Medium, false },
            { Difficulty.Hard, false }
        };
    }
}
