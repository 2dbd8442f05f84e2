/*
 * Relays player requests from each client to the server and sends the server's decisions back, for
 * a game with three players. Each public method runs only on an active client and passes its
 * arguments to a Command. On the server, that Command changes scenes, gives each of three
 * connections a MonkeyType via TargetRpc, or echoes data to every client through a ClientRpc.
 * Server-side state lives in static fields and GlobalSettings: ready counters, the chosen types,
 * and a flag that a coroutine raises for a set time to drop further scene-change requests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkedMonkey : NetworkBehaviour, INetworkedMonkey
{
    /// <summary>
    /// Static, so every instance on this process shares it. It counts calls to
    /// AssignPseudoRandomRoles and, with _orderIsDeafBlindMute, decides whether the first two
    /// connections get Deaf or Blind.
    /// </summary>
    private static int _count;
    private static bool _orderIsDeafBlindMute;

    // Called when this GO is first created.
    private void Start()
    {
        // Keeps this object alive across the scene loads that ServerChangeScene triggers.
        DontDestroyOnLoad(this);

        // Clears any freeze left set, so a new monkey starts out accepting scene-change requests.
        GlobalSettings.IgnoreSceneChangeRequests = false;
    }

    // Called when this module exists on a client.
    public override void OnStartLocalPlayer()
    {
        Debug.Log("Starting up a Network Monkey.");

        // Only the local player's instance is stored, so other code calls these methods on the
        // object this client's Commands must come from.
        GlobalSettings.NetworkedMonkey = this;
    }

    #region Quit
    [ClientCallback]
    public void Quit()
    {
        // Without an active client no Command can reach the server, so the call is dropped.
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log("In: Quit()");

        // A host is both server and client, so it stops both together through StopHost.
        if (isServer)
        {
            NetworkManager.singleton.StopHost();       
        }
        else
        {
            NetworkManager.singleton.StopClient();
        }
    }
    #endregion

    #region RequestChallenge
    [ClientCallback]
    public void RequestChallenge(string challengeId, Difficulty difficulty)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log($"In: RequestChallenge({challengeId}, {difficulty})");       

        CmdRequestChallenge(challengeId, difficulty);
    }

    // Initial request, only the server can change scenes, so we send a request through a Command:
    [Command]
    private void CmdRequestChallenge(string challengeId, Difficulty difficulty)
    {
        Debug.Log($"In: CmdRequestChallenge({challengeId}, {difficulty})");

        // Requests that arrive during a freeze are dropped without reply, so only the first of
        // several close requests takes effect.
        if (GlobalSettings.IgnoreSceneChangeRequests)
        {
            return;
        }

        StartCoroutine(FreezeSceneChangeRequests(2f));

        // This check runs before SetCurrentChallenge below. A repeated challenge rotates the
        // roles; a new one uses the pseudo-random assignment. If SetCurrentChallenge ran earlier,
        // this check would always be true.
        if (challengeId == ChallengeManager.CurrentChallengeId)
        {
            RotateRoles();
        }
        else
        {
            AssignPseudoRandomRoles();
        }

        ChallengeManager.SetCurrentChallenge(challengeId, difficulty, 0);

        Debug.Log("Requesting scene change.");
        string nextScene = ChallengeManager.GetNextPuzzleOrSolvedScreen();

        // PuzzleCounter is read after GetNextPuzzleOrSolvedScreen, so clients receive the value
        // that call left. The Rpc goes out before the scene change.
        RpcSyncCurrentChallengeInfo(challengeId, difficulty, ChallengeManager.PuzzleCounter);
        NetworkManager.singleton.ServerChangeScene(nextScene);
    }

    [ClientRpc]
    private void RpcSyncCurrentChallengeInfo(string challengeId, Difficulty difficulty, int puzzleCounter)
    {
        Debug.Log($"In: RpcSyncCurrentChallengeInfo({challengeId}, {difficulty}, {puzzleCounter})");

        ChallengeManager.SetCurrentChallenge(challengeId, difficulty, puzzleCounter);
    }
    #endregion

    #region FinishPuzzle
    [ClientCallback]
    public void RequestPuzzleOver(bool success, int seconds)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log($"In: RequestPuzzleOver({success})");

        CmdPuzzleOver(success, seconds);
    }

    [Command]
    private void CmdPuzzleOver(bool success, int seconds)
    {
        Debug.Log($"In: CmdPuzzleOver({success}, {seconds})");

        if (success)
        {
            string nextScene = ChallengeManager.GetNextPuzzleOrSolvedScreen();
            // Only the final solved screen broadcasts the time; otherwise seconds is unused.
            if (nextScene == "PuzzleSolved")
            {
                RpcBroadcastSuccessTime(seconds);
            }
            Debug.Log("Requesting scene change from server.");
            NetworkManager.singleton.ServerChangeScene(nextScene);
        }
        else
        {
            NetworkManager.singleton.ServerChangeScene("PuzzleFailed");
        }
    }

    [ClientRpc]
    private void RpcBroadcastSuccessTime(int timeTaken)
    {
        Debug.Log("In: RpcBroadcastSuccessTime()");

        EventManager.Instance.BroadcastSuccessTime(timeTaken);
    }
    #endregion

    #region ChangeScene
    [ClientCallback]
    public void RequestScene(string sceneName)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        CmdRequestScene(sceneName);
    }

    [Command]
    private void CmdRequestScene(string sceneName)
    {
        if (GlobalSettings.IgnoreSceneChangeRequests)
        {
            return;
        }

        NetworkManager.singleton.ServerChangeScene(sceneName);

        // Here the freeze starts after the scene change is requested, unlike in
        // CmdRequestChallenge. It still blocks requests for the next second.
        StartCoroutine(FreezeSceneChangeRequests(1f));
    }

    private System.Collections.IEnumerator FreezeSceneChangeRequests(float freezeTime)
    {
        // StartCoroutine runs this method up to the yield at once, so the flag is already set when
        // the calling Command returns.
        GlobalSettings.IgnoreSceneChangeRequests = true;
        yield return new WaitForSeconds(freezeTime);
        GlobalSettings.IgnoreSceneChangeRequests = false;
    }   
    #endregion

    #region CheckSyncReady
    [ClientCallback]
    public void SetAsReadyForScene(string nextScene)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log("ClientCallback SetAsReadyForScene");
        CmdSetAsReadyForScene(nextScene);
    }

    [Command]
    private void CmdSetAsReadyForScene(string nextScene)
    {
        Debug.Log("Command CmdSetAsReadyForScene");

        // Counts calls from all clients. The third call, for example one from each player, changes
        // the scene and resets the count to 0.
        GlobalSettings.ReadyCount++;

        if (GlobalSettings.ReadyCount >= 3)
        {
            GlobalSettings.ReadyCount = 0;
            NetworkManager.singleton.ServerChangeScene(nextScene);
        }
    }  
    #endregion

    #region RequestMonkeyType
    [ClientCallback]
    public void RequestMonkeyType(MonkeyType monkeyType)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log("ClientCallback RequestMonkeyType");

        CmdRequestMonkeyType(monkeyType);
    }

    [Command]
    private void CmdRequestMonkeyType(MonkeyType monkeyType)
    {
        Debug.Log("Command CmdRequestMonkeyType");

        GlobalSettings.ReadyCount++;
        // Example: requests for Deaf, Blind, Deaf bring ReadyCount to 3 with Mute unset. allReady
        // is then false, and everyone goes back to Intro_3_SenseSelect.
        GlobalSettings.AssignedMonkeyTypes[monkeyType] = true;

        if (GlobalSettings.ReadyCount >= 3)
        {
            GlobalSettings.ReadyCount = 0;

            bool allReady = GlobalSettings.AssignedMonkeyTypes[MonkeyType.Deaf]
                && GlobalSettings.AssignedMonkeyTypes[MonkeyType.Blind]
                && GlobalSettings.AssignedMonkeyTypes[MonkeyType.Mute];
            // The flags are cleared whatever the outcome, so each round of three requests starts
            // fresh.
            GlobalSettings.AssignedMonkeyTypes[MonkeyType.Deaf] = false;
            GlobalSettings.AssignedMonkeyTypes[MonkeyType.Blind] = false;
            GlobalSettings.AssignedMonkeyTypes[MonkeyType.Mute] = false;

            NetworkManager.singleton.ServerChangeScene(allReady ? Scene.PassedSenseSelect : "Intro_3_SenseSelect");
        }
    }
    #endregion

    // Send a basic message of a pre-set type.
    [ClientCallback]
    public void Broadcast(int messageKey)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log($"ClientCallback Broadcast: {messageKey}");

        CmdBroadcastInt(messageKey);
    }

    [Command]
    private void CmdBroadcastInt(int messageKey)
    {
        Debug.Log($"Command CmdBroadcastInt: {messageKey}");

        // Relaying through the server means every client, the sender included, receives the key.
        RpcBroadcastInt(messageKey);
    }

    [ClientRpc]
    private void RpcBroadcastInt(int messageKey)
    {
        Debug.Log($"ClientRpc RpcBroadcastInt: {messageKey}");

        EventManager.Instance.BroadcastMonkeyMessage(messageKey);
    }

    // Send a fancy string message.
    [ClientCallback]
    public void Broadcast(string messageString)
    {
        if (!NetworkClient.active)
        {
            return;
        }

        Debug.Log($"ClientCallback Broadcast: {messageString}");

        CmdBroadcastString(messageString);
    }

    [Command]
    private void CmdBroadcastString(string messageString)
    {
        Debug.Log($"Command CmdBroadcastString: {messageString}");

        // Same relay as CmdBroadcastInt, but the payload is a string.
        RpcBroadcastString(messageString);
    }

    [ClientRpc]
    private void RpcBroadcastString(string messageString)
    {
        Debug.Log($"ClientRpc RpcBroadcastString: {messageString}");

        EventManager.Instance.BroadcastMonkeyMessage(messageString);
    }

    private void AssignPseudoRandomRoles()
    {
        // Starting from _count 0 and the flag false: call 0 flips the flag to true, giving Deaf,
        // Blind, Mute. Calls 1 to 4 call Rotate instead. Call 5 flips the flag back, so
        // connections 0 and 1 get Blind and Deaf.
        if (_count % 5 == 0)
        {
            _orderIsDeafBlindMute = !_orderIsDeafBlindMute;
        }
        else
        {
            StaticServerSettings.NetworkConnections.Rotate();
        }

        // Needs at least three entries in NetworkConnections. In this method the third entry
        // always gets Mute.
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[0], _orderIsDeafBlindMute ? MonkeyType.Deaf : MonkeyType.Blind);
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[1], _orderIsDeafBlindMute ? MonkeyType.Blind : MonkeyType.Deaf);
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[2], MonkeyType.Mute);

        _count++;
    }

    private void RotateRoles()
    {
        // After Rotate, indices 0, 1 and 2 get Deaf, Blind and Mute in a fixed order.
        StaticServerSettings.NetworkConnections.Rotate();
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[0], MonkeyType.Deaf);
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[1], MonkeyType.Blind);
        TargetAssignMonkeyType(StaticServerSettings.NetworkConnections[2], MonkeyType.Mute);
    }

    [TargetRpc]
    private void TargetAssignMonkeyType(NetworkConnection networkConnection, MonkeyType monkeyType)
    {  
        // Runs only on the client that owns networkConnection, so it sets that client's own role.
        GlobalSettings.MonkeyType = monkeyType;
    }
}
