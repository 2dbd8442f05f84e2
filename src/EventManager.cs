/*
 * A single instance that passes game events on to every subscriber. Each Broadcast method raises
 * its event only when it has subscribers. The constructor subscribes first, so each success time
 * is stored for ChallengeManager.CurrentChallengeId before any later subscriber runs.
 */
using System;

/// <summary>
/// Messages that reach every phone. A success time is recorded in the user data for the current
/// challenge.
/// </summary>
public sealed class EventManager
{
    /// <summary>
    /// Created the first time the class is used, so the recording handler is in place before any
    /// broadcast.
    /// </summary>
    private static readonly EventManager _instance = new EventManager();

    private EventManager()
    {
        SuccessTime += seconds => UserDataController.Instance.UserData.RecordTime(ChallengeManager.CurrentChallengeId, seconds);
    }

    public static EventManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public event Action<int> SuccessTime;
    public event Action<int> MonkeyMessage;
    public event Action<string> MonkeyStringMessage;

    public void BroadcastSuccessTime(int seconds)
    {
        if (SuccessTime != null)
        {
            SuccessTime(seconds);
        }
    }

    public void BroadcastMonkeyMessage(int messageKey)
    {
        if (MonkeyMessage != null)
        {
            MonkeyMessage(messageKey);
        }
    }

    /// <summary>
    /// Shares its name with the int overload but raises MonkeyStringMessage.
    /// </summary>
    public void BroadcastMonkeyMessage(string messageString)
    {
        if (MonkeyStringMessage != null)
        {
            MonkeyStringMessage(messageString);
        }
    }
}
