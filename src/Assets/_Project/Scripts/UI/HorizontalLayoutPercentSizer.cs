/*
 * Drives a HorizontalLayoutGroup's padding and spacing from fractions of this rect's size,
 * recomputed every frame so the layout scales with the rect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class HorizontalLayoutPercentSizer : MonoBehaviour
{
    public float TopPadding;
    public float BottomPadding;
    public float LeftPadding;
    public float RightPadding;
    public float Spacing;

    HorizontalLayoutGroup _hlg;

    // Start is called before the first frame update
    void Start()
    {
        _hlg = GetComponent<HorizontalLayoutGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        var rt = transform as RectTransform;
        var cachedSize = rt.rect.size;
        var newPadding = new RectOffset();
        // Horizontal padding and spacing scale with width, vertical padding with height. For
        // example, LeftPadding 0.05 on a 400-wide rect gives 20, truncated to int.
        newPadding.left = (int)(LeftPadding * cachedSize.x);

        newPadding.right = (int)(RightPadding * cachedSize.x);

        newPadding.top = (int)(TopPadding * cachedSize.y);

        newPadding.bottom = (int)(BottomPadding * cachedSize.y);

        float newSpacing = Spacing * cachedSize.x;
        if (newPadding != _hlg.padding || newSpacing != _hlg.spacing)
        {
            _hlg.spacing = newSpacing;
            _hlg.padding = newPadding;
        }
    }
}
