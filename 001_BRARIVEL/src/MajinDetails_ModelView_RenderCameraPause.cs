/*
 * IsRender switches the camera on for any value assigned, and the next FixedUpdate switches it off
 * again.
 */
using UnityEngine;

public class MajinDetails_ModelView_RenderCameraPause : UIBase
{
    public Camera mainCamera;

    public bool IsRender { set { mainCamera.enabled = true; } }

    void FixedUpdate()
    {
        if (!mainCamera.enabled) return;
        mainCamera.enabled = false;
    }
}
