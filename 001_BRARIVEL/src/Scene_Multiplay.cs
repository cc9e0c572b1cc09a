/*
 * Opens the multiplayer scene on its top screen with briefing BGM and a fade-in, and offers static
 * switches to the top, PvP and coop screens.
 */
using UnityEngine;
using System.Collections;



public class Scene_Multiplay : SceneBase
{
    public override void Init(Hashtable option = null)
	{
		UpdateScreen_MultiplayTop ();

		Sound_Manager.BGM.Play (EBGMKind.eBRIEFING, 0.5f, true);
		MonoSingleton<FadeManager>.instance.FadeIn (EFadeType.eFADE_NONE);
	}



	/// <summary>
	/// マルチプレイ処理を進める場合の遷移元画面
	/// </summary>
	public static void UpdateScreen_MultiplayTop()
	{
		SharedInstance.UpdateScreen (ScreenType.Screen_MultiplayTop.ToString());
	}



	public static void UpdateScreen_MultiplayPvP()
	{
		SharedInstance.UpdateScreen (ScreenType.Screen_MultiplayPvP.ToString ());
	}


	
	/// <summary>
	/// マルチプレイ処理を進める場合の遷移元画面
	/// </summary>
	public static void UpdateScreen_MultiplayCoop()
	{
		SharedInstance.UpdateScreen (ScreenType.Screen_MultiplayCoop.ToString());
	}
	
}
