/*
 * Sets a GridLayoutGroup's padding, cell size and spacing every frame from fractions of this
 * rect's size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Sirenix.OdinInspector;
using Assets.Plugins.Syvavik.Utils;

public class PercantageGridLayoutFitter : MonoBehaviour
{

    public float Left;
    public float Right;
    public float Top;
    public float Bottom;
    public float CellWidth;
    public Vector2 Spacing;

    GridLayoutGroup layout;

    // Start is called before the first frame update
    void Start()
    {
        // No RequireComponent is declared, so without a GridLayoutGroup the field stays null and
        // Update throws.
        layout = GetComponent<GridLayoutGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        var rt = transform as RectTransform;

        layout.padding = new RectOffset(
            (int)(Left * rt.rect.size.x),
            (int)(Right * rt.rect.size.x),
            (int)(Top * rt.rect.size.y),
            (int)(Bottom * rt.rect.size.y));
        // Cells are 2:3 portrait with both sides taken from the width. For example, CellWidth 0.2
        // on a 500-wide rect gives 100 by 150.
        layout.cellSize = new Vector2(CellWidth * rt.rect.size.x, (CellWidth / 2) * 3 *  rt.rect.size.x);
        layout.spacing = new Vector2(Spacing.x * rt.rect.size.x, Spacing.y * rt.rect.size.y);

    }
}
