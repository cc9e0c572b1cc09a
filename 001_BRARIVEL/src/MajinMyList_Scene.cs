/*
 * Scene entry for the owned-majin list: Init builds the top screen through UpdateScreen_Top, fades
 * in and starts the eMAJINKA BGM, and UpdateScreen_Top swaps in the MajinMyList_Screen_Top screen
 * and calls its Init.
 */
using UnityEngine;
using System.Collections;
using BRARIVEL;

/// <summary>
/// マジン所持リスト
/// </summary>
public class MajinMyList_Scene : SceneBase
{
    /// <summary>初期化処理</summary>
    public override void Init( System.Collections.Hashtable option = null )
	{
		// トップ画面生成
		UpdateScreen_Top();

		// フェード開始
		FadeManager.instance.FadeIn(EFadeType.eFADE_NONE);

		//BGM
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f,true);
   }
	
	/// <summary>トップ画面生成</summary>
	public static void UpdateScreen_Top()
	{
		GameObject obj = SharedInstance.UpdateScreen( "MajinMyList_Screen_Top" );
        obj.GetComponent<MajinMyList_Screen_Top>().Init();
	}
}
