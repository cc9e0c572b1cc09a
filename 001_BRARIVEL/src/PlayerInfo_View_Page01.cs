/*
 * Fills the player info page from the app-wide user, inventory and friend data, then wires up its
 * buttons. Init must run first: it writes every label, stores the four optional tap callbacks and
 * binds the button handlers, which either forward taps to those callbacks or open popups and
 * screens. The name and one-word edits share m_popup. The tap handler creates the input popup, and
 * its confirm callback checks the text and starts an update coroutine. That coroutine destroys the
 * popup only after the server request reports success.
 */
using UnityEngine;

public class PlayerInfo_View_Page01 : UIBase {
	/// <summary>
	/// Input popup created by DidTapChangeName or DidTapChangeWord. UpdateName and UpdateOneWord
	/// destroy it after a successful update, and a new tap overwrites the reference.
	/// </summary>
	private GameObject m_popup;
	
	/// <summary>
	/// Optional callbacks passed to Init. Each handler checks for null, so a missing one makes its
	/// tap do nothing, except that the friend tap still changes scene.
	/// </summary>
	private System.Action<PlayerInfo_View_Page01> m_didTapTop;
	private System.Action<PlayerInfo_View_Page01> m_didTapItem;
	private System.Action<PlayerInfo_View_Page01> m_didTapMilitary;
	private System.Action<PlayerInfo_View_Page01> m_didTapFriend;

	public void SetPlayerInfoActive(bool flag){
		GetScript<Transform>("PlayerInfo").gameObject.SetActive (flag);
	}

