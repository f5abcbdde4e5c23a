/*
 * Sets the main orthographic camera so its visible width is always 9 world units (2 × 4.5).
 */
using MoreMountains.Tools;
using UnityEngine;

public class FixedWidthCamera : Singleton<FixedWidthCamera>
{
    private const float width = 9.0f;

    public void FixCamera()
    {
        Camera.main.orthographicSize = 4.5f / Camera.main.aspect;
    }
}
