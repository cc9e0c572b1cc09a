/*
 * Switches the shared multiplayer scene to the connecting screen and hands the optional completion
 * callback to that screen.
 */
using UnityEngine;

public partial class Multiplay_Scene : SceneBase {

    /// <summary>
    /// コネクト待機
    /// </summary>
    public static void UpdateScreen_Connecting(System.Action didEnd = null)
    {
        Multiplay_Screen_Connecting screen = SharedInstance.UpdateScreen(ScreenType.Multiplay_Screen_Connecting.ToString()).GetComponent<Multiplay_Screen_Connecting>();
        screen.Init(didEnd);
    }
}
