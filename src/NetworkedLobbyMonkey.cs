/*
 * Lobby player component that declares itself ready as soon as it starts as the local player, and
 * syncs no state: serialization writes nothing and reports no change.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkedLobbyMonkey : NetworkBehaviour {

	public override void OnStartLocalPlayer()
    {
		Debug.Log("Starting up a Network Lobby Monkey.");
		GetComponent<NetworkLobbyPlayer>().SendReadyToBeginMessage();
	}

	void UNetVersion() { } // https://forum.unity.com/threads/unet-preprocessor-glitch.400788/#post-2683579

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
