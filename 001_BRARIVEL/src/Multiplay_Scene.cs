/*
 * Switches the shared multiplayer scene to its top screen.
 */
using UnityEngine;

public partial class Multiplay_Scene : SceneBase
{
    /// <summary>
    /// マルチプレイ処理を進める場合の遷移元画面
    /// </summary>
    public static void UpdateScreen_Top()
    {
        SharedInstance.UpdateScreen(ScreenType.Screen_MultiplayTop.ToString());
    }
}
