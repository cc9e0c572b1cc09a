/*
 * Keeps the home screen's action point (AP) panel in step with BRARIVELApp.UserData. While state
 * is IDLE, Update redraws the bar, timer, AP count, stock label and recovery button every frame;
 * PlayAnime takes over the bar and count while it drains them. Recovery costs come from the master
 * ActionData list for the recovery request, where index COFFEE holds a junk-item cost and index
 * SEPHIRA holds an item cost. CheckNeeds tests the inventory against one of these costs, and a
 * confirmation popup then starts RecoveryAP. CheckApMultiPlay makes the same choice for a given AP
 * cost and reports the outcome through a callback.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BradeRel.Unity;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using LitJson;

public class APManager : UIBase 
{
	/// <summary>
	/// Indexes into the ActionData list for the recovery request, used by CheckNeeds and by both
	/// recovery flows.
	/// </summary>
	public static int COFFEE       = 0;
	public static int SEPHIRA      = 1;

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static APManager SharedInstance;
	public bool IsEnableRecovery { get; set; }

	/// <summary>
	/// Local clock time recorded when the app pauses and read again on resume.
	/// </summary>
	DateTime stopTime;

	void Awake()
	{
		SharedInstance = this;
		IsEnableRecovery = true;
	}

	void Start()
	{
		// The max label is written only once here, while UpdateDisplay keeps refreshing the other
		// labels.
		UpdateDisplay ();

		// 最大行動力
		GetScript<UILabel>("Lab_AP_score_set/Lab_MAX").text = BRARIVELApp.UserData.MaxAP.ToString();

		// リカバリーイベント
		EventDelegate.Set (GetScript<UIButton>("Btn_AP_recovery").onClick, OnAPRecovery);
	}

	public IEnumerator PlayAnime(MissionInfo mi )
	{
		return PlayAnime( mi.AP );
	}

	private enum State
	{
		IDLE,
		PLAY_START,
		PLAYING,
		PLAY_END,
	}

	/// <summary>
	/// Update calls UpdateDisplay only in IDLE, so once PlayAnime moves to another state the
	/// per-frame refresh no longer overwrites the animated bar and label.
	/// </summary>
	State state = State.IDLE;

	/// <summary>
	/// AP消費の演出
	/// </summary>
	/// <returns>The anime.</returns>
	/// <param name="useAp">Use ap.</param>
	public IEnumerator PlayAnime( int useAp )
	{
		state = State.PLAY_START;

		float culDif = 0;
		GetScript<UIProgressBar> ("Progress Bar_AP_set/Progress Bar").value = BRARIVELApp. UserData.APRate;

		// Target bar value after spending. With MaxAP 100, CurrentAP 50 and useAp 10, it is 0.4;
		// diff is 10 / 6000 ≈ 0.00167, so the bar needs about 60 steps to fall by 0.1.
		float dest = ( BRARIVELApp.UserData.CurrentAP - useAp ) / (float)BRARIVELApp.UserData.MaxAP;
		float diff = useAp / ( 60f * BRARIVELApp.UserData.MaxAP );

		state = State.PLAYING;

		while( GetScript<UIProgressBar> ("Progress Bar_AP_set/Progress Bar").value > 0 &&
			  GetScript<UIProgressBar> ("Progress Bar_AP_set/Progress Bar").value >= dest
		)
		{
			GetScript<UIProgressBar> ("Progress Bar_AP_set/Progress Bar").value -= diff;
			// Each step adds diff × MaxAP, which is useAp / 60, so the shown count falls by useAp
			// over about 60 steps; the integer cast rounds the running total down.
			culDif += ( diff * BRARIVELApp.UserData.MaxAP );

			GetScript<UILabel> ("Lab_AP_score_set/Lab_act_point").text = ( BRARIVELApp.UserData.CurrentAP - (int)culDif ).ToString ();
			// Each step waits at least 0.01 s, so the drain takes roughly 60 steps' worth of
			// frames whatever the AP amount.
			yield return new WaitForSeconds(0.01f);

			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// the coroutine stops if the panel is destroyed during the wait.
			if( this == null) { yield break; }
		}

		// Writes the exact final count, because the stepped total can stop short of it or go past
		// it; UserData itself is not changed here.
		GetScript<UILabel>("Lab_AP_score_set/Lab_act_point").text = ( BRARIVELApp.UserData.CurrentAP - useAp ).ToString();
		state = State.PLAY_END;
	}

	/// <summary>
	/// APリカバー
	/// </summary>
	void OnAPRecovery()
	{
		// Banner scrolling stays stopped while the popup is open; each cancel path and a
		// successful RecoveryAP resume it.
		ScrollBanner.Stop ();

		// APREcoveryを取得するため使ってないAPIコール
		var req = new BRARIVEL.Net.ReqUserRecoveryAp () ;
		List<ActionData> actionDataList = BRARIVEL.Net.Master.MasterDataManager.Master.ACTION.GetActionData ( req.ApiName() );
		var junkData = BRARIVELApp.InventoryData.GetJunkDataFromCN ( actionDataList[COFFEE].JunkDataList[0].CN );

		// 珈琲の判定
		bool isNeedCoffee = CheckNeeds( COFFEE );
		// When the inventory covers the junk-item cost, the popup offers that item; otherwise the
		// item-cost (SEPHIRA) path is offered.
		if( isNeedCoffee ) {
			var param = new PopupYNTokumu02.Params ();
			param.buyFlagInHome	 = true;
			param.AP = BRARIVELApp.UserData.CurrentAP;
			param.APAfter = BRARIVELApp.UserData.MaxAP;
			// The held count for CN 40014 is shown as coffeeBefore, the same CN that UpdateDisplay
			// uses for the stock label.
			param.coffeeBefore = BRARIVELApp.InventoryData.GetJunkDataCountFromCN ( 40014 );

			// コーヒー数が0の場合
			PopupManager.Create<PopupYNTokumu02> ("PopupYNAP").SetForButton (
				string.Format (Localization.Get ("HOME_AP_RUNOUT_BUTTON"), junkData.Name),
				param,
				()=> { 
					// 回復したアイテム
					StartCoroutine( RecoveryAP ( new long[] { junkData.ID }, null ));
					BRARIVELApp.BillingTrackingManager.SendUseCoffee();
				},
				()=> { ScrollBanner.Resume(); }
			);
		} else {
			var iVal = actionDataList[SEPHIRA].ItemDataList[0].Count;
			int sephiraCN = actionDataList[SEPHIRA].ItemDataList[0].CN;
			junkData = actionDataList[COFFEE].JunkDataList[0];

			var itemData = new ItemData (sephiraCN, 1);

			var param = new PopupYNTokumu02.Params ();
			param.AP = BRARIVELApp.UserData.CurrentAP;
			param.APAfter = BRARIVELApp.UserData.MaxAP;
			param.buyFlagInHome = true;
			param.buyFlag = true;
			param.sephiraBefore = BRARIVELApp.InventoryData.Sephirah;
			// Clamped at 0 so the popup never shows a negative balance after paying iVal.
			param.sephiraAfter = Mathf.Max(0,BRARIVELApp.InventoryData.Sephirah - iVal);

			PopupManager.Create<PopupYNTokumu02>("PopupYNAP").SetForButton (
				string.Format (Localization.Get ("HOME_AP_FORMAT_BUTTON"), junkData.Name ),
				param
				, () => {
					// The cost is checked again on confirm. If it is still short, the purchase
					// popup opens; when that closes, recovery runs if the balance now covers the
					// cost, or else the whole choice is offered again.
					if ( !CheckNeeds( SEPHIRA )) {
						Purchase_Popup.Open( ()=> {
							if( CheckNeeds( SEPHIRA )) {
								StartCoroutine( RecoveryAP( null, new int[] { sephiraCN }));
							}
							else{ OnAPRecovery(); }
							ScrollBanner.Resume();
						});
					} else {
						StartCoroutine( RecoveryAP( null, new int[] { sephiraCN } ));
					}
				}
				,()=> { ScrollBanner.Resume(); } );
		}
	}

	IEnumerator RecoveryAP( long[] ids, int[] cns, Action<bool> callback = null )
	{
		// Input stays locked for the whole request and is unlocked before the result is checked,
		// so a failure also releases it.
		LockInputManager.SharedInstance.IsLock = true;
		var coroutine = APIHelper.ReqUserRecoveryAp(cns, ids);
		yield return StartCoroutine( coroutine );
		LockInputManager.SharedInstance.IsLock = false; 
		
		// Current holds the last value the request coroutine yielded, which is read as the success
		// flag; on failure the display and banner are left as they are.
		if ( !(bool)coroutine.Current )
		{
			if (callback != null) callback(false);
			yield break;
		}
	
		UpdateDisplay ();
		ScrollBanner.Resume ();

		if (callback != null) callback(true);
	}

	/// <summary>
	/// Reads everything from UserData and InventoryData. The recovery button is enabled only when
	/// IsEnableRecovery is set and AP is below its maximum.
	/// </summary>
	void UpdateDisplay()
	{
		// プログレスバー
		GetScript<UIProgressBar> ("Progress Bar_AP_set/Progress Bar").value = BRARIVELApp.UserData.APRate;

		// 残り時間
		GetScript<UILabel>("Lab_AP_time/Lab_time").text = BRARIVELApp.UserData.APTimeText;

		// 行動ポイント
		GetScript<UILabel>("Lab_AP_score_set/Lab_act_point").text = BRARIVELApp.UserData.CurrentAP.ToString();

		// ボタン
		GetScript<UIButton>("Btn_AP_recovery").isEnabled = IsEnableRecovery && !(BRARIVELApp.UserData.MaxAP == BRARIVELApp.UserData.CurrentAP );

		GetScript<UILabel>( "Lab_stock" ).text =  BRARIVELApp.InventoryData.GetJunkDataCountFromCN( 40014 ).ToString();
	}

	public void CheckApMultiPlay( int useAp, Action<bool> callback )
	{
		// If there is already enough AP, success is reported at once without any popup.
		if( BRARIVELApp.UserData.CurrentAP >= useAp )
		{
			if( callback != null ) { callback(true); }
			return;
		}
		
		// APREcoveryを取得するため使ってないAPIコール
		var req = new BRARIVEL.Net.ReqUserRecoveryAp () ;
		List<ActionData> actionDataList = BRARIVEL.Net.Master.MasterDataManager.Master.ACTION.GetActionData ( req.ApiName() );
		var junkData = BRARIVELApp.InventoryData.GetJunkDataFromCN ( actionDataList[COFFEE].JunkDataList[0].CN );
		
		// 珈琲の判定
		bool isNeedCoffee = CheckNeeds( COFFEE );
		if( isNeedCoffee ) {
			var param = new PopupYNTokumu02.Params ();
			param.AP = BRARIVELApp.UserData.CurrentAP;
			param.APAfter = BRARIVELApp.UserData.MaxAP;
			param.useAP = useAp;
			param.coffeeBefore = BRARIVELApp.InventoryData.GetJunkDataCountFromCN ( 40014 );
			
			// コーヒー数が0の場合
			PopupManager.Create<PopupYNTokumu02> ("PopupYNTokumu02").Set (
				string.Format (Localization.Get ("HOME_AP_RUNOUT"), junkData.Name),
				param,
				()=> { 
					// 回復したアイテム
					StartCoroutine( RecoveryAP ( new long[] { junkData.ID }, null, callback ));
					BRARIVELApp.BillingTrackingManager.SendUseCoffee();
				},
				()=> {
					if( callback != null ) { callback(false); }
				}
			);
		} else {
			var iVal = actionDataList[SEPHIRA].ItemDataList[0].Count;
			int sephiraCN = actionDataList[SEPHIRA].ItemDataList[0].CN;
			junkData = actionDataList[COFFEE].JunkDataList[0];
			
			var itemData = new ItemData (sephiraCN, 1);
			
			var param = new PopupYNTokumu02.Params ();
			param.AP = BRARIVELApp.UserData.CurrentAP;
			param.APAfter = BRARIVELApp.UserData.MaxAP;
			param.useAP = useAp;
			param.buyFlag = true;
			param.sephiraBefore = BRARIVELApp.InventoryData.Sephirah;
			param.sephiraAfter = Mathf.Max(0,BRARIVELApp.InventoryData.Sephirah - iVal);
			
			PopupManager.Create<PopupYNTokumu02>("PopupYNTokumu02").Set (
				string.Format (Localization.Get ("HOME_AP_FORMAT"), junkData.Name ),
				param
				, () => {
					if ( !CheckNeeds( SEPHIRA )) {
						// While connected to Photon, the purchase flow is not offered; an OK popup
						// explains the shortage and the callback receives false.
						if( PhotonNetwork.connected ) {
							PopupManager.Create<PopupOK>( "PopupOK" ).Init(Localization.Get ( "PVP_ANNOUNCE_NO_SEPHIRA" ), ()=>{ 
								if( callback != null ){ 
									callback( false );
								}
							} , true );
						} else {
							Purchase_Popup.Open( ()=> {
								if( CheckNeeds( SEPHIRA )) {
									StartCoroutine( RecoveryAP( null, new int[] { sephiraCN }, callback ));
								}
								else {
									// Reopens the home recovery flow, not CheckApMultiPlay, after
									// a purchase that still leaves the balance short.
									OnAPRecovery();
								}
							});
						}
					} else {
						StartCoroutine( RecoveryAP( null, new int[] { sephiraCN }, callback ));
					}
				}
				,()=> { 
					if( callback != null ){ 
						callback( false );
					}					
				} );
		}
	}

	void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus ) {
			stopTime = DateTime.Now;
		} else {
			var diff = ( DateTime.Now - stopTime ).TotalSeconds;
			// Elapsed local time since the pause goes to UpdateRecoveryAP, so AP recovered in the
			// background appears when the display refreshes.
			BRARIVELApp.UserData.UpdateRecoveryAP( ( DateTime.Now - stopTime ).TotalSeconds );
			UpdateDisplay();
		}
	}

	/// <summary>
	/// なんらかのパケットでサーバー側の時刻を補正
	/// </summary>
	public static void SyncTime( Action<bool> callback )
	{
		// Sends a friend-list request with filter {1, 2, 3}, offset 0 and limit 0. The caller's
		// callback is attached to its finish event, so it runs when the request completes.
		var req = new ReqFriendList();
		req.FILTER = new[] {1, 2, 3};
		req.OFFSET = 0;
		req.LIMIT = 0;

		req.OnFinishEvent += callback;

		NetworkManager.ConnectBy( req );
	}

	/// <summary>
	/// Returns false at the first requirement the inventory doesn't cover. Returns true when every
	/// item and junk requirement is met, including when both lists are empty.
	/// </summary>
	public static bool CheckNeeds( int index )
	{
		var req = new ReqUserRecoveryAp () ;
		List<ActionData> actionDataList = BRARIVEL.Net.Master.MasterDataManager.Master.ACTION.GetActionData ( req.ApiName() );

		// 行動ポイントの必要素材
		CSDebug.Assert (0 <= index && index < actionDataList.Count, null);

		ActionData actionData = actionDataList[index];
		var itemDataList = actionData.ItemDataList;
		var junkDataList = actionData.JunkDataList;
		
		// 回復に必要な素材が足りるかチェック
		foreach (var d in itemDataList)
		{
			var curItemCount = BRARIVELApp.InventoryData.GetItemCountFromAliasCN(d.CN);	// キャラクター素材はエイリアスCNで保有数をチェックする必要あり（コスト重複のCN問題）
			if( d.Count > curItemCount ) { return false; }
		}
		// Junk requirements are counted by plain CN, unlike the items above.
		foreach (var d in junkDataList)
		{
			var curJunkCount = BRARIVELApp.InventoryData.GetJunkDataCountFromCN(d.CN);
			if( d.Count > curJunkCount )
			{
				return false;
			}
		}
		return true;
	}



	/// <summary>
	/// Only IDLE does any work; the other states let PlayAnime suspend the per-frame refresh.
	/// </summary>
	void Update()
	{
		switch (state) {
			case State.IDLE:
				UpdateDisplay(); break;
			case State.PLAY_START:
				break;
			case State.PLAYING:
				break;
			case State.PLAY_END:
				break;
			default:break;
		}
	}
}
