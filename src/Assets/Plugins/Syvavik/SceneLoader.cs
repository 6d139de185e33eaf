using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_EDITOR
using UnityEditor.SceneManagement;
using UnityEditor;
#endif

public class SceneLoader : MonoBehaviour
{
    #region OnEditor
    [HideInInspector]
    public string onStartName;

#if UNITY_EDITOR
    [OnValueChanged("updateStrings")]
    public SceneAsset onStart;
#endif
#endregion
    // Start is called before the first frame update
    void Start()
    {
        if(!NoStart())
            SceneManager.LoadScene(onStartName);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #region EditorFunctions

#if UNITY_EDITOR
    [HideIf("NoStart")]
    [Button()]
    void EditTargetScene()
    {
        EditorSceneManager.OpenScene(AssetDatabase.GetAssetPath(onStart), OpenSceneMode.Single);
    }

    void updateStrings()
    {
        if (onStart != null)
            onStartName = onStart.name;
        else
            onStartName = "";
    }
#endif


    bool NoStart()
    {
        return onStartName == "";
    }
    #endregion

    #region Functions

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    #endregion
}
