using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Host-side state: the team's connections, in the order that roles are handed out.
/// </summary>
public static class StaticServerSettings
{
    public static List<NetworkConnection> NetworkConnections = new List<NetworkConnection>();

    /// <summary>
    /// Moves the first connection to the end.
    /// </summary>
    public static void Rotate(this List<NetworkConnection> connections)
    {
        var first = connections[0];
        connections.RemoveAt(0);
        connections.Add(first);
    }
}
