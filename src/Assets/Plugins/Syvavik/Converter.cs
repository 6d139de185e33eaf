/*
 * Static helpers that convert points and sizes between world space, the main camera's viewport
 * space, and screen pixels expressed as fractions of the screen size. Each viewport conversion
 * goes through Camera.main, so a camera tagged MainCamera must exist when they run.
 */
using UnityEngine;

public static class Converter
{
    public static Vector3 ToWorldPosition(Vector2 target)
    {
        // Viewport-to-world conversion needs a depth, and z = 1 places the result one unit in
        // front of the camera.
        var position = new Vector3(target.x, target.y, 1);
        return Camera.main.ViewportToWorldPoint(position);
    }

    public static Vector3 ToViewportPosition(Vector3 worldPoint)
    {
        return Camera.main.WorldToViewportPoint(worldPoint);
    }

    public static Vector2 ToViewportSize(Vector3 worldPoint, Vector3 worldScale)
    {
        // Projects the box's opposite corners, each half the scale away from its centre.
        var bottomLeft = Camera.main.WorldToViewportPoint(worldPoint - .5f * worldScale);
        var topRight = Camera.main.WorldToViewportPoint(worldPoint + .5f * worldScale);

        // The difference between the two projected corners is the box's width and height as
        // fractions of the viewport. The Vector3 is narrowed to Vector2, which drops depth.
        return topRight - bottomLeft;
    }

    public static Vector2 ToCanvasPercentSpace(Transform transform)
    {
        return ToCanvasPercentSpace(new Vector2(transform.position.x, transform.position.y));
    }

    public static Vector2 ToCanvasPercentSpace(Vector3 position)
    {
        return ToCanvasPercentSpace(new Vector2(position.x, position.y));
    }

    public static Vector2 ToCanvasPercentSpace(Vector2 position)
    {
        // Divides pixels by the screen size, so (960, 540) on a 1920x1080 screen gives (0.5, 0.5).
        // FromCanvasPercentSpace multiplies back.
        return new Vector2(position.x / Screen.width, position.y / Screen.height);
    }

    public static Vector2 FromCanvasPercentSpace(Vector2 position)
    {
        return new Vector2(position.x * Screen.width, position.y * Screen.height);
    }
}
