/*
 * Holds session state shared across scenes: the player's role and chosen sense, the networked
 * player object, which screens were already passed, a pending network error and the audio source
 * kept between scenes. Reset clears the role, sense assignments, networked player and audio
 * reference, but leaves the passed-screen flags and NetworkError untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GlobalSettings
{
    /// <summary>
    /// Added to room names and compared against the host's value when joining, so phones with
    /// different values refuse to connect.
    /// </summary>
    public const string BuildNumber = "1.1";

    public static bool IsTeamLead { get; set; }
    public static int ReadyCount { get; set; }

    public static MonkeyType MonkeyType { get; set; }

    public static INetworkedMonkey NetworkedMonkey { get; set; }

    public static readonly Dictionary<MonkeyType, bool> AssignedMonkeyTypes = new Dictionary<MonkeyType, bool>() {
        { MonkeyType.Deaf, false },
        { MonkeyType.Blind, false },
        { MonkeyType.Mute, false },
    };

    public static int NumberOfFreeLevels = 20;

    public static bool PassedTitleScreen { get; set; }
    public static bool PassedHeadphoneCheck { get; set; }

    public static bool IgnoreSceneChangeRequests = false;

    public static AudioSource AudioSource;

    public static string NetworkError;

    public static void Reset()
    {
        IsTeamLead = false;
        ReadyCount = 0;
        AssignedMonkeyTypes[MonkeyType.Deaf] = false;
        AssignedMonkeyTypes[MonkeyType.Blind] = false;
        AssignedMonkeyTypes[MonkeyType.Mute] = false;
        MonkeyType = MonkeyType.Unset;
        NetworkedMonkey = null;
        // Only drops the reference; TeamMemberController destroys the old source's object before
        // calling Reset.
        AudioSource = null;
    }
}
