/*
 * Layout and transform helpers. Two methods anchor a RectTransform at its parent's bottom centre
 * with a top-centre pivot and then place it. The others copy a color with a new alpha, zero a
 * vector's z, and move a transform to another's parent and pose.
 */
using UnityEngine;

namespace Assets.Plugins.Syvavik.Utils
{
    public static class GeneralUtils
    {
        public static RectTransform CenterRect(RectTransform rt, Vector3 targetPosition)
        {
            rt.anchorMax = new Vector2(.5f, 0);
            rt.anchorMin = new Vector2(.5f, 0);
            rt.pivot = new Vector2(.5f, 1);

            // anchoredPosition runs from the bottom-centre anchor to the top-centre pivot, so the
            // rect's top edge is centred on the target.
            rt.anchoredPosition = targetPosition;
            return rt;
        }
        public static RectTransform CenterRectWorld(RectTransform rt, Vector3 targetPosition)
        {
            rt.anchorMax = new Vector2(.5f, 0);
            rt.anchorMin = new Vector2(.5f, 0);
            rt.pivot = new Vector2(.5f, 1);

            // Sets the world position instead, so the target does not depend on the anchors just
            // assigned.
            rt.position = targetPosition;
            return rt;
        }

        public static Color ShiftAlpha(this Color c, float alphaValue)
        {
            return new Color(c.r, c.g, c.b, alphaValue);
        }

        public static Vector3 ZeroZ(this Vector3 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static void AbsorbTransform(this Transform t, Transform copy)
        {
            // Local values are kept on reparenting, then the world position and rotation are
            // overwritten. Only local scale carries over unchanged.
            t.SetParent(copy.parent, false);
            t.position = copy.position;
            t.rotation = copy.rotation;
        }
    }
}
