using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Copies three RectTransform positions into read-only inspector fields every frame.
/// </summary>
public class RectTransformDebugHelper : MonoBehaviour
{
    [ReadOnly]
    public Vector2 anchoredPosition;
    [ReadOnly]
    public Vector2 position;
    [ReadOnly]
    public Vector2 localPosition;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Needs a RectTransform; on a plain Transform, rt is null and the reads below throw.
        var rt = transform as RectTransform;
        anchoredPosition = rt.anchoredPosition;
        position = rt.position;
        localPosition = rt.localPosition;
    }
}
