using UnityEngine;

public class BestFitUISizing : MonoBehaviour
{
    public Vector2 AspectRatio = new Vector2(2, 3);
    Vector2 _prevSize = Vector2.zero;
    // Start is called before the first frame update
    void Start()
    {
        SetAspectRatio();
    }

    // Update is called once per frame
    void Update()
    {
        SetAspectRatio();
    }

    /// <summary>
    /// Sets the rect transform to have the AspectRatio
    /// within the constraints of its current size, keeping its position.
    /// </summary>
    public void SetAspectRatio()
    {
        var rect = transform as RectTransform;
        // Subtracting sizeDelta leaves the size of the area spanned by the anchors.
        Vector2 parentSize = rect.rect.size - rect.sizeDelta;
        // Recomputes only when that area changes.
        if (parentSize != _prevSize)
        {
            var initialPos = new Vector2(transform.position.x, transform.position.y);
            Vector2 withXMax = new Vector2(parentSize.x, parentSize.x / AspectRatio.x * AspectRatio.y);
            Vector2 withYMax = new Vector2(parentSize.y / AspectRatio.y * AspectRatio.x, parentSize.y);

            // The smaller candidate fits both dimensions. For example, a 300×600 area at 2:3 gives
            // 300×450 rather than 400×600.
            Vector2 target = (withXMax.sqrMagnitude < withYMax.sqrMagnitude) ? withXMax : withYMax;

            // Equal insets on each side centre the fitted box.
            Vector2 halfDifference = (parentSize - target) / 2;

            rect.offsetMin = halfDifference;
            rect.offsetMax = halfDifference * -1;

            _prevSize = parentSize;
            // Restores the world position that the offset changes moved.
            transform.position = initialPos;
        }
    }

}
