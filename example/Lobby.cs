// What the lobby scene holds, built by the host when LobbyScene loads (no scene file exists).
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Lobby
{
    public SplitSceneNetworkManager Manager;
    public NetworkJoinButton JoinButton;
    public Text JoinText;
    public Text Address;
    public Button Connect;

    public static Lobby Build()
    {
        var lobby = new Lobby();
        var managerObject = new GameObject("NetworkManager");
        lobby.Manager = managerObject.AddComponent<SplitSceneNetworkManager>();
        lobby.Manager.HostOnlineScene = "CinemaScene";
        lobby.Manager.ClientOnlineScene = "ClientScene";
        managerObject.AddComponent<NetworkManagerHUD>();
        managerObject.AddComponent<SyvavikNetworkDiscovery>();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        lobby.JoinButton = Child<NetworkJoinButton>("JoinButton", canvas);
        lobby.JoinButton.GoText = "Join the cinema";
        lobby.JoinButton.NoGoText = "Searching for a cinema...";
        // JoinText is a child of the join button's object rather than the canvas, so it shares the
        // button's active state and goes when the button does.
        lobby.JoinText = Child<Text>("Text", lobby.JoinButton.transform);
        lobby.Address = Child<Text>("Address", canvas);
        lobby.Connect = Child<Button>("Connect", canvas);
        // The Address Text itself is passed, so ConnectManual sees whatever text it holds at the
        // moment of the click.
        lobby.Connect.onClick.AddListener(() => lobby.Manager.ConnectManual(lobby.Address));
        return lobby;
    }

    /// <summary>
    /// Fetched from the JoinButton's object on every use rather than stored.
    /// </summary>
    public Button Join => JoinButton.GetComponent<Button>();

    /// <summary>
    /// Removing the canvas, Connect's parent, also removes the join button, the texts and Address
    /// below it; the manager is a separate root and is removed on its own.
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(Manager.gameObject);
        Object.Destroy(Connect.transform.parent.gameObject);
    }

    static T Child<T>(string name, Transform parent) where T : Component
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        return child.AddComponent<T>();
    }
}
