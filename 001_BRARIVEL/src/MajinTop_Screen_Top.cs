/*
 * The top menu of the demon section. Init wires five buttons to scene changes, brings up a Live2D
 * character with its talk window, marks a tutorial point, fades in and plays a greeting voice.
 * Both the tap handlers and the public On methods switch scenes, and the On methods go through
 * ChangeScene, which picks the enter or the cancel sound. OnDestroy removes the Live2D character
 * that Init created, and ChangeMenu switches between two menu roots.
 */
using UnityEngine;
using BradeRel.Unity;

/**
 * @class MajinTop_Screen_Top 
 * マジントップ
 */
public class MajinTop_Screen_Top : UIBase
{
	/// <summary>
	/// The two menu roots, shown one at a time by ChangeMenu.
	/// </summary>
	public GameObject RootObjMenu1;
	public GameObject RootObjMenu2;

	enum MenuType
	{
		Type1,
		Type2,
	}

	protected override void OnDestroy()
	{
		// Pairs with the Live2DCharaManager.Create call in Init.
		Live2DCharaManager.Remove();

		base.OnDestroy();
	}

	/**
	 * @breif 初期化
	 **/
	public void Init()
	{
		// Button to scene mapping: Btn_reinforcement opens buildup, Btn_composition limit break,
		// Btn_rearrange evolution, Btn_other sell and Btn_go_gacha gacha.
		EventDelegate.Add (this.GetScript<UIButton> ("Btn_reinforcement").onClick   , DidTapBuildup);
		EventDelegate.Add (this.GetScript<UIButton> ("Btn_composition").onClick   , DidTapLimitbreak);
		EventDelegate.Add (this.GetScript<UIButton> ("Btn_rearrange").onClick   , DidTapEvolution);
		EventDelegate.Add (this.GetScript<UIButton> ("Btn_other").onClick   , DidTapSell);
		EventDelegate.Add (this.GetScript<UIButton> ("Btn_go_gacha").onClick   , DidTapGacha);

		Live2DCharaManager.Create (true);
		Live2DCharaManager.LoadModel ("live2d_Model_0012");

		// The talk window is created under this screen's GameObject, then its speaker and first
		// line are set from localization keys.
		TalkWindowManager.Create (gameObject);
		TalkWindowManager.UpdateMessage (
			  Localization.Get("CAST_NAME_00000012")
			, Localization.Get("MAJIN_TOP_00")
			, Adv2.ETextWindowType.eTalk
		);	
		TalkWindowManager.ChangeLayer(10);

		TutorialController.UpdatePoint( "MAJIN_TOP" );

		MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );

		// Any running voice is stopped first, so the greeting does not overlap it.
		Sound_Manager.VO.Stop();
		Sound_Manager.VO.Play( "vo_0012_201", false );
	}

	/// <summary>
	/// Each tap handler requests the scene change and then plays the cancel sound, whereas
	/// ChangeScene uses enter for forward moves.
	/// </summary>
	void DidTapBuildup()
	{
		Scenes.Change( ESceneID.eMAJIN_BUILDUP );
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	void DidTapLimitbreak()
	{
		Scenes.Change( ESceneID.eMAJIN_LIMITBREAK );
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	void DidTapEvolution()
	{
		Scenes.Change( ESceneID.eMAJIN_EVOLUTION );
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	void DidTapSell()
	{
		Scenes.Change( ESceneID.eMAJIN_SELL );
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	void DidTapGacha()
	{
		Scenes.Change( ESceneID.eGACHA );
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	/**
	 * @brief 並び替え画面へ
	 **/
	public void OnRearrange()
	{
		CSDebug.Log("[MajinTop_Screen] <OnRearrange> : " );
		ChangeScene( ESceneID.eMAJIN_REARRANG ) ;
	}

	/**
	 * @brief 強化画面へ
	 **/
	public void OnReinforcement()
	{
		CSDebug.Log("[MajinTop_Screen] <OnReinforcement> : " );
		ChangeScene( ESceneID.eMAJIN_REINFORCEMENT ) ;
		// The tutorial point is updated after the scene change has been requested.
		TutorialController.UpdatePoint( "MAJIN_REINFORCEMENT_TAP" );
	}

	/**
	 * @brief 合成画面へ
	 **/
	public void OnComposition()
	{
		CSDebug.Log("[MajinTop_Screen] <OnComposition> : " );
		ChangeScene( ESceneID.eMAJIN_COMPOSITION ) ;	
	}

	/**
	 * @brief その他へ
	 **/
	public void OnOther()
	{
		CSDebug.Log("[MajinTop_Screen] <OnOther> : " );
		// OnOther and OnSell both lead to the sell scene.
		ChangeScene( ESceneID.eMAJIN_SELL );	
	}

	/**
	 * @brief 売却画面へ
	 **/
	public void OnSell()
	{
		CSDebug.Log("[MajinTop_Screen] <OnSell> : " );
		ChangeScene( ESceneID.eMAJIN_SELL );	
	}

	/**
	 * @brief 図鑑画面へ
	 **/
	public void OnDictionary()
	{
		CSDebug.Log("[MajinTop_Screen] <OnDictionary> : " );
		ChangeScene( ESceneID.eMAJIN_DICTIONARY );	
	}

	/**
	 * @brief 一覧画面へ
	 **/
	public void OnShowList()
	{
		CSDebug.Log("[MajinTop_Screen] <OnShowList> : " );
		ChangeScene( ESceneID.eMAJIN_MYLIST );
	}

	/**
	 * @brief ホーム画面へ
	 **/
	public void OnHome()
	{
		CSDebug.Log("[MajinTop_Screen] <OnHome> : " );
		// Home is the only ChangeScene call with isBack set, so it alone plays cancel; it then
		// stops any voice and plays another clip.
		ChangeScene( ESceneID.eHOME, true ) ;
		Sound_Manager.VO.Stop();
		Sound_Manager.VO.Play( "vo_0012_202", false );
	}

	/**
	 * @brief 戻る
	 **/
	public void OnBack()
	{
		CSDebug.Log("[MajinManager] <OnBack> : " );
		
		// Returns to the first menu and restores the message that Init shows.
		ChangeMenu( MenuType.Type1 );

		TalkWindowManager.UpdateMessage (
			Localization.Get("CAST_NAME_00000012")
			, Localization.Get("MAJIN_TOP_00")
			, Adv2.ETextWindowType.eTalk
		);	
	}

	/**
	 * @brief 強化へ
	 **/
	public void OnBuildup()
	{
		ChangeScene( ESceneID.eMAJIN_BUILDUP );	
	}

	/**
	 * @brief 進化へ
	 **/
	public void OnEvolution()
	{
		ChangeScene( ESceneID.eMAJIN_EVOLUTION );	
	}

	/**
	 * @brief 限界突破へ
	 **/
	public void OnLimitbreak()
	{
		ChangeScene( ESceneID.eMAJIN_LIMITBREAK );	
	}

	/** 
	 * @breif シーン遷移
	 * @param scene [in] シーンID 
	 */
	void ChangeScene(ESceneID scene, bool isBack = false )
	{
		Scenes.Change ( scene );
		if ( isBack )
		{
			Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
		}
		else
		{
			Sound_Manager.SE.PlaySE( ESEKind.eENTER );
		}
	}

	void ChangeMenu(MenuType type)
	{
		// Exactly one root is active afterwards: Type1 shows RootObjMenu1 and hides RootObjMenu2,
		// and Type2 does the reverse.
		RootObjMenu1.SetActive( MenuType.Type1 == type );
		RootObjMenu2.SetActive( MenuType.Type2 == type );
	}
}
