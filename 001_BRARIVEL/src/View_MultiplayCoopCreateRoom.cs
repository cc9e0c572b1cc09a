/*
 * Create-room view whose Init only opens the View_MultiplayCoopStation child view inside itself.
 */
#define _CS_ENABLE_CONSOLE_LOG_

using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using ExitGames.Client.Photon;

public class View_MultiplayCoopCreateRoom : UIBase
{
    //初期化処理
    public void Init()
    {
        UpdateView("View_MultiplayCoopStation", UIBase.AnimeType.NONE);
    }
}
