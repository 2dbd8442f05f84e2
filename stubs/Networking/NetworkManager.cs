// Stand-in for the engine's networking (UNET), in one process: this phone is the host or a client,
// and the other phones are played through OtherPhones. Commands and RPCs run where they are called,
// as on a host; a [TargetRpc] therefore runs on this phone whatever connection it names.
// Not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TargetRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientCallbackAttribute : Attribute
    {
    }

    public class NetworkConnection
    {
        public readonly int connectionId;

        public NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }

        public override string ToString()
        {
            return "connection " + connectionId;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike UNET's NetworkWriter, which has Write methods for serializing
    /// data.
    /// </summary>
    public class NetworkWriter
    {
    }

    public class NetworkReader
    {
    }

    public class ConnectionConfig
    {
        public byte NetworkDropThreshold = 5;
        public byte OverflowDropThreshold = 5;
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }

        public static List<NetworkConnection> connections { get; internal set; } = new List<NetworkConnection>();
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Here this is true on every behaviour whenever NetworkServer is active, spawned or not.
        /// In UNET it holds only for objects that the server has spawned.
        /// </summary>
        public bool isServer
        {
            get { return NetworkServer.active; }
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin;

        /// <summary>
        /// Sets the flag and runs the ready check at once, in this process. In UNET the client
        /// sends a message, and the server sets the flag and does the check.
        /// </summary>
        public void SendReadyToBeginMessage()
        {
            readyToBegin = true;
            ((NetworkLobbyManager)NetworkManager.singleton).CheckReadyToBegin();
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string offlineScene;
        public string networkAddress = "localhost";
        public ConnectionConfig connectionConfig = new ConnectionConfig();
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches;

        /// <summary>
        /// This phone's connection: on the host its own, on a client the one to the host.
        /// </summary>
        internal NetworkConnection localConnection;
        private string _changingToScene;

        private void Awake()
        {
            if (singleton != null)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != _changingToScene)
                {
                    return;
                }
                _changingToScene = null;
                if (NetworkServer.active)
                {
                    OnServerSceneChanged(scene.name);
                }
                OnClientSceneChanged(localConnection);
            };
        }

        /// <summary>
        /// For the host's own connection only OnServerConnect runs here, through StartClient, and
        /// nothing is returned. UNET's host also gets OnClientConnect for its local client, and its
        /// StartHost returns a NetworkClient.
        /// </summary>
        public void StartHost()
        {
            NetworkServer.active = true;
            StartClient();
        }

        /// <summary>
        /// Connects at once, always with connection id 0, using neither networkAddress nor any
        /// transport, and returns nothing. UNET's StartClient opens a connection to networkAddress
        /// and returns a NetworkClient.
        /// </summary>
        public void StartClient()
        {
            NetworkClient.active = true;
            localConnection = new NetworkConnection(0);
            if (NetworkServer.active)
            {
                NetworkServer.connections.Add(localConnection);
                OnServerConnect(localConnection);
            }
            else
            {
                OnClientConnect(localConnection);
            }
        }

        /// <summary>
        /// Also takes this host's match off the matchmaker.
        /// </summary>
        public void StopHost()
        {
            if (matchInfo != null && NetworkServer.active)
            {
                NetworkMatch.Remove(matchInfo.networkId);
            }
            NetworkServer.active = false;
            NetworkServer.connections.Clear();
            StopClient();
        }

        /// <summary>
        /// The player objects go and the offline scene loads.
        /// </summary>
        public void StopClient()
        {
            NetworkClient.active = false;
            matchInfo = null;
            OnStopClient();
            if (!string.IsNullOrEmpty(offlineScene))
            {
                SceneManager.LoadScene(offlineScene);
            }
        }

        public bool IsClientConnected()
        {
            return NetworkClient.active;
        }

        /// <summary>
        /// Only this process's scene loads. UNET's also sets all clients not ready and tells each
        /// client to load the scene.
        /// </summary>
        public void ServerChangeScene(string newSceneName)
        {
            _changingToScene = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        public void StartMatchMaker()
        {
            matchMaker = new NetworkMatch();
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
            {
                this.matchInfo = matchInfo;
                StartHost();
            }
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
        {
            if (success)
            {
                matches = matchList;
            }
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
            {
                this.matchInfo = matchInfo;
                StartClient();
            }
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnServerSceneChanged(string sceneName)
        {
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
        }

        public virtual void OnStopClient()
        {
        }
    }

    /// <summary>
    /// A lobby player object for each connection, readied by its owner; once all are ready and
    /// there are minPlayers, the play scene loads and each connection gets a game player object.
    /// </summary>
    public class NetworkLobbyManager : NetworkManager
    {
        public string lobbyScene;
        public string playScene;
        public int minPlayers = 1;
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;

        internal readonly List<Player> players = new List<Player>();

        internal sealed class Player
        {
            public NetworkConnection connection;
            public NetworkLobbyPlayer lobbyPlayer;
            public GameObject gamePlayer;
        }

        public virtual void OnLobbyServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnLobbyServerDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnLobbyClientDisconnect(NetworkConnection conn)
        {
        }

        /// <summary>
        /// Creates the lobby player as soon as a phone connects, with no player limit and no
        /// lobby-scene check. UNET's lobby turns connections away when it is full or outside the
        /// lobby scene, and creates the lobby player only when the client asks to add one.
        /// </summary>
        public override void OnServerConnect(NetworkConnection conn)
        {
            OnLobbyServerConnect(conn);
            AddPlayer(conn);
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            AddPlayer(conn);
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            var player = players.First(p => p.connection == conn);
            players.Remove(player);
            DestroyObjects(player);
            OnLobbyServerDisconnect(conn);
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            OnLobbyClientDisconnect(conn);
            base.OnClientDisconnect(conn);
        }

        public override void OnStopClient()
        {
            players.ForEach(DestroyObjects);
            players.Clear();
        }

        public override void OnServerSceneChanged(string sceneName)
        {
            if (sceneName != playScene)
            {
                return;
            }
            foreach (var player in players.Where(p => p.gamePlayer == null))
            {
                player.gamePlayer = Instantiate(gamePlayerPrefab);
                if (player.connection == localConnection)
                {
                    StartLocalPlayer(player.gamePlayer);
                }
            }
        }

        internal void CheckReadyToBegin()
        {
            if (NetworkServer.active && SceneManager.GetActiveScene().name == lobbyScene
                && players.Count >= minPlayers && players.All(p => p.lobbyPlayer.readyToBegin))
            {
                ServerChangeScene(playScene);
            }
        }

        private void AddPlayer(NetworkConnection conn)
        {
            var lobbyPlayer = Instantiate(lobbyPlayerPrefab);
            DontDestroyOnLoad(lobbyPlayer);
            players.Add(new Player { connection = conn, lobbyPlayer = lobbyPlayer });
            if (conn == localConnection)
            {
                StartLocalPlayer(lobbyPlayer.gameObject);
            }
        }

        private static void DestroyObjects(Player player)
        {
            Destroy(player.lobbyPlayer.gameObject);
            if (player.gamePlayer != null)
            {
                Destroy(player.gamePlayer);
            }
        }

        private static void StartLocalPlayer(GameObject player)
        {
            foreach (var behaviour in player.GetComponents<NetworkBehaviour>())
            {
                behaviour.OnStartLocalPlayer();
            }
        }
    }
}
