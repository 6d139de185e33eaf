// The host's part: plays the frames, prints the screen and reads typed lines as the user's clicks.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

Screen.SetResolution(1280, 720, false);
Lobby lobby = null;
SceneManager.sceneLoaded += (scene, mode) =>
{
    Console.WriteLine($"Scene loaded: {scene.name} ({mode})");
    if (scene.name == "LobbyScene")
        lobby = Lobby.Build();
};
new GameObject("Boot").AddComponent<ApplicationStartNetwork>().mode = Enum.Parse<NetworkStartMode>(args[0]);

// Reading runs on a worker task so frames keep playing while the user types; a new read starts
// only after a line has been handled.
var input = Task.Run(Console.ReadLine);
var shown = "";
while (true)
{
    PlayerLoop.Frame(1 / 60f);
    if (lobby != null && lobby.JoinText.text != shown)
        Console.WriteLine("Join button: " + (shown = lobby.JoinText.text));
    if (input.IsCompleted)
    {
        // A null line means input has closed, which quits like typing quit.
        var line = input.Result?.Trim();
        if (line == null || line == "quit")
            break;
        if (line == "join")
            lobby.Join.Click();
        else if (line.StartsWith("connect "))
        {
            lobby.Address.text = line.Substring("connect ".Length);
            lobby.Connect.Click();
        }
        input = Task.Run(Console.ReadLine);
    }
    Thread.Sleep(16);
}
