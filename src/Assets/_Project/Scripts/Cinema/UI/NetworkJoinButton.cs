/*
 * A button that joins the most recently discovered server. Each frame it is interactable and shows
 * GoText only while the scene's SplitSceneNetworkManager holds a broadcast, and shows NoGoText
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public class NetworkJoinButton : MonoBehaviour
{
    Button button;
    SplitSceneNetworkManager networkManager;
    Text text;

    public string GoText;
    public string NoGoText;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        // Looked up once in Start, so the manager must already be in the scene at that point.
        networkManager = FindObjectOfType<SplitSceneNetworkManager>();
        text = GetComponentInChildren<Text>();
        button.onClick.AddListener(ConnectToGame);
    }

    void ConnectToGame()
    {
        networkManager.JoinMostRecentBroadcast();
    }
    // Update is called once per frame
    void Update()
    {
        button.interactable = networkManager.CanClient();

        if(button.interactable)        
        {
            text.text = GoText;
        }
        else
        {
            text.text = NoGoText;
        }
    }

    
}
