// Stand-in for Unity's UI (UnityEngine.UI): the widgets hold what the scripts set.
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Button : MonoBehaviour
{
    public bool interactable = true;
    public UnityEvent onClick;

    // The user's click, played by the host (stand-in only).
    public void Click()
    {
        if (gameObject.activeInHierarchy && interactable)
            onClick.Invoke();
    }
}

public class Text : MonoBehaviour
{
    public string text;
}

public class HorizontalLayoutGroup : MonoBehaviour
{
    public RectOffset padding = new RectOffset();
    public float spacing;
}

public class GridLayoutGroup : MonoBehaviour
{
    public RectOffset padding = new RectOffset();
    public Vector2 cellSize;
    public Vector2 spacing;
}
