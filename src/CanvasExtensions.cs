/*
 * Maps a world position to canvas coordinates. It takes the camera's viewport point, which runs 0
 * to 1 on each axis, and scales it by the canvas rect size and the scale factor. For example, 0.5
 * × 800 × 1 gives 400. Without a camera argument it uses the main camera.
 */
using UnityEngine;

public static class CanvasExtensions
{
    public static Vector2 WorldToCanvas(this Canvas canvas,
                                     Vector3 world_position,
                                     Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) * canvas.scaleFactor,
                           (viewport_position.y * canvas_rect.sizeDelta.y) * canvas.scaleFactor);
    }
}
