using UnityEngine;

/// <summary>
/// Scene entry point. It builds the top screen and then fades in.
/// </summary>
public class Friend_Scene : SceneBase
{

	//--------------------------------------------------------------------
	// life cycle
	//--------------------------------------------------------------------
	void Start()
	{
		// 上部UI
		UpdateScreen_Top();
		
		// フェードイン
		MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );		
	}

	//--------------------------------------------------------------------
	// interface
	//--------------------------------------------------------------------
	public static void UpdateScreen_Top()
	{
		// Replaces the current screen with the Friend_Screen_Top prefab. That prefab must carry
		// the component, or the next line throws.
		GameObject obj = SceneBase.SharedInstance.UpdateScreen( "Friend_Screen_Top" );
		obj.GetComponent<Friend_Screen_Top>().Init();
	}

}
