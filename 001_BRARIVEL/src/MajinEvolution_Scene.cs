/*
 * Scene for demon evolution. Init shows the top screen, fades in and plays the looping BGM.
 * EvolutionPlay instantiates the play screen under the scene's screen root and hands it the base
 * demon, the parts to attach and the completion callback.
 */
using UnityEngine;
using System.Collections;
using System;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;

public class MajinEvolution_Scene : SceneBase {
	public override void Init(Hashtable option = null)
	{
		UpdateScreen_Top();
		
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);
	}

	public static void UpdateScreen_Top()
	{
		GameObject obj = SharedInstance.UpdateScreen("MajinEvolution_Screen_Top");
		obj.GetComponent<MajinEvolution_Screen_Top>().Init();
	}

	public static void EvolutionPlay(Majin baseMajin, MajinParts attachParts, Action didEnd)
	{
		GameObject obj = SharedInstance.InstantiatePrefab(SharedInstance.ScreenRoot, "MajinEvolution_Screen_Play");
		obj.GetComponent<MajinEvolution_Screen_Play>().Init(baseMajin, attachParts, didEnd);
	}

}
