/*
 * Title scene controller: on start it refreshes the title screen UI, fades in and plays the title
 * BGM.
 */
using UnityEngine;
using BRARIVEL;
using static GameDefine;

public class Title_Scene : SceneBase 
{
	public AudioClip BGM_Title;

	void Start()
	{
        UpdateScreenTop();

        MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);

        Sound_Manager.BGM.Play( this.BGM_Title, 0f, true );
	}


	/// <summary>
	/// メインシーンを再読み込みして、全UIを初期化
	/// </summary>
	public static void UpdateScreenTop()
	{
		// Reloads the UI through the shared SceneBase instance using the title screen's name.
		SceneBase.SharedInstance.UpdateScreen("Title_Screen");
	}
}
