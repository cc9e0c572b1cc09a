/*
 * Drives scene changes: Request moves forward and RequestBack pops a history of up to ten scenes.
 * Exec runs under a back-key lock. It lets an optional callback veto the change, runs
 * scene-specific network or asset-list coroutines, and stops if one reports false. Otherwise it
 * records history, fades out, caches or destroys the outgoing SceneBase, loads the scene, and
 * calls Init or InitCache. Each request coroutine starts a NetworkManager request, waits while it
 * is busy, and yields a final bool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.UI;
using BRARIVEL;


// シーン変更処理
public class SceneChanger : MonoBehaviour {
	private static SceneChanger sInstance = null;

	public string 				m_sLoadSceneName = "Loading";			// Loadシーンで利用するシーン
	private AsyncOperation 		m_sAsyncOperation = null;
	private string 				m_sPrevScene = string.Empty;			// 前のシーン名
	/// <summary>
	/// Set only after the pre-load requests succeed, so IsExec and the busy guards cover just the
	/// fade-and-load phase.
	/// </summary>
	private bool				m_bExec = false;
	private Hashtable			m_prevOption = null;
	private List<SceneData>		m_sceneList = null;
	/// <summary>
	/// A true result cancels that change and clears the callback. A false result leaves it in place
	/// for later changes.
	/// </summary>
	private Func<string,bool>	m_changeInterrupt = null;

	/// <summary>
	/// AddComponent runs Awake at once, which assigns sInstance, so the return is non-null.
	/// </summary>
	public static SceneChanger Instance {
		get {
			if ( null == sInstance) {
				GameObject go = new GameObject();
				go.AddComponent<SceneChanger>();
			}

			return SceneChanger.sInstance;
		}
	}

	public string LoadSceneName {
		get { return m_sLoadSceneName; }
		set { m_sLoadSceneName = value; }
	}

	public float Progress {
		get {
			if( m_sAsyncOperation == null ) { return 0f;}
			return m_sAsyncOperation.progress;
		}
	}

	public string PrevScene {
		get { return m_sPrevScene; }
	}

	public bool IsExec {
		get { return m_bExec; }
	}

	void Awake() {
		sInstance = this;
		sInstance.name = this.GetType().FullName;
		DontDestroyOnLoad( gameObject );
		m_sceneList = new List<SceneData>();
	}

	/// <summary>
	/// Static: Request clears it, RequestBack sets it, and Exec reads it at its start and again
	/// after loading.
	/// </summary>
	public static bool IsSceneBack = false;	//戻るリクエストされたかフラグ

	/// <summary>
	/// 画面遷移を中断する判定処理を設定する
	/// 判定処理結果のBOOLでシーン遷移をするかを判定している。
	/// 
	/// シーン遷移処理メソッド(Request)よりも先に呼んでおかないと処理が動かないので注意
	/// 
	/// </summary>
	public static Func<string,bool> OnChangeInterruptEvent {
		set {
			var instance = SceneChanger.Instance;
			instance.m_changeInterrupt = value; 
		}
	}

	public bool Request( string sceneName, Hashtable option = null, bool isCache = false) {
		IsSceneBack = false;

		if ( m_bExec ) { return false;}
		
		StartCoroutine(Exec( sceneName,option,isCache) );
		return true;
	}


	/// <summary>
	/// Needs at least two entries. Example: [title, home, mail] becomes [title, home] and home is
	/// loaded with its saved option. No isCache flag is passed.
	/// </summary>
	public bool RequestBack() {
		IsSceneBack = true;
		if ( m_bExec ) {
			return false;
		} else if( m_sceneList.Count <= 1 ) {
			return false;
		}
		m_sceneList.RemoveAt(m_sceneList.Count-1);

		SceneData data = m_sceneList[m_sceneList.Count-1];
		StartCoroutine(Exec( data.Name,data.Option ) );
		return true;
	}

	private IEnumerator Exec( string sceneName, Hashtable option = null, bool isCache = false) {
		using( new ScopedBackkeyLock() ) {
			bool isChangingBattle = false;
			// Snapshotted because the static flag may change while this coroutine waits.
			bool isBack = IsSceneBack;

			//変更前に変更を中断するかを確認する
			if (m_changeInterrupt != null)
			{
				if (m_changeInterrupt(sceneName) == true) 
				{
					m_changeInterrupt = null;
					yield break;
				}		
			}

			// Each coroutine here must end by yielding a bool, since the loop below casts its last
			// yielded value.
			var coroutines = new List<IEnumerator>();


			if (sceneName.Equals("home"))
			{
				coroutines.AddRange(Home_Scene.GetRequestList());

				// アセットバンドルのファイル一覧を更新
				coroutines.Add(DownloadAssetBundleFileList());
			}
			else if (sceneName.Equals("mail"))
			{
				coroutines.AddRange(Screen_Mail.GetRequestList());
			}
			else if (sceneName.Equals("gacha"))
			{
				coroutines.Add(ReqCommon(new ReqGachaStatus()));
			}
			else if (sceneName.Equals("friend"))
			{
				coroutines.Add(ReqFriendList());
			}
			else if (sceneName.Equals("majin_dictionaly"))
			{
				coroutines.Add(ReqCommon(new ReqLibraryList()));
			}
			else if (sceneName.Equals("majin_exchange"))
			{
				// Outside the exchange period, a popup is shown and the change ends before any
				// fade or history update.
				if( !MasterDataManager.SharedInstance.Cache.SHOP.IsExchangeOpen( NetworkManager.ServerTime.DateTime ) ){
					// メジンカタログ交換期間外エラー
					PopupManager.Create<PopupOK>
						("PopupOKSystemError").Init(Localization.Get("SYS_ERR_EXCHANGE_OPEN_DATE"), () => {
						});
					yield break;
				}

				coroutines.Add(ReqCommon(new ReqShopList()));
			}
			else if (sceneName.Equals("weapon_test"))
			{
				coroutines.AddRange(Weapon_Scene.GetRequestList());
			}
			else if (sceneName.Equals("multiplay"))
			{
				TutorialController.TutorialStop(  TutorialDefine.CoopCreate );
				coroutines.Add(ReqFriendList());
			}
			else if (sceneName.Equals(Scenes.GetSceneName(ESceneID.eBATTLE)))
			{
				isChangingBattle = true;
				NetworkManager.ShowConnectingIconTips();
				if (GameStateManager.IsCoopPlay)
				{
				}
				else if(GameStateManager.IsPvP)
				{
					// PvPではバトルスタートが走っていないので、ここでは何もしない
				}
				else if(GameStateManager.IsSpecialMission){
					coroutines.Add(NetIndepStartQuestBattle());
				}
				else if(!GameStateManager.IsKairoku && GameStateManager.Mission.MstQuestInfo != null)
				{
					// バトルへ
					coroutines.Add(NetStartQuestBattle());
				}
			}

			// Runs the requests in order, with input locked and the connecting icon shown.
			// Afterwards, Current holds each one's last yielded value, and a false aborts the
			// change with nothing recorded or loaded.
			foreach (var current in coroutines)
			{
				NetworkManager.DisplayConnectingIcon = true;
				LockInputManager.SharedInstance.IsLock = true;
				yield return StartCoroutine(current);
				LockInputManager.SharedInstance.IsLock = false;
				NetworkManager.DisplayConnectingIcon = false;

				// 処理が止まれ
				if (!(bool)current.Current) {
					yield break;
				}
				
			}


			// Back navigation already has this scene as the newest entry. Example: an eleventh
			// forward entry drops the oldest.
			if( !isBack ) {
				m_sceneList.Add( new SceneData( sceneName,option ) );
				if( m_sceneList.Count > 10 ) {
					m_sceneList.RemoveAt(0);
				}
			}

			m_bExec = true;

			LockInputManager.SharedInstance.IsLock = true;

			// フェードアウト(フェードアウトしたまま)
			MonoSingleton<FadeManager>.instance.FadeOut(EFadeType.eFADE_NONE);
			Color color = Color.black;
			// The option table may carry a fade Color under key "0". Otherwise the fade is black.
			if( option != null && option.ContainsKey("0") ) {
				color = (Color)option["0"];
			}
			MonoSingleton<FadeManager>.instance.SetFadeData(0.5f,color);
			// Yields at least once, then waits for FadeManager to finish the 0.5 second fade.
			do { 
				//0.5f秒
				yield return true;
			} while(MonoSingleton<FadeManager>.instance.IsFade());
			
			// 会話シーンとシーン遷移の通信する遷移との被りを防ぐ
			while (NetworkManager.IsConnectingIcon)
			{
				yield return null;
			}

			// The active scene is still the outgoing one here.
			TutorialController.UpdatePoint( "SCENE_FREE_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
			// 破棄
			if( isCache ) {
				if( SceneBase.SharedInstance != null ) {
					SceneBase.SharedInstance.IsCache = true;
					SceneBase.SharedInstance.gameObject.SetActive( false );
				}
			} else if( SceneBase.SharedInstance != null ) {
				Destroy( SceneBase.SharedInstance.gameObject );
				SceneBase.SharedInstance = null;
			}

			// ロードシーンを挟まない
			m_sPrevScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			
			// Either branch continues only once the scene is loaded: the async one yields until it
			// completes, and the other waits one frame.
			if ( Application.HasProLicense() ) {
				m_sAsyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
				yield return m_sAsyncOperation;
				m_sAsyncOperation = null;
			} else {
				// 無料版はAsyncOperationは使えない
				
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
				yield return null;
			}

			if (isChangingBattle) {
				// ここでUnloadしておくとメモリに余裕が出来る(らしい)
				yield return Resources.UnloadUnusedAssets ();
			}
			
			// A root reactivated from the cache still has IsCache set, so it gets InitCache
			// instead of Init.
			if (SceneBase.SharedInstance != null) {
				if (!SceneBase.SharedInstance.IsCache) {
					SceneBase.SharedInstance.Init (option);
				} else {
					SceneBase.SharedInstance.InitCache (option);
				}
			}

			// Reads the static flag, not the snapshot.
			if( IsSceneBack) {
				if (CommonDictionary_Button.SharedInstance != null) {
					if( CommonDictionary_Button.IsOpen ) CommonDictionary_Button.SharedInstance.PopupOpen();
				}
			}
			TutorialController.UpdatePoint( "SCENE_LOAD_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
			// Cleared only after Init, so a Request made from inside Init is refused.
			m_bExec = false;
			LockInputManager.SharedInstance.ForceUnlockInput();
		}
	}

	#region Request Api
	
	/// <summary>
	/// 共通API送信処理
	/// </summary>
	/// <param name="api">通信データクラス</param>
	/// <returns>処理決定フラグ(trueなら処理を続けて良し、falseなら処理を終了する）</returns>
	private IEnumerator ReqCommon(ReqBase api)
	{
		// If OnFinishEvent never fires, isError stays false and success is reported. The wait
		// below watches NetworkManager's global busy flag.
		bool isError = false;
		api.OnFinishEvent += (isErr) => {
			isError = isErr;
		};

		NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec) {
			yield return null;
		}
		yield return !isError;
	}
	
	
	// ---------------------------------------------------------
	private IEnumerator ReqQuestList()
	{
		bool isError = false;

		var api = new ReqQuestList ();
		api.OnFinishEvent += (bError) => {
			isError = bError;
		};
		
		NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec){
			yield return null;
		}
		
		yield return !isError;
	}
	
	// ---------------------------------------------------------
	private IEnumerator ReqFriendList()
	{
		bool isError = false;
		var api = new ReqFriendList();
		api.FILTER = new int[]{ 1, 2, 3 };
		api.OFFSET = 0;
		api.LIMIT = 0;

		api.OnFinishEvent += (bError) => {
			isError = bError;
		};
		
		NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec){
			yield return null;
		}
		
		yield return !isError;
	}

	// ---------------------------------------------------------
	private IEnumerator NetIndepStartQuestBattle()
	{
		bool bError = false;

		var api = new ReqIndepBattleStart();
		api.QUEST_CN = SpecialMission.Map.Manager.Quest.CN;
		api.LOCATION_NO = SpecialMission.Map.Manager.CurrentLocationNo;
		api.DECK_NO = GameStateManager.UserData.m_deckNumber;
		api.OnFinishEvent += (error) => {
			bError = error;
		};

		NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec) {
			yield return null;
		}

		yield return !bError;
	}

	// ---------------------------------------------------------
	private IEnumerator NetStartQuestBattle()
	{
		bool isError = false;

		MstQuest.Section section = GameStateManager.Mission.GetCurMstSection();
		// A missing section or battle yields false before any request is sent, aborting the
		// change.
		if (section == null)
		{
			yield return false;
			yield break;
		}
		MstQuest.Battle battle = GameStateManager.Mission.GetCurMstQuestBattle();
		if (battle == null)
		{
			yield return false;
			yield break;
		}

		var QBS = new ReqQuestBattleStart();
		QBS.QUEST_CN = GameStateManager.Mission.MstQuestInfo.CN;
		QBS.SECTION_NO = section.NO;
		QBS.BATTLE_NO = battle.NO;
		QBS.DECK_NO = GameStateManager.UserData.m_deckNumber;
		PartyTrackManager.SendBattleEvent(QBS.QUEST_CN, QBS.SECTION_NO);

		QBS.OnFinishEvent += (isErr) => {
			isError = isErr;
		};

		NetworkManager.ConnectBy(QBS);
		while (NetworkManager.IsExec) {
			yield return null;
		}
		
		yield return !isError;
	}

	// アセットバンドルのファイル一覧を更新する
	private IEnumerator DownloadAssetBundleFileList()
	{
		// bWait clears only in the callback, so the loop lasts as long as the download.
		bool bWait = true;
		bool bError = false;
		AssetBundleManager.SharedInstance.FileListDownload( 
			(isError)=>
			{
				bWait = false;
				bError = isError;
			}
		);
		
		while (bWait) {
			yield return null;
		}

		// Both failure paths show a popup whose button goes to the reboot scene. Each yields false
		// so Exec stops; an updated file list counts as a stop too.
		if (bError)
		{
			PopupManager.Create<PopupOK>("PopupOKSystemError").Init(Localization.Get("SYS_ERR_FILE_LIST_DOWNLOAD"), () => {
				Scenes.Change("reboot", null);
			} );
			yield return false;
			yield break;
		}

		if( AssetBundleManager.IsUpdateAssetFileList )
		{
			// アセットバンドルの一覧情報を更新したので、強制的に再起動する
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_FILE_LIST_UPDATE"), () => {
				Scenes.Change("reboot", null);
			} );
			yield return false;
			yield break;
		}
		
		yield return true;
	}
	
	#endregion Request Api

	/// <summary>
	/// 画面スリープ防止の有効/無効を設定する
	/// </summary>
	public static void SetIgnoreAutoSleep(bool enable)
	{
		// Screen.sleepTimeout: 常時点灯/ -1 は点灯しっぱなし 
		Screen.sleepTimeout = enable ? -1 : -2;
	}
}

/// <summary>
/// History entry pairing a scene name with its option table, replayed by RequestBack.
/// </summary>
public class SceneData
{
	public string Name;
	public Hashtable Option;
	
	public SceneData(string name, Hashtable option)
	{
		Name = name;
		Option = option;
	}
}
