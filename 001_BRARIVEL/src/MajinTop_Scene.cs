/*
 * Majin top scene: Init builds MajinTop_Screen_Top through UpdateScreen_Top and starts the
 * eMAJINKA BGM, with no fade-in call.
 */
using UnityEngine;

/// <summary>
/// マジン トップ
/// </summary>
public class MajinTop_Scene : SceneBase
{
	/// <summary>初期化処理</summary>
	public override void Init( System.Collections.Hashtable option = null )
	{
		// トップの生成
		UpdateScreen_Top();

		//BGM
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f,true);
	}

	/// <summary>トップの生成</summary>
	public static void UpdateScreen_Top()
	{
		GameObject obj = SharedInstance.UpdateScreen( "MajinTop_Screen_Top" );
		obj.GetComponent<MajinTop_Screen_Top>().Init();
	}
}
