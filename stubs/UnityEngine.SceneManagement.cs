// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): no scene file exists, a load is announced by name.
using System;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single,
    Additive
}

public record struct Scene(string name, string path);

public static class SceneManager
{
    internal static Scene activeScene;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => activeScene;

    public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

    public static void LoadScene(string sceneName, LoadSceneMode mode)
    {
        var scene = new Scene(sceneName, "");
        if (mode == LoadSceneMode.Single)
            activeScene = scene;
        // Raises sceneLoaded at once; Unity finishes a LoadScene during the next frame.
        sceneLoaded?.Invoke(scene, mode);
    }

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
    {
        LoadScene(sceneName, mode);
        return new AsyncOperation();
    }
}
