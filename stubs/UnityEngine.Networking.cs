// Stand-in for Unity's UNet (UnityEngine.Networking): real UDP discovery and TCP connection on loopback, polled by the frame loop.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking;

public class NetworkConnection
{
    public string address;
}

public class NetworkClient { }

public class NetworkManagerHUD : MonoBehaviour
{
    public bool showGUI = true;
}

public class NetworkManager : MonoBehaviour
{
    public static string networkSceneName = "";
    public int networkPort = 7777;
    public EndPoint secureTunnelEndpoint;
    public int logLevel;
    TcpListener listener;
    Socket client;
    Task connecting;
    readonly List<Socket> accepted = new List<Socket>();

    public void StartServer()
    {
        // Listens on loopback only; UNet listens on every interface.
        listener = new TcpListener(IPAddress.Loopback, networkPort);
        listener.Start();
        OnStartServer();
    }

    public void StartClient()
    {
        OnStartClient(new NetworkClient());
        var target = (IPEndPoint)secureTunnelEndpoint;
        // Non-loopback targets are refused with a logged error; UNet would connect to them.
        if (!IPAddress.IsLoopback(target.Address))
        {
            Debug.LogError("Connects on this machine only: " + target);
            return;
        }
        client = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        connecting = client.ConnectAsync(target);
    }

    internal override void Poll()
    {
        while (listener?.Pending() == true)
        {
            var connection = listener.AcceptSocket();
            accepted.Add(connection);
            // Any raw TCP connection counts as a client here, with no UNet handshake.
            OnServerConnect(new NetworkConnection { address = connection.RemoteEndPoint.ToString() });
        }
        // A failed connect raises no callback here; UNet reports one.
        if (connecting?.IsCompletedSuccessfully == true)
        {
            connecting = null;
            OnClientConnect(new NetworkConnection { address = client.RemoteEndPoint.ToString() });
        }
    }

    internal override void OnDestroyed()
    {
        listener?.Stop();
        client?.Close();
        accepted.ForEach(connection => connection.Close());
    }

    public virtual void OnStartServer() { }

    public virtual void OnStartClient(NetworkClient client) { }

    public virtual void OnServerConnect(NetworkConnection conn) { }

    public virtual void OnClientConnect(NetworkConnection conn) { }

    public virtual void OnServerSceneChanged(string sceneName) { }
}

public class NetworkDiscovery : MonoBehaviour
{
    public bool showGUI = true;
    public int broadcastPort = 47777;
    public int broadcastInterval = 1000;
    public string broadcastData = "HELLO";
    Socket socket;
    bool isServer;
    byte[] payload;
    readonly byte[] buffer = new byte[1024];
    float nextSend;

    public void Initialize() => payload = Encoding.UTF8.GetBytes(broadcastData);

    public void StartAsServer()
    {
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        isServer = true;
        nextSend = Time.time;
    }

    public void StartAsClient()
    {
        socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp) { DualMode = true };
        socket.Bind(new IPEndPoint(IPAddress.IPv6Any, broadcastPort));
        isServer = false;
    }

    public void StopBroadcast()
    {
        socket?.Close();
        socket = null;
    }

    internal override void Poll()
    {
        if (isServer && socket != null && Time.time >= nextSend)
        {
            // Sends one unicast packet to loopback each interval; UNet broadcasts on the local
            // network.
            socket.SendTo(payload, new IPEndPoint(IPAddress.Loopback, broadcastPort));
            nextSend = Time.time + broadcastInterval / 1000f;
        }
        while (!isServer && socket?.Available > 0)
        {
            EndPoint from = new IPEndPoint(IPAddress.IPv6Any, 0);
            var length = socket.ReceiveFrom(buffer, ref from);
            OnReceivedBroadcast(((IPEndPoint)from).Address.ToString(), Encoding.UTF8.GetString(buffer, 0, length));
        }
    }

    internal override void OnDestroyed() => StopBroadcast();

    public virtual void OnReceivedBroadcast(string fromAddress, string data) { }
}