	public void Init(
		System.Action<PlayerInfo_View_Page01> didTapItem = null,
		System.Action<PlayerInfo_View_Page01> didTapMilitary = null,
		System.Action<PlayerInfo_View_Page01> didTapFriend = null,
		System.Action<PlayerInfo_View_Page01> didTapTop = null
		)
	{

		GetScript<UILabel>("Lab_tuusyou/Lab_02").text	= BRARIVELApp.UserData.Name;
		GetScript<UILabel>("Lab_search/Lab_02").text	= BRARIVELApp.UserData.InviteCode;
		GetScript<UILabel>("Lab_word/Lab_02").text		= BRARIVELApp.UserData.OneWord;

		//リスト情報を表示
		UILabel labelrank			= GetScript<UILabel>("Lab_rank_score");
		UILabel labelnext			= GetScript<UILabel>("Lab_rank_next");
		UISlider progresssbar_rank	= GetScript<UISlider>("Progress Bar_rank");


		//----ランク
		labelrank.text	= BRARIVELApp.UserData.Rank.ToString();
		progresssbar_rank.value	= BRARIVELApp.UserData.ExpRate;
		labelnext.text			= BRARIVELApp.UserData.ExpDiff.ToString();
		
		//----最大値
		GetScript<UILabel>("Lab_HP/Lab_score").text			= BRARIVELApp.UserData.MaxLife.ToString();
		GetScript<UILabel>("Lab_cost/Lab_score").text		= BRARIVELApp.UserData.MaxCost.ToString();
		int num;
		// Parts and whole demons are counted together. Until the gacha tutorial is cleared, the
		// shown count is this sum minus 2: for example, 5 parts plus 3 demons shows 6/limit
		// instead of 8/limit.
		num = BRARIVELApp.InventoryData.DemonPartsList.Count + BRARIVELApp.InventoryData.DemonList.Count; 
		if((TutorialController.IsClear(BRARIVEL.TutorialDefine.Gacha))){
			GetScript<UILabel>("Lab_majin/Lab_score").text		= num + "/" + BRARIVELApp.InventoryData.DemonLimit;
		}else{
			GetScript<UILabel>("Lab_majin/Lab_score").text		= (num-2) + "/" + BRARIVELApp.InventoryData.DemonLimit;
		}

		// A null friend list is shown as 0 instead of being dereferenced.
		num	= ((BRARIVELApp.FriendData.LIST != null) ? BRARIVELApp.FriendData.LIST.Length : 0);
		GetScript<UILabel>("Lab_friend/Lab_score").text		= num + "/" + BRARIVELApp.FriendData.LIMIT;
		GetScript<UILabel>("Lab_wepon/Lab_score").text		= BRARIVELApp.InventoryData.WeaponList.Count + "/" + BRARIVELApp.InventoryData.WeaponLimit;
		GetScript<UILabel>("Lab_item/Lab_score").text		= BRARIVELApp.InventoryData.ItemCount + "/" + BRARIVELApp.InventoryData.ItemLimit;

		GetScript<UILabel>("Lab_01_pay").text	= BRARIVELApp.InventoryData.ChargedSephirah.ToString();
		GetScript<UILabel>("Lab_01_free").text	= BRARIVELApp.InventoryData.FreeSephirah.ToString();
		
		GetScript<UILabel>("Lab_02_score").text	= BRARIVELApp.InventoryData.Yen.ToString();
		GetScript<UILabel>("Lab_03_score").text	= BRARIVELApp.InventoryData.Exploit.ToString();
		GetScript<UILabel>("Lab_04_score").text	= BRARIVELApp.InventoryData.ScrapIron.ToString();


		//戦績

		GetScript<UILabel>("Lab_01_senseki/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.CoopJoinTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_01_senseki/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopJoinTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_02_senseki/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.CoopFirstTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_02_senseki/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopFirstTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_03_senseki/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.CoopSecondTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_03_senseki/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopSecondTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_04_senseki/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.CoopThirdTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_04_senseki/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopThirdTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_05_senseki/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.CoopForthTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_05_senseki/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopForthTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_06_bukou/Lab_score").text	= Mathf.Clamp(BRARIVELApp.UserData.CoopMilitaryExploits,0,999999999).ToString();


		//模擬演習戦績

		GetScript<UILabel>("Lab_01_mogi/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.PVPStartTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_01_mogi/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.PVPStartTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_02_mogi/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.PVPWinTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_02_mogi/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.PVPWinTimes,0,999999999).ToString();
		
		GetScript<UILabel>("Lab_03_mogi/Lab_03").gameObject.SetActive(BRARIVELApp.UserData.PVPLoseTimes.ToString().Length>=10 );
		GetScript<UILabel>("Lab_03_mogi/Lab_02").text	= Mathf.Clamp(BRARIVELApp.UserData.PVPLoseTimes,0,999999999).ToString();

		
		// ---
		// じいちゃんの占いを表示
		var s = BRARIVELApp.UserData.BenedictionDetail;
		if( !string.IsNullOrEmpty( s ) ){
			GetScript<Transform>("sprite_uranai").gameObject.SetActive( true );
			GetScript<UILabel>("sprite_uranai/PGM_kouka").text = s;
		}

		m_didTapItem			= didTapItem;
		m_didTapMilitary		= didTapMilitary;
		m_didTapFriend			= didTapFriend;
		m_didTapTop				= didTapTop;
		
		// EventDelegate.Set replaces the existing handler list, so calling Init again rebinds the
		// buttons without stacking listeners.
		EventDelegate.Set(GetScript<UIButton>("Btn_item").onClick, DidTapItem);
		EventDelegate.Set(GetScript<UIButton>("Btn_Medal").onClick, DidTapMedal);
		EventDelegate.Set(GetScript<UIButton>("Btn_set_up").onClick, () => DidTapSetup());
		EventDelegate.Set(GetScript<UIButton>("Btn_friend").onClick, DidTapFriend);
		EventDelegate.Set(GetScript<UIButton>("Btn_info_top").onClick, DidTapTop);
		EventDelegate.Set(GetScript<UIButton>("btn_Change_name").onClick, DidTapChangeName);
		EventDelegate.Set(GetScript<UIButton>("btn_Change_word").onClick, DidTapChangeWord);

		//----------------これ無いと、効果音がならない
		GetScript<UIToggle>("Btn_info_top").group	= 1001;	//プレイヤー情報
		GetScript<UIToggle>("Btn_item").group		= 1001;	//アイテム
		GetScript<UIToggle>("Btn_Medal").group		= 1001;	//勲章
		//--------------------------------------------

		
		GetScript<Transform>("info_score").gameObject.SetActive( BRARIVELApp.FriendData.RECIEVE.COUNT > 0);
		GetScript<UILabel>("info_score/Lab_score").text	= BRARIVELApp.FriendData.RECIEVE.COUNT.ToString();

		// Counts medal list items under the home screen's medal object, inactive ones included,
		// and subtracts the number of locally stored achievement entries. A positive difference,
		// such as 12 items against 10 entries giving 2, shows both new markers.
		var list = new System.Collections.Generic.List<PlayerInfo_Listitem_kunsho>( Home_Screen.SharedInstance.m_MedalObject.GetComponentsInChildren<PlayerInfo_Listitem_kunsho>( true ) );
		int count = list.Count;
		int num2 = count - BRARIVELApp.LocalAchieveData.GetAchieveCNArray().Length;
		GetScript<Transform>("info_score_m").gameObject.SetActive(num2 > 0);
		GetScript<Transform>("home_info_new").gameObject.SetActive(num2 > 0);
	}

	/// <summary>
	/// Forwards to the top-tab callback unless the top toggle already reads as selected.
	/// </summary>
	private void DidTapTop(){
		if( GetScript<UIToggle>("Btn_info_top").value ){
			return;
		}

		if( m_didTapTop != null ){
			m_didTapTop(this);
		}
	}

	/// <summary>
	/// エイリアスを変更する
	/// </summary>
	void DidTapChangeNameYes( popup_input_set s ){
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	
		// 入力がないでやんの
		if ( string.IsNullOrEmpty ( s.Input ))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get( "HOME_PLAYER_NOT_INPUT_ALIAS" ), ()=>{}, true);
		} else {
			// 全角チェック
			bool isZenkaku = true;
			// The alias is rejected if any single character falls in 0x20–0x7F, which is ASCII
			// space through DEL. Only text made entirely of characters outside that range passes.
			foreach (char uniChar in s.Input)
			{
				if (System.Text.RegularExpressions.Regex.IsMatch(uniChar.ToString(), "^[\\x20-\\x7F]+$"))
				{
					isZenkaku = false;
					break;
				}
			}
			if ( ! isZenkaku ){
				{
					PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get( "HOME_PLAYER_INPUT_ZENKAKU" ), ()=>{}, true);
				}
			} else {
				StartCoroutine( UpdateName ( s.Input ));
			}
		}
	}
	
	/// <summary>
	/// Sends the new name to the server while input is locked. Only if the request coroutine's last
	/// yielded value is true does it update the label and destroy the popup; otherwise the popup is
	/// left as it is.
	/// </summary>
	System.Collections.IEnumerator UpdateName( string name ){
		// 通信中は入力ロック
		LockInputManager.SharedInstance.IsLock = true;
		
		var coroutine = APIHelper.ReqUserNameUpdate( name );
		yield return StartCoroutine( coroutine );
		
		// Input is unlocked before the result is checked, so a failed request never leaves input
		// locked.
		LockInputManager.SharedInstance.IsLock = false;
		
		// The cast requires the API coroutine's final yielded value to be a bool.
		var flag = (bool)coroutine.Current;
		if( !flag ) yield break;
		
		GetScript<UILabel>("Lab_tuusyou/Lab_02").text = name;
		
		if( m_popup != null ) Destroy( m_popup );
	}
	


	private void DidTapChangeName(){

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// 変更用ポップアップの表示
		m_popup = InstantiatePrefab( gameObject, "popup_input_set" );
		m_popup.GetComponent<popup_input_set>().SetAlias( DidTapChangeNameYes,null,false );
	}
	
	
	/// <summary>
	/// 合言葉を変更する
	/// </summary>
	void DidTapChangeWordYes( popup_input_set s ){
		// 入力がないでやんの
		if ( string.IsNullOrEmpty ( s.Input ))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get( "HOME_PLAYER_NOT_INPUT_ONEWORD" ), ()=>{}, true);
		} else {
			// Unlike the alias path, the one word is only checked for being empty, with no
			// character-range test and no sound.
			StartCoroutine( UpdateOneWord( s.Input ) );
		}
	}
	
	/// <summary>
	/// Uses the same lock, request, unlock and result-check sequence as UpdateName, but writes the
	/// one-word label instead.
	/// </summary>
	System.Collections.IEnumerator UpdateOneWord( string oneword ){
		// 通信中は入力ロック
		LockInputManager.SharedInstance.IsLock = true;
		
		var coroutine = APIHelper.ReqUserOneWordUpdate( oneword );
		yield return StartCoroutine( coroutine );
		
		LockInputManager.SharedInstance.IsLock = false;
		
		var flag = (bool)coroutine.Current;
		if( !flag ) yield break;

		GetScript<UILabel>("Lab_word/Lab_02").text = oneword;
		
		if( m_popup != null ) Destroy( m_popup );
	}

	private void DidTapChangeWord(){
		
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		
		m_popup = InstantiatePrefab( gameObject, "popup_input_set" );
		m_popup.GetComponent<popup_input_set>().SetOneWord( DidTapChangeWordYes,null,false);
	}

	/// <summary>
	/// Passing false for seflag skips the tap sound. The setup screen is created with no parent,
	/// and the player info screen object is deactivated.
	/// </summary>
	public void DidTapSetup( bool seflag = true){

		if( seflag )
			Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		var obj = InstantiatePrefab( null, "Setup_Screen" );
		obj.GetComponent<Setup_Screen>().Init();
		
		PlayerInfo_Screen.SharedInstance.gameObject.SetActive (false);

	}

	/// <summary>
	/// The item and medal handlers follow the DidTapTop pattern: they skip the callback when their
	/// toggle already reads true.
	/// </summary>
	private void DidTapItem(){
		if( GetScript<UIToggle>("Btn_item").value ){
			return;
		}

		if( m_didTapItem != null ){
			m_didTapItem(this);
		}
	}
	
	private void DidTapMedal(){
		if(  GetScript<UIToggle>("Btn_Medal").value ){
			return;
		}
		
		if( m_didTapMilitary != null ){
			m_didTapMilitary(this);
		}
	}

	/// <summary>
	/// Unlike the tab handlers, this one has no toggle check. It calls the callback if one was
	/// given, then plays the sound and switches to the friend scene either way.
	/// </summary>
	private void DidTapFriend(){
		if( m_didTapFriend != null ){
			m_didTapFriend(this);
		}

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		Scenes.Change( "friend" );
	}
}
