using UnityEngine;
using UnityEngine.SceneManagement;

public enum NetworkStartMode
{
    Debug,
    Cinema,
    Client
}
public class ApplicationStartNetwork : MonoBehaviour
{
    public NetworkStartMode mode;

    // Start is called before the first frame update
    void Start()
    {
        // Loaded additively so this object survives, and the network manager can read its mode.
        SceneManager.LoadSceneAsync("LobbyScene", LoadSceneMode.Additive);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
