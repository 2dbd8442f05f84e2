/*
 * Two event hubs for solved cards: a static one whose event takes no arguments, and a singleton
 * whose event carries the player id passed to CardSolved. Raising either does nothing when it has
 * no subscribers.
 */
using System;
using UnityEngine;

public static class ClientEventManager
{
    public static event Action CardSolvedSomewhere;
    public static void CardSolved()
    {
        if (CardSolvedSomewhere != null)
        {
            CardSolvedSomewhere();
        }
    }
}

public sealed class ServerEventManager
{
    /// <summary>
    /// Created when the class is first used and shared through Instance; the private constructor
    /// stops other instances from being made.
    /// </summary>
    private static readonly ServerEventManager _instance = new ServerEventManager();

    private ServerEventManager() { }

    public static ServerEventManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public event Action<int> CardSolvedSomewhere;

    public void CardSolved(int playerId)
    {
        if (CardSolvedSomewhere != null)
        {
            CardSolvedSomewhere(playerId);
        }
    }
}
