/*
 * Adds four BoxCollider2D walls along this RectTransform's edges at startup, enclosing the rect's
 * area for 2D physics. They are sized once, so later resizes of the rect do not move them.
 */
using UnityEngine;

public class ScreenContainerPhysics : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var rect = transform as RectTransform;
        var top = gameObject.AddComponent<BoxCollider2D>();
        // Offsets are local to the pivot, as the rect's edges are, so each one-unit-thick wall is
        // centred on its edge line.
        top.offset = new Vector2(0, rect.rect.yMax);
        top.size = new Vector2(rect.rect.width, 1);

        var left = gameObject.AddComponent<BoxCollider2D>();
        left.offset = new Vector2(rect.rect.xMin, 0);
        left.size = new Vector2(1, rect.rect.height);

        var bottom = gameObject.AddComponent<BoxCollider2D>();
        bottom.offset = new Vector2(0, rect.rect.yMin);
        bottom.size = new Vector2(rect.rect.width, 1);

        var right = gameObject.AddComponent<BoxCollider2D>();

        right.offset = new Vector2(rect.rect.xMax, 0);
        right.size = new Vector2(1, rect.rect.height);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
