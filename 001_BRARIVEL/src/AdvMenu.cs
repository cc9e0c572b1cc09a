/*
 * Runs the in-adventure menu: the chapter and mission labels, the skip, menu and end-mission
 * buttons, and the BGM, SE and voice volume sliders. Init must be called once to choose the
 * end-mission button, load saved volumes into the sliders, attach the click handlers and disable
 * features for tutorials and special missions. While the object is active, Update pushes the
 * slider values to the sound manager every frame, and OnTapOptionBack writes them back to the
 * option save data. Ending the mission goes through a yes/no popup, an optional give-up request
 * and a change to the home scene.
 */
using System;
using UnityEngine;
using BRARIVEL;
using BradeRel.Unity;

using SpecialMission.Map;

/// <summary>
/// AdvMenu.
/// </summary>
public class AdvMenu : MonoBehaviour 
{
	//=========================================================================
	// public static members.
	//=========================================================================

	//=========================================================================
	// public(shared) members.
	//=========================================================================
	public UILabel m_labChapter;
	public UILabel m_labName;
	public UIButton m_btnMenu;
	public UIButton m_btnGiveUp;
	public UIButton m_btnSkip;

	public UIButton m_btnOptionBack;
	public UIButton m_btnKairokuEnd;
	public UISlider m_sliderBGM;
	public UISlider m_sliderSE;
	public UISlider m_sliderVO;

	public int m_twGroupCloseMenu;
	public ESEKind m_seCheck;

	//=========================================================================
	// protected(see the derived class) number and property.
	//=========================================================================
	const string cChapterAndSection = "第{0}章　第{1}話";
	const string cChapter0 = "序章";
	
	/// <summary>
	/// Character and voice ids for the voice that OnReleaseVO plays.
	/// </summary>
	private int m_voChara = 3;
	private int m_voID = 1;
	
	//=========================================================================
	// private and local(temporary) members.
	//=========================================================================
	private OptionSaveData	m_data;
	private System.Action	m_actionSkip;
	private System.Action<UIButton>	m_actionMenu;

	private UIButton m_btnEndMission;
	//========================================================================
	//  constructor and destructor.
	//=========================================================================

	//=========================================================================
	// public members.
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	public void	Init(System.Action actionSkip, System.Action<UIButton> actionMenu) {
		m_btnGiveUp.gameObject.SetActive( false );
		m_btnKairokuEnd.gameObject.SetActive(false);
		// Both end buttons are hidden first, so only the chosen one, either the kairoku end button
		// or the give-up button, is shown and wired.
		m_btnEndMission = GameStateManager.IsKairoku ? m_btnKairokuEnd : m_btnGiveUp;
		m_btnEndMission.gameObject.SetActive(true);
		// Slider values are loaded from the option file in the permanent directory.
		m_data = new OptionSaveData(CSSystem.PermanentDirectoryPath+Setup_Option.OPTION_FILE);
		
		m_sliderBGM.value = m_data.BGMVolume;
		m_sliderSE.value = m_data.SEVolume;
		m_sliderVO.value = m_data.VOVolume;
		
		EventDelegate.Add( m_btnOptionBack.onClick,		OnTapOptionBack );
		EventDelegate.Add( m_btnEndMission.onClick, OnTapGiveUp);
		
		m_actionSkip = actionSkip;
		m_actionMenu = actionMenu;
		
		//task0終了前の時は、メニュー経由でスキップ、ギブアップできない
		if( TutorialController.IsClear(TutorialDefine.Mission00) == false){
			m_btnEndMission.isEnabled = false;
			m_btnSkip.isEnabled = false;
			m_actionMenu = null;
		}
		
		//スペシャルミッションの場合の処理。ギブアップは禁止。
		else if( Adv2.AdvMain.IsSpecialMission == true){
			m_btnEndMission.isEnabled = false;
			//メニューも出来ないようにする。
			m_actionMenu = null;
		}
		
		// The skip and menu handlers are attached even when the buttons were disabled above, and
		// the later tuto_mission check can still disable them.
		EventDelegate.Add( m_btnSkip.onClick,			OnTapSkip );
		EventDelegate.Add( m_btnMenu.onClick,			OnTapMenu );
		
		MissionInfo mission = null;
		// The mission is taken from the first available source: the map Manager when it exists,
		// then AdvMain's special mission info, then the current mission in GameStateManager.
		if (Manager.IsExists) {
			mission = Manager.MissionInfo;
		}
		else if (Adv2.AdvMain.Info_SpecialMission != null){
			mission=Adv2.AdvMain.Info_SpecialMission;
		}else{
			mission = GameStateManager.Mission;
		}
		
		if (mission.IsJihen) {
			m_labChapter.gameObject.SetActive(true);
			// For chapter 2 section 3, the format is filled with both numbers after conversion by
			// Util.NumberToKanji. Chapter 0 or less shows cChapter0 instead.
			if(mission.Chapter>0){
				m_labChapter.text = string.Format(cChapterAndSection, Util.NumberToKanji(mission.Chapter), Util.NumberToKanji(mission.Section));
			}
			else{
				m_labChapter.text = cChapter0;
			}
		}
		else {
			m_labChapter.gameObject.SetActive(false);
		}
		
		// Any mission whose file name contains tuto_mission gets the same restrictions as the
		// uncleared-tutorial case, whatever the branches above decided.
		if (mission.FileName.IndexOf ("tuto_mission") != -1) {
			m_btnEndMission.isEnabled = false;
			m_btnSkip.isEnabled = false;
			m_actionMenu = null;
		}

		m_labName.text = mission.MissionName;
	}
	//=========================================================================
	/// <summary>
	/// メニューボタンをON/OFFする
	/// </summary>
	public void SetActiveMenuBtn(bool active)
	{
		m_btnMenu.gameObject.SetActive(active);
	}
	//=========================================================================
	// protected(see the derived class) methods.
	//=========================================================================

