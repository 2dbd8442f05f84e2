/*
 * Runs the lobby menu and matchmaking by six-digit room code. A host picks Wifi or internet;
 * CreateNewGame builds a code whose first digit encodes the transport, then either broadcasts it
 * with the build number over LAN discovery or creates a UNET match named by code plus build
 * number. A joiner types the code on the PinCode keypad; its first digit routes to discovery
 * listening or a match listing, and both paths compare the host's build number before connecting.
 * TeamCodeViewController shows progress and reports dismissals and timeouts, which stop the host,
 * client or discovery, while failures appear in the message panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbySceneController : MonoBehaviour {

    /// <summary>
    /// Broadcasts when hosting a Wifi game and listens when joining one; isServer and isClient tell
    /// which role it is in.
    /// </summary>
    public OverriddenNetworkDiscovery NetworkDiscoveryObject;

    /// <summary>
    /// Six-digit code of the room being hosted or searched for, set by CreateNewGame or by keypad
    /// entry and read by every later callback.
    /// </summary>
    private string _roomName;
    private const int CodeLength = 6;
    /// <summary>
    /// Number of random digits after the one-digit transport prefix: 5.
    /// </summary>
    private const int FirstDigitCutOff = CodeLength - 1;

    private const string CheckInternetConnectionMessage =
        "Please check your internet connection and try again." +
        "\n\n<size=40>(You can also play SenSense if you are all connected to the same Wifi network.)</size>";

    private const string CheckWifiConnectionMessage =
        "Game not found. Are you all on the same wifi network?" +
        "\n\n<size=40>(You can also play SenSense via the internet.)</size>";

    private const string GotDisconnectedMessage =
        "Oh noes! You or one of your collaborators has disconnected." +
        "\n\nSenSense is a collaborative game and connects your three phones via the internet. " +
            "It does not send or receive a lot of data, but it does require a strong internet connection at all times.";

    private const string VersionMismatch =
        "Version mismatch detected." +
        "\n\n<size=40>SenSense is a collaborative game - all players' phones need the same version." +
        "\n</size><size=40>Please update SenSense to the most recent version to fix this issue.</size>";

    public TextWriterPanel TextWriterPanel;
    public Button PlayButton;
    public GameObject CreateOrEnterCodeView;
    public Button CreateOrEnterCodeBackButton;
    public Button CreateWifiGameButton;
    public Button CreateInternetGameButton;
    public TeamCodeViewController TeamCodeViewController;
    public PinCode PinCode;
    public GameObject MessagePanel;
    public Text MessagePanelText;
    public Text BuildNumber;

    enum ConnectionType { Wifi, Internet }

    void Start ()
    {
        BuildNumber.text = "Version # "+GlobalSettings.BuildNumber;
        // Keeps the screen from dimming while players wait for each other.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Players who already passed the title screen start directly on the create-or-enter view.
        CreateOrEnterCodeView.SetActive(GlobalSettings.PassedTitleScreen);

        PlayButton.onClick.AddListener(() =>
        {
            CreateOrEnterCodeView.SetActive(true);
            TextWriterPanel.SetupText(Dialogue.WelcomeMessages, 80, .8f);
            TextWriterPanel.HideSkipButtonWhileTextAppearing(true);
            TextWriterPanel.gameObject.SetActive(true);
            GlobalSettings.PassedTitleScreen = true;
        });

        CreateOrEnterCodeBackButton.onClick.AddListener(() =>
        {
            CreateOrEnterCodeView.SetActive(false);
        });

        CreateWifiGameButton.onClick.AddListener(() =>
        {
            CreateNewGame(ConnectionType.Wifi);
        });

        CreateInternetGameButton.onClick.AddListener(() =>
        {
            CreateNewGame(ConnectionType.Internet);
        });

        // Ending hosting stops the host and, if discovery is broadcasting, the broadcast as well.
        TeamCodeViewController.OnHostDismissedOrTimeout += () =>
        {
            NetworkManager.singleton.StopHost();
            if (NetworkDiscoveryObject.isServer)
            {
                NetworkDiscoveryObject.StopBroadcast();
            }
        };

        TeamCodeViewController.OnClientDismissed += () =>
        {
            if (NetworkManager.singleton.IsClientConnected())
            {
                NetworkManager.singleton.StopClient();
            }
            if (NetworkDiscoveryObject.isClient)
            {
                // Discovery is stopped through the short-delay coroutine here, whereas on timeout
                // it is stopped at once.
                StartCoroutine(StopNetworkDiscoveryBroadcastAfterDelay());
            }
            TeamCodeViewController.Hide();
        };

        // A timeout means no host with this code answered, so the Wifi hint is shown and any
        // client or listening is stopped.
        TeamCodeViewController.OnClientTimeout += () =>
        {
            ShowMessage(CheckWifiConnectionMessage);
            if (NetworkManager.singleton.IsClientConnected())
            {
                NetworkManager.singleton.StopClient();
            }
            if (NetworkDiscoveryObject.isClient)
            {
                NetworkDiscoveryObject.StopBroadcast();
            }
            TeamCodeViewController.Hide();
        };

        PinCode.SetCodeLength(CodeLength);
        PinCode.OnCodeChanged += OnTeamMemberCodeEntered;

        ((LobbyManager)NetworkManager.singleton).OnClientDisconnectInLobbyHandler += OnClientDisconnect;

        // Shows an error left over from a disconnect in an earlier scene, then clears it so it
        // shows once.
        if (!string.IsNullOrEmpty(GlobalSettings.NetworkError))
        {
            MessagePanel.SetActive(true);
            MessagePanelText.text = GlobalSettings.NetworkError;
            GlobalSettings.NetworkError = string.Empty;
        }

        // Discovery replies from any host on the network arrive here and are filtered by room
        // code.
        NetworkDiscoveryObject.OnReceived += OnWifiHostMessageReceived;
    }

    /// <summary>
    /// Unsubscribes from the manager, which outlives this scene, so it does not call back into a
    /// destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        ((LobbyManager)NetworkManager.singleton).OnClientDisconnectInLobbyHandler -= OnClientDisconnect;
    }

    void OnClientDisconnect()
    {
        TeamCodeViewController.Hide();
    }

    void CreateNewGame(ConnectionType connectionType)
    {
        // A fresh connection list per hosted game; LobbyManager adds and removes server
        // connections in it.
        StaticServerSettings.NetworkConnections = new List<NetworkConnection>();

        // Integer Random.Range excludes its upper bound, so Wifi prefixes are 1–4 and internet
        // prefixes 5–8; joiners decode prefix 1–4 as Wifi and 5–9 as internet.
        var connectionPrefix = (connectionType == ConnectionType.Wifi) ? UnityEngine.Random.Range(1, 5) : UnityEngine.Random.Range(5, 9);

        // Multiplies 10 together FirstDigitCutOff times: 10^5 = 100000, so the random part is
        // 0–99999.
        var codeUpperBound = Enumerable.Repeat(10, FirstDigitCutOff).Aggregate(1, (a, b) => a * b);
        // E.g. 42 pads to "00042", and with prefix 3 the room becomes "300042", always six
        // characters.
        var code = UnityEngine.Random.Range(0, codeUpperBound).ToString().PadLeft(FirstDigitCutOff, '0');
        _roomName = string.Format("{0}{1}", connectionPrefix, code);

        if (connectionType == ConnectionType.Wifi)
        {
            CreateWifiGame();
        }
        else if (connectionType == ConnectionType.Internet)
        {
            CreateInternetGame();
        }
    }

    void OnTeamMemberCodeEntered(string code)
    {
        _roomName = code;
        PinCode.ClearCode();

        int prefix;
        // A non-digit first character leaves prefix at 0, which matches neither range, so nothing
        // happens.
        int.TryParse(code.Substring(0, 1), out prefix);

        if (prefix >= 1 && prefix < 5)
        {
            ListenForWifiGame();
        }
        else if (prefix >= 5 && prefix < 10)
        {
            LookForInternetGame();
        }
    }

    void CreateWifiGame()
    {
        Debug.Log($"@ CreateWifiGame. Broadcasting room: {_roomName}{GlobalSettings.BuildNumber}");

        NetworkDiscoveryObject.Initialize();
        // The room code followed by the build number, e.g. "300042" + "1.1";
        // OnWifiHostMessageReceived splits it again at CodeLength.
        NetworkDiscoveryObject.broadcastData = string.Format("{0}{1}", _roomName, GlobalSettings.BuildNumber);
        NetworkDiscoveryObject.StartAsServer();
        
        // Moving the object into the active scene takes it out of the DontDestroyOnLoad scene if
        // it was there, so it unloads with the lobby.
        SceneManager.MoveGameObjectToScene(NetworkDiscoveryObject.gameObject, SceneManager.GetActiveScene());
       
        NetworkManager.singleton.StartHost();
        Debug.Log("Started host.");
        TeamCodeViewController.ShowWifiHost(_roomName);
    }

    void ListenForWifiGame()
    {
        Debug.Log($"@ ListenForWifiGame. Looking for room: {_roomName}");

        // Discovery starts only once, so typing a new code while still listening just changes the
        // room being looked for.
        if (!NetworkDiscoveryObject.isClient)
        {
            NetworkDiscoveryObject.Initialize();
            NetworkDiscoveryObject.StartAsClient();
        }
        TeamCodeViewController.ShowWifiClientSearch(_roomName);
    }

    /// <summary>
    /// Waits 0.1 s, then stops listening only if discovery is still in client mode.
    /// </summary>
    IEnumerator StopNetworkDiscoveryBroadcastAfterDelay()
    {
        yield return new WaitForSeconds(0.1f);
        if (NetworkDiscoveryObject.isClient)
        {
            NetworkDiscoveryObject.StopBroadcast();
        }
    }

    void OnWifiHostMessageReceived(string fromAddress, string data)
    {
        Debug.Log($"In OnWifiHostMessageReceived({fromAddress}, {data})");

        // The first six characters are the room code and the rest is the host's build number.
        var buildNumberFromHost = data.Substring(CodeLength);
        var roomFromHost = data.Substring(0, CodeLength);

        // Broadcasts for other rooms on the same network are ignored; the comparison ignores case.
        if (string.Equals(roomFromHost, _roomName, StringComparison.OrdinalIgnoreCase) == false)
        {
            return;
        }

        // Stops listening once this room's host answers.
        StartCoroutine(StopNetworkDiscoveryBroadcastAfterDelay());

        // A build-number mismatch cancels the search instead of connecting.
        if (string.Equals(buildNumberFromHost, GlobalSettings.BuildNumber, StringComparison.OrdinalIgnoreCase) == false)
        {
            ShowMessage(VersionMismatch);
            TeamCodeViewController.CancelWifisearch();
            return;
        }

        // Connects to the address the broadcast came from, on the manager's configured port.
        NetworkManager.singleton.networkAddress = fromAddress;
        NetworkManager.singleton.StartClient();
        TeamCodeViewController.ShowWifiClientFound(_roomName);
    }

    void CreateInternetGame()
    {
        Debug.Log($"@ CreateInternetGame. Creating room: {_roomName}{GlobalSettings.BuildNumber}");

        NetworkManager.singleton.StartMatchMaker();
        // The match name carries the build number so joiners can compare it; 15 is passed as the
        // match size.
        NetworkManager.singleton.matchMaker.CreateMatch(
            _roomName + GlobalSettings.BuildNumber,
            15,
            matchPublic: true, 
            publicClientAddress: string.Empty,
            privateClientAddress: string.Empty,
            eloScoreForMatch: string.Empty,
            advantage: 0,
            domain: 0,
            callback: OnMatchCreate
        );
    }

   void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        // The manager's own handler runs first; on success it starts hosting on the new match.
        NetworkManager.singleton.OnMatchCreate(success, extendedInfo, matchInfo);

        if (!success)
        {
            Debug.Log("Failed to create match: " + extendedInfo);
            ShowMessage(CheckInternetConnectionMessage);
        }
        else
        {
            Debug.Log("Successfully created match: " + matchInfo.networkId);
            TeamCodeViewController.ShowInternetHost(_roomName);
        }
    }


    void LookForInternetGame()
    {
        Debug.Log($"@ LookForInternetGame. Looking for room: {_roomName}");
        NetworkManager.singleton.StartMatchMaker();
        // Asks for the first page of up to 20 matches whose names contain the room code, with
        // private matches filtered out.
        NetworkManager.singleton.matchMaker.ListMatches(0, 20, _roomName, true, 0, 0, OnMatchList);
    }

    void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
    {
        NetworkManager.singleton.OnMatchList(success, extendedInfo, matchList);

        if (!success)
        {
            Debug.Log("List failed: " + extendedInfo);
            ShowMessage(CheckInternetConnectionMessage);
            return;
        }

        // No match with this code: logged and left without a message.
        if (matchList.Count == 0)
        {
            Debug.Log("Match with name not found: " + extendedInfo);
            return;
        }

        Debug.Log("Successfully listed matches. First match: " + matchList[0]);
        // Only the first listed match is used; its name after the six code characters is the
        // host's build number.
        var buildNumberFromHost = matchList[0].name.Substring(CodeLength);

        if (string.Equals(buildNumberFromHost, GlobalSettings.BuildNumber, StringComparison.OrdinalIgnoreCase) == false)
        {
            ShowMessage(VersionMismatch);
            return;
        }

        JoinMatch(matchList[0]);
    }

    void JoinMatch(MatchInfoSnapshot matchInfoSnapshot)
    {
        Debug.Log("@ JoinMatch");
        NetworkManager.singleton.matchMaker.JoinMatch(matchInfoSnapshot.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoined);
    }

    void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        // Forwarding lets the manager start the client on the joined match when joining succeeds.
        NetworkManager.singleton.OnMatchJoined(success, extendedInfo, matchInfo);

        if (!success)
        {
            Debug.Log("Failed to join match: " + extendedInfo);
            ShowMessage(CheckInternetConnectionMessage);
        }
        else
        {
            Debug.Log("Successfully joined match: " + matchInfo.networkId);
            TeamCodeViewController.ShowInternetFound(_roomName);
        }
    }

    void ShowMessage(string message)
    {
        MessagePanelText.text = message;
        MessagePanel.SetActive(true);
    }
}
