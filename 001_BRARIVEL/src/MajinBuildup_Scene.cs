/*
 * Entering the scene builds the buildup top screen through the shared scene's UpdateScreen and
 * initialises it. It then fades in with eFADE_NONE and starts the buildup BGM.
 */
using UnityEngine;
using System.Collections;

//---------------------------------------
//  フォージシーン
//---------------------------------------

public class MajinBuildup_Scene : SceneBase
{
	//---[ メソッド ]-------------------------------

    //開始時イベント
	public override void Init(Hashtable option = null)
    {
		// 画面更新
        UpdateScreen_Buildup();

        MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA);//魔神強化BGM
    }
    //魔神強化画面
	public static void UpdateScreen_Buildup()
	{
        GameObject screen = SceneBase.SharedInstance.UpdateScreen("MajinBuildup_Screen_Top");
        screen.GetComponent<MajinBuildup_Screen_Top>().Init();
	}
}
