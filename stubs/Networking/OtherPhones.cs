// Stand-in for the engine's networking (UNET): the other phones of the team, which this process
// plays. This API is the stand-in's own, not the engine's.
using System.Linq;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public static class OtherPhones
    {
        private static int _lastPhone;

        private static NetworkLobbyManager Manager
        {
            get { return (NetworkLobbyManager)NetworkManager.singleton; }
        }

        /// <summary>
        /// A phone joins the team that this phone hosts and readies its lobby player, as its own
        /// lobby player script would. Returns the phone's number, its connection id.
        /// </summary>
        public static int Join()
        {
            var connection = new NetworkConnection(++_lastPhone);
            NetworkServer.connections.Add(connection);
            Manager.OnServerConnect(connection);
            Manager.players.Last().lobbyPlayer.SendReadyToBeginMessage();
            return connection.connectionId;
        }

        /// <summary>
        /// The game player object of a joined phone, or null before the play scene.
        /// </summary>
        public static GameObject GamePlayer(int phone)
        {
            return Manager.players.First(p => p.connection.connectionId == phone).gamePlayer;
        }

        public static void Leave(int phone)
        {
            var connection = NetworkServer.connections.First(c => c.connectionId == phone);
            NetworkServer.connections.Remove(connection);
            Manager.OnServerDisconnect(connection);
        }

        /// <summary>
        /// The host that this phone joined drops it.
        /// </summary>
        public static void DropThisPhone()
        {
            Manager.OnClientDisconnect(Manager.localConnection);
        }

        /// <summary>
        /// A phone on the same Wi-Fi broadcasts data until the run ends.
        /// </summary>
        public static void Broadcast(string data)
        {
            NetworkDiscovery.otherPhonesBroadcasts.Add(data);
        }

        public static void CreateMatch(string matchName, uint matchSize = 15)
        {
            NetworkMatch.Record(matchName, matchSize);
        }
    }
}
