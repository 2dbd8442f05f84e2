/*
 * Passes each received discovery broadcast, with the sender's address and the data, on to
 * OnReceived subscribers.
 */
using System;
using UnityEngine.Networking;

public class OverriddenNetworkDiscovery : NetworkDiscovery
{
    public event Action<string, string> OnReceived;

    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        OnReceived?.Invoke(fromAddress, data);
    }
}
