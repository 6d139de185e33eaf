// Stand-in for Unity's editor (UnityEditor): scene assets by path.
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

namespace UnityEditor;

public class SceneAsset : Object { }

public static class AssetDatabase
{
    static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>();

    public static T LoadAssetAtPath<T>(string path) where T : Object, new()
    {
        var asset = new T { name = Path.GetFileNameWithoutExtension(path) };
        paths[asset] = path;
        return asset;
    }

    /// <summary>
    /// Unknown assets throw here; Unity gives an empty string.
    /// </summary>
    public static string GetAssetPath(Object asset) => paths[asset];
}