	//=========================================================================
	// private and local(temporary) methods.
	//=========================================================================

	//========================================================================
	//  MonoBehaviour methods.
	//========================================================================
	
	// Update is called once per frame
	void Update ()
	{
		// The volumes are applied every frame, so moving a slider changes the volume at once; the
		// values are saved only in OnTapOptionBack.
		Sound_Manager.SE.Volume = m_sliderSE.value;
		Sound_Manager.BGM.SetVolume(m_sliderBGM.value);
		Sound_Manager.VO.Volume = m_sliderVO.value;
	}

	//========================================================================
	// overrided methods.
	//========================================================================

	//========================================================================
	//  callback methods.
	//========================================================================

	private void OnTapOptionBack()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		
		m_data.SetBGMVolume(m_sliderBGM.value);
		m_data.SetSEVolume(m_sliderSE.value);
		m_data.SetVOVolume(m_sliderVO.value);
	}
	
	private void OnTapGiveUp()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// The popup text depends on kairoku mode, and the callback runs only on confirmation.
		PopupManager.Create<PopupYN>( "PopupYN" ).Init( GameStateManager.IsKairoku ? Localization.Get("KAIROKU_END") : Localization.Get("MISSION_GIVE_UP"), () => {
			Adv2.AdvMain.EndAdv_SpecialMission();
			Sound_Manager.SE.Stop();
		    Sound_Manager.VO.Stop();
			StartCoroutine(MissionGiveUp());
		});
		
	}

	private System.Collections.IEnumerator MissionGiveUp() {
		// Kairoku playback and missions without quest info skip the network request and go
		// straight to the home scene.
		if (GameStateManager.Mission.MstQuestInfo != null && GameStateManager.IsKairoku == false) {
			var coroutines = new System.Collections.Generic.List<System.Collections.IEnumerator>();
			coroutines.Add(MissionManager.NetGiveUpQuest());
			
			// コルーチンを順に実行.
			foreach (var coroutine in coroutines) {
				// Input stays locked while each request runs. A false result stops the loop, but
				// the scene change below happens either way.
				LockInputManager.SharedInstance.IsLock = true;
				yield return StartCoroutine(coroutine);
				LockInputManager.SharedInstance.IsLock = false;
				
				if (!(bool)coroutine.Current) {
					break;
				}
			}
		}
		
		Scenes.Change( ESceneID.eHOME );
	}
	
	private void OnTapSkip()
	{
		// The skip callback runs first if it is set; the sound and the tweens in group
		// m_twGroupCloseMenu play whether or not it is set.
		if( m_actionSkip != null ){
			
			m_actionSkip();
		}

			Sound_Manager.SE.PlaySE(ESEKind.eENTER);

			foreach( var tp in gameObject.GetComponents<TweenPosition>() ){

				 if( tp.tweenGroup == m_twGroupCloseMenu ){
					tp.PlayForward();
				}
			}
	}
	
	private void OnTapMenu()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		if( m_actionMenu != null ){
			// The skip button is passed to the menu callback.
			m_actionMenu(m_btnSkip);
		}
	}
	
	public void OnReleaseSE()
	{
		Sound_Manager.SE.PlaySE(m_seCheck);
	}
	public void OnReleaseVO()
	{
		// Plays the voice selected by m_voChara and m_voID.
		Sound_Manager.VO.PlayCharaVO(m_voChara,m_voID);
	}
}
