/*
 * Entry point for the home scene. GetRequestList builds the coroutines to run before the
 * transition, and Init loads the Home_Screen, tells it whether a friend option was given, fades in
 * and switches to the home BGM.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradeRel.Unity;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

/// <summary>
/// 獅子の巣
/// </summary>
public class Home_Scene : SceneBase 
{	
	/// <summary>
	/// シーン遷移前に通信しておくパケットの設定
	/// デフォルトで実行される APIHelper.ReqCommon() の直後に実行する予定
	/// </summary>
	/// <returns>The request list.</returns>
	public static List<IEnumerator> GetRequestList()
	{
		// Cleared before the batch that requests the recruit list again, so no earlier list stays
		// cached.
		NetworkManager.ResponseCache.TACTICS_RECRUIT = null;
		var list = new List<IEnumerator>();
		// クエストリスト受信を同期的にやらないと、トロフィー等を取得した時にIDが引っかからない		

		list.Add( APIHelper.ReqCommon ( new ReqBase[] {
			new ReqQuestList (), // クエストの解放などをチェックする
			new ReqUserStatus (), // ピックアップチケ更新限定ガチャ終了日時
			new ReqInventoryListItem (), // 戦術の最大戦術保有数をチェック
			new ReqTacticsRecruitList() })); // マッチング詳細は最後に評価する　
		
		if (BRARIVELApp.UserData != null)
		{
			var loginbonusTime = BRARIVELApp.UserData.LoginbonusTime;
			var diff = loginbonusTime.Subtract(NetworkManager.ServerTime);
			// The bonus is due when its time is at or before server time. For example, if the
			// bonus time is 5 minutes in the past, diff is -5 minutes and both requests are added.
			if (diff <= TimeSpan.Zero)
			{
				list.Add( APIHelper.ReqCommon<ReqLoginbonusCollect>(false));

				list.Add( APIHelper.ReqCommon<ReqNoticeList>(false));
			}
		}
		
		// The coroutines above haven't run yet, so banners come from the notice data already
		// cached when this list is built.
		if (NetworkManager.ResponseCache.NOTICE != null && 
		    NetworkManager.ResponseCache.NOTICE.BUNNER != null &&
		    NetworkManager.ResponseCache.NOTICE.BUNNER.Length > 0)
		{
			foreach( var bunnerInfo in NetworkManager.ResponseCache.NOTICE.BUNNER )
			{
				var param = new DownloadCoroutine.Params()
				{
					url = NetworkManager.CurrentAssetURL + "banner/" + bunnerInfo.ASSET_URL,
					cacheDir = CSSystem.CachesDirectoryPath,
				};
				list.Add(DownloadCoroutine.DownloadAndCacheByMD5(param));
			}		
		}
		return list;
	}

	public override void Init(Hashtable option = null)
	{
		var screenLoaderObj = UpdateScreenTop();
		bool toFriendFlag = false;
		if (option != null && option.ContainsKey("friend"))
		{
			toFriendFlag = true;
			// Clears the whole table the caller passed in, so the friend option applies to this
			// Init only.
			option.Clear();
		}
		
		(screenLoaderObj.GetComponent<Home_Screen>() as Home_Screen).Init(toFriendFlag);

		MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );

		Sound_Manager.BGM.Stop ( 0.5f );
		Sound_Manager.BGM.Play ( EBGMKind.eHOME, 0.5f, true);
	}

	public GameObject UpdateScreenTop()
	{
		return UpdateScreen( "Home_Screen" );
	}
}
