/*
 * Extends UNET's NetworkLobbyManager to track connections and react to disconnects. On the server,
 * each lobby connection is added to StaticServerSettings.NetworkConnections; a disconnect in the
 * lobby scene removes it, while a disconnect elsewhere stops the host and stores a message in
 * GlobalSettings.NetworkError for the lobby to show. On a client, a disconnect in the lobby raises
 * OnClientDisconnectInLobbyHandler, and elsewhere only sets that same error. Static helpers stop
 * hosting or client play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

class LobbyManager : NetworkLobbyManager {
	
	void Start()
	{
		// Sets both of UNET's packet-loss thresholds to 70 on the singleton's connection config,
		// which is read when connections are set up.
		NetworkManager.singleton.connectionConfig.NetworkDropThreshold = 70;
		NetworkManager.singleton.connectionConfig.OverflowDropThreshold = 70;
	}

	public override void OnLobbyServerDisconnect(NetworkConnection conn)
	{
		Debug.Log($"OnLobbyServerDisconnect: {conn}. Number of connections: {NetworkServer.connections.Count}");

		// Outside the lobby scene one lost player ends the session for everyone by stopping the
		// host.
		if (SceneManager.GetActiveScene().name != lobbyScene)
		{
			NetworkManager.singleton.StopHost();
			GlobalSettings.NetworkError = "One of you collaborators has quit or lost their connection." +
				"\n\nIf this was not intentional, please check signal strength." +
				"\n\n<size=40>(SenSense does not send or receive a lot of data, but does require a steady connection at all times.)</size>";
		}
		else
		{
			StaticServerSettings.NetworkConnections.Remove(conn);
		}
	}

    public override void OnLobbyServerConnect(NetworkConnection conn)
	{
		StaticServerSettings.NetworkConnections.Add(conn);
		Debug.Log($"OnLobbyServerConnect: {conn}. Number of connections: {NetworkServer.connections.Count}");

	}


	/// <summary>
	/// LobbySceneController subscribes here to hide its team-code view.
	/// </summary>
	public event Action OnClientDisconnectInLobbyHandler;

	public override void OnLobbyClientDisconnect(NetworkConnection conn)
	{
		if (SceneManager.GetActiveScene().name == lobbyScene)
		{
			OnClientDisconnectInLobbyHandler?.Invoke();
		}
		else
		{
			GlobalSettings.NetworkError = "One of you collaborators has quit or lost their connection."
				+ "\n\nIf this was not intentional, please check signal strength."
				+ "\n\n<size=40>(SenSense does not send or receive a lot of data, but does require a steady connection at all times.)</size>";
		}
	}

	public override void OnClientSceneChanged(NetworkConnection conn)
    {
		base.OnClientSceneChanged(conn);
    }

	public static void StopBeingTeamLeader()
	{
		Debug.Log("Stopping being team lead.");
		NetworkManager.singleton.StopHost();
	}

	public static void StopBeingTeamMember()
	{
		Debug.Log("Stopping being team member.");
		NetworkManager.singleton.StopClient();
	}

	/// <summary>
	/// Creates a throwaway object in the DontDestroyOnLoad scene to get hold of that scene, then
	/// moves all of its root objects, throwaway included, into the active scene.
	/// </summary>
	static void MoveObjectsOutOfDontDestroyScene()
    {
		GameObject go = new GameObject();
		DontDestroyOnLoad(go);
		var dontDestroyOnLoadScene = go.scene;
		foreach (var rootGameObject in dontDestroyOnLoadScene.GetRootGameObjects())
        {
			SceneManager.MoveGameObjectToScene(rootGameObject, SceneManager.GetActiveScene());
        }
	}
}
