/*
 * Re-exposes NetworkDiscovery's broadcast callback as a C# event, raised after the base handling
 * with the sender and payload. It does nothing when there are no subscribers.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SyvavikNetworkDiscovery : NetworkDiscovery
{

    public delegate void BroadcastEvent(string fromAddress, string data);

    public event BroadcastEvent ReceivedBroadcast;

    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        base.OnReceivedBroadcast(fromAddress, data);
        ReceivedBroadcast?.Invoke(fromAddress, data);
    }
}
