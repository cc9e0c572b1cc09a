/*
 * Moves the shared multiplayer scene between the PvP entry screen and the PvP room screen; the
 * room screen gets a callback that returns to the entry screen.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public partial class Multiplay_Scene : SceneBase {

    static System.Action boz;

    /// <summary>
    /// 対戦マルチ_門前
    /// </summary>
    public static void UpdateScreen_PvP()
    {
        SharedInstance.UpdateScreen(ScreenType.Screen_MultiplayPvPRoom.ToString());
    }

    /// <summary>
    /// 対戦マルチ_部屋
    /// </summary>
    public static void UpdateScreen_PvPRoom()
    {
        View_MultiplayPvPRoomTop screen = SharedInstance.UpdateScreen(ScreenType.Multiplay_Screen_PvPRoom.ToString()).GetComponent<View_MultiplayPvPRoomTop>();
        screen.Init(string.Empty, ()=>{
            UpdateScreen_PvP();
        });
    }
}
