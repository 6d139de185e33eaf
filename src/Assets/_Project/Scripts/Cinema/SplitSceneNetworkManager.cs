/*
 * A UNet NetworkManager that decides at startup whether to host or to search for a host. It uses
 * the mode from an ApplicationStartNetwork in the scene when one exists. Hosting starts a server
 * and broadcasts through the SyvavikNetworkDiscovery on this object. Searching listens for
 * broadcasts, records the sender's endpoint and raises ServerFound. Joining targets that endpoint,
 * or a typed address, and stops discovery. The start hooks then load the configured online scenes,
 * the client's after a one-second delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Net;
using Assets.Plugins.Syvavik.Utils;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class SplitSceneNetworkManager : NetworkManager
{
    public bool isHost;

    public string HostOfflineScene;
    public string HostOnlineScene;
    public string ClientOfflineScene;
    public string ClientOnlineScene;

    public NetworkStartMode Mode;

    ClientConnectData _mostRecent;

    [ShowIf("Mode", NetworkStartMode.Client)]
    public UnityEvent ServerFound;

    // Start is called before the first frame update
    void Start()
    {
        var start = FindObjectOfType<ApplicationStartNetwork>();
        if(start != null)
        {
            // Without an ApplicationStartNetwork, the Mode set in the Inspector stays in effect.
            Mode = start.mode;
        }
        else
        {

        }

        switch(Mode)
        {
            case NetworkStartMode.Debug:
                StartSearch();
                break;

            case NetworkStartMode.Cinema:
                // Cinema mode hides every active Button and the built-in HUD and discovery GUIs,
                // then hosts at once.
                foreach (var btn in FindObjectsOfType<Button>())
                {
                    btn.gameObject.SetActive(false);
                }
                var manager = GetComponent<NetworkManagerHUD>();
                manager.showGUI = false;
                // GetComponent<NetworkDiscovery> also matches a SyvavikNetworkDiscovery, since it
                // derives from NetworkDiscovery.
                var discovery = GetComponent<NetworkDiscovery>();
                discovery.showGUI = false;
                StartAndBroadcast();
            break;

            case NetworkStartMode.Client:
                StartSearch();
                break;
        }
    }

    public void ConnectManual(Text text)
    {
        // IPAddress.Parse throws FormatException on text that is not an address. The port is this
        // manager's networkPort.
        IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(text.text), networkPort);

        // Assigned before StartClient so the client targets this endpoint.
        secureTunnelEndpoint = ipEndPoint;
        StartClient();

        var discovery = GetComponent<SyvavikNetworkDiscovery>();
        discovery.StopBroadcast();
    }

    public bool CanClient()
    {
        // True once any broadcast has been received. NetworkJoinButton polls this every frame.
        return _mostRecent != null;
    }
    // Update is called once per frame
    void Update()
    {
    
    }
    
    void StartAndBroadcastWithEndpoint()
    {
        networkPort = 4444;
    }
    
    public void StartAndBroadcast()
    {
        StartServer();
        var discovery = GetComponent<SyvavikNetworkDiscovery>();
        // Stops any running discovery before re-initialising it as a broadcaster.
        discovery.StopBroadcast();
        discovery.Initialize();
        discovery.StartAsServer();
        
    }

    public void StartSearch()
    {
        var discovery = GetComponent<SyvavikNetworkDiscovery>();
        discovery.Initialize();
        discovery.StartAsClient();

        // Each call adds another handler. Every received broadcast overwrites _mostRecent with the
        // latest sender.
        discovery.ReceivedBroadcast += (from, data) =>
        {
            if(logLevel >= 0)
                Debug.LogError("Recieved a broadcast");
            var splitString = from.Split(':');
            foreach(var val in splitString)
            {
                Debug.Log("split " + val);
            }
            // Takes the fourth colon-separated field of the sender string as the address. A sender
            // string with fewer than four fields throws IndexOutOfRangeException.
            string ip = splitString[3];
            // The endpoint uses this manager's networkPort, not a port taken from the broadcast.
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(ip), networkPort);
            
            secureTunnelEndpoint = ipEndPoint;

            _mostRecent = new ClientConnectData();
            _mostRecent.endPoint = ipEndPoint;
            // ServerFound is raised on every broadcast, not only the first.
            ServerFound.Invoke();
        };
    }

    public void JoinMostRecentBroadcast()
    {
        // _mostRecent stays null until a broadcast arrives, so callers check CanClient first.
        secureTunnelEndpoint = _mostRecent.endPoint;
        StartClient();

        var discovery = GetComponent<SyvavikNetworkDiscovery>();
        discovery.StopBroadcast();
    }

    public override void OnServerSceneChanged(string SceneName)
    {
        base.OnServerSceneChanged(SceneName);
        // Clears the static networkSceneName once the base scene-change handling has run.
        NetworkManager.networkSceneName = "";
    }
    public override void OnClientConnect(NetworkConnection conn)
    {
        Debug.Log("I'm A client and I connected!");
        base.OnClientConnect(conn);
    }

    public override void OnServerConnect(NetworkConnection conn)
    {
        Debug.Log("I'm a server and a client just connected!");
        
        base.OnServerConnect(conn);
    }

    public override void OnStartServer()
    {
        Debug.Log("Server Created");
        base.OnStartServer();
        // An empty name skips loading. In Cinema mode the scene is added on top of the current
        // one, and otherwise it replaces it.
        if(HostOnlineScene != "")
        {
            SceneManager.LoadScene(HostOnlineScene, Mode == NetworkStartMode.Cinema ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }
    }

    IEnumerator coroutine;

    public override void OnStartClient(NetworkClient client)
    {
        Debug.Log("START CLIENT");
        base.OnStartClient(client);

        coroutine = LoadSceneCoroutine();
        StartCoroutine(coroutine);
    }

    public IEnumerator LoadSceneCoroutine()
    {
        // Waits one second of scaled game time before loading. An empty ClientOnlineScene loads
        // nothing.
        yield return new WaitForSeconds(1);


        if (ClientOnlineScene != "")
            SceneManager.LoadScene(ClientOnlineScene);
    }
    
}
