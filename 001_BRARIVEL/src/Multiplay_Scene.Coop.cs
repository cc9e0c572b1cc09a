/*
 * Declares a coop screen step whose body is empty, so calling it leaves the screen as it is.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;
public partial class Multiplay_Scene : SceneBase
{

    public static void UpdateScreen_Coop()
    {
    }
}
