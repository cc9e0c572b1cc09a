/*
 * Turns off mouse, touch, keyboard and controller events on the NGUI event camera and later
 * restores the saved settings.
 */
using UnityEngine;

public static class UITouchControl
{
    static bool m_bInputMouse;
    static bool m_bInputTouch;
    static bool m_bKeybord;
    static bool m_bController;

    static void Start()
    {
        m_bInputMouse = UICamera.eventHandler.useMouse;
        m_bInputTouch = UICamera.eventHandler.useTouch;
        m_bKeybord = UICamera.eventHandler.useKeyboard;
        m_bController = UICamera.eventHandler.useController;
    }

    public static void DisableCameraInput()
    {
        // Saves the current flags before clearing them. A second call before EnableCameraInput
        // would save the cleared flags, so calls must alternate.
        m_bInputMouse = UICamera.eventHandler.useMouse;
        m_bInputTouch = UICamera.eventHandler.useTouch;
        m_bKeybord = UICamera.eventHandler.useKeyboard;
        m_bController = UICamera.eventHandler.useController;
        UICamera.eventHandler.useMouse = false;
        UICamera.eventHandler.useTouch = false;
        UICamera.eventHandler.useKeyboard = false;
        UICamera.eventHandler.useController = false;

    }
    public static void EnableCameraInput()
    {
        // Restores whatever the last DisableCameraInput or Start saved.
        UICamera.eventHandler.useMouse = m_bInputMouse;
        UICamera.eventHandler.useTouch = m_bInputTouch;
        UICamera.eventHandler.useKeyboard = m_bKeybord;
        UICamera.eventHandler.useController = m_bController;
    }
}
