/*
 * Sets up the limit-break scene: it loads and initialises the top screen, fades in with no fade
 * effect, and starts the background music.
 */
using System.Collections;
using UnityEngine;
using BRARIVEL;

public class MajinLimitbreak_Scene : SceneBase
{
	public override void Init(Hashtable option = null)
	{
		UpdateScreen_Limitbreak();
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);
	}

	public static void UpdateScreen_Limitbreak()
	{
		GameObject obj = SceneBase.SharedInstance.UpdateScreen("MajinLimitbreak_Screen_Top");
		obj.GetComponent<MajinLimitbreak_Screen_Top>().Init();
	}
}
