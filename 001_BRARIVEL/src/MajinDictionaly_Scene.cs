/*
 * Entry scene for the demon dictionary: Init builds the top screen, fades in and starts the
 * looping BGM at half volume.
 */
using UnityEngine;
using System.Collections;

public class MajinDictionaly_Scene : SceneBase {
	/* 初期化 */
	public override void Init( Hashtable option = null)
	{
		UpdateScreen_Dictionaly();
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);
	}

	/* スクリーン 魔人図鑑 */
	public static void UpdateScreen_Dictionaly()
	{
		GameObject			screen;
		MajinDictionaly_Screen_Top		script;

		// The screen is created by prefab name and then initialised, so each call rebuilds its
		// list.
		screen	= SharedInstance.UpdateScreen("MajinDictionaly_Screen_Top");
		script	= screen.GetComponent<MajinDictionaly_Screen_Top>();
		script.Init();
	}

}
