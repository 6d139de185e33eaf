// Stand-in for Unity's editor scene manager (UnityEditor.SceneManagement): opening a scene in the editor.
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEditor.SceneManagement;

public enum OpenSceneMode
{
    Single
}

public static class EditorSceneManager
{
    /// <summary>
    /// Reads no file and ignores mode; Unity opens the scene at the path.
    /// </summary>
    public static Scene OpenScene(string scenePath, OpenSceneMode mode) =>
        SceneManager.activeScene = new Scene(Path.GetFileNameWithoutExtension(scenePath), scenePath);
}
