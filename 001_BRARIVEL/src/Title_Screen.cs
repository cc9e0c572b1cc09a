/*
 * Runs the title screen: it wires its buttons and, on a start tap, runs a fixed chain of startup
 * coroutines one after another. Each step's last yielded value is a bool success flag, read
 * through Current, and the first false sends the game to the "reboot" scene. After the chain, a
 * batch of user-data requests runs while asset bundles are queued, and the player is asked to
 * confirm any pending download. The flow then waits for the batch and enters the tutorial or home.
 * m_IsTapLock and LockInputManager keep input from starting the flow twice. DownloadAssetsAll is a
 * variant that queues every bundle and always ends by rebooting.
 */
#define _CS_ENABLE_CONSOLE_LOG_
using UnityEngine;
using System;
using System.Collections;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BradeRel.Unity;

public class Title_Screen : UIBase
{
	public static Title_Screen SharedInstance;

	public UnityEngine.AudioClip SE_Start;
	/// <summary>
	/// Set by the first start tap so that later taps are ignored. It is cleared only on the
	/// download-failure branch of GameStart.
	/// </summary>
	bool m_IsTapLock = false;

	/// <summary>
	/// The button is looked up by name on every access and may be null, so each caller checks it.
	/// </summary>
	public UIButton GoogleButton { get { return GetScript<UIButton>( "PGM_google" ); } }

	void Awake ()
	{
		// Only the first instance is kept as SharedInstance. Any later one destroys its own
		// GameObject.
		if(SharedInstance != null) {
			UnityEngine.Object.Destroy( gameObject );
			return;
		}
		SharedInstance = this;
	}

	IEnumerator Start ()
	{
		CSDebug.Log( "Title screen start." );

		UIButton btnStart = GetScript<UIButton>( "btn_start" );
		EventDelegate.Add( btnStart.onClick, DidTapStart );

		var opening = GetScript<UIButton>( "PGM_opening" );
		// The opening button is hidden, but its handler is still attached in case the button is
		// shown again.
		opening.gameObject.SetActive( false );
		EventDelegate.Add( opening.onClick, DidTapOpening );


		EventDelegate.Add( this.GetScript<UIButton>( "PGM_news" ).onClick, DidTapNews );
		EventDelegate.Add( this.GetScript<UIButton>( "PGM_transfer" ).onClick, DidTapTransfer );
		EventDelegate.Add( this.GetScript<UIButton>( "PGM_cache" ).onClick, DidTapCache );

		var button = GoogleButton;
		if(button != null) {
			// A player who is already signed in gets a disabled button instead of a click handler.
			if(GameService.IsAuthenticated) {
				button.isEnabled = false;
			} else {
				EventDelegate.Add( button.onClick, DidTapGoogleLogin );
			}
		}

		yield break;
	}

	void DidTapStart()
	{
		if(m_IsTapLock) {
			return;
		}
		m_IsTapLock = true;
		Sound_Manager.SE.Play( SE_Start, false, 0.0f );
		// GameStart is started from the tween's completion callback, so the startup requests begin
		// only after the animation ends.
		UITweenController tween = gameObject.AddComponent<UITweenController>();
		tween.Play( 1, () => {
			StartCoroutine( GameStart() );
		} );
	}

	void DidTapDownloadAssetsAll()
	{
		m_IsTapLock = true;
		Sound_Manager.SE.Play( SE_Start, false, 0.0f );
		UITweenController tween = gameObject.AddComponent<UITweenController>();
		tween.Play( 1, () => {
			StartCoroutine( DownloadAssetsAll() );
		} );
	}

	void DidTapOpening()
	{
	}

	void DidTapNews()
	{
		StartCoroutine(DownloadURL());
	}

	IEnumerator DownloadURL()
	{
		// Input is locked only for the request. It is unlocked before the result is checked, so a
		// failed request also releases input.
		LockInputManager.SharedInstance.IsLock = true;
		IEnumerator coroutine = APIHelper.ReqCommon<ReqUrlList>( false);
		yield return StartCoroutine(coroutine);
		LockInputManager.SharedInstance.IsLock = false;

		// The last value the request coroutine yielded is its success flag. On failure, no page
		// opens.
		if(!( bool )coroutine.Current) {
			yield break;
		}

		// The news address is looked up under "WEB_NEWS" in the network response cache.
		WebView.Open( NetworkManager.ResponseCache.URL.GetURL( "WEB_NEWS" ), null, null );
	}

	void DidTapTransfer()
	{
		GameObject obj = InstantiatePrefab( gameObject, "Setup_TakeoverCode" );
		Setup_TakeoverCode s = obj.GetComponent<Setup_TakeoverCode>();
		s.Init( false );
	}

	void DidTapCache()
	{
		// On yes, the local asset list and all master data are deleted, then a result popup is
		// shown. On no, nothing happens.
		var popup = PopupManager.Create<PopupYN>( "PopupYN" );
		popup.Init( Localization.Get( "CACHE_CLEAR_CONFIRM" ), () => {
			BRARIVELApp.SharedInstance.DeleteLocalAssetList();
			MasterDataManager.SharedInstance.DebugDeleteAllMasterData();

			PopupManager.Create<PopupOK>( "PopupOK" ).Init(
				Localization.Get( "CACHE_CLEAR_RESULT" ), () => {
				},
				true );
		}, () => {
		}, false );
	}

	void DidTapGoogleLogin()
	{
		// Taps are ignored while a sign-in is still in progress.
		if(GameService.IsAuthenticating) {
			return;
		}
		Sound_Manager.SE.PlaySE( ESEKind.eENTER, false, 0.0f );
		GameService.SignIn( ( bool success ) => {
			// The button is disabled only after a successful sign-in. A failed sign-in leaves it
			// enabled so the player can retry.
			if(success) {
				var button = GoogleButton;
				if(button != null) {
					button.isEnabled = false;
				}
			}
		} );
	}

	IEnumerator GameStart()
	{
		ReqServerGetPath ApiServerGetPath = new ReqServerGetPath();
		ApiServerGetPath.PLATFORM = NetSysDefine.PlatformID;
		ReqUrlList ApiUrlList = new ReqUrlList();
		ApiUrlList.PLATFORM = NetSysDefine.PlatformID;
		// Building these arrays only creates the iterators. No request runs until each one is
		// handed to StartCoroutine in the loop below.
		IEnumerator[] startUpProcesses = {
			ReqCommon(ApiServerGetPath),
			ReqCommon(ApiUrlList),
			ServerStatus(),
			UserCreate(),
			GameLogin(),
			DownloadMasterData(),
			DownloadAssetBundleFileList(),
			AssetManagerBoot( new string[] {
				"System/LevelDefineManager",
				"System/LocalizeManager",
				"System/AttackManager",
				"System/MajinSettingManager",
				"System/CharaMotionDefineManager",
				"System/AdvFxDefineManager",
				"System/AdvSkyDefineManager",
				"System/SeDefineManager"
			} )
		};
		// The batch of user-data requests is built here but started only after the whole startup
		// chain succeeds.
		IEnumerator requestProcess = APIHelper.ReqCommon( new ReqBase[] {
			new ReqDeckList(),
			new ReqLibraryList(),
			new ReqInventoryListItem(),
			new ReqInventoryListDemon(),
			new ReqInventoryListWeapon(),
			new ReqInventoryListMaterial(),
			new ReqInventoryListJunk(),
			new ReqQuestList(),
			new ReqTutorialList(),
			new ReqNoticeList(),
			new ReqEventList(),
			new ReqAchieveList(),
			new ReqLoginbonusCollect()
			} );

		NetworkManager.DisplayConnectingIcon = true;
		NetworkManager.IsPercent = true;
		// The limit counts 8 startup steps plus 1 for the batch request, which gives 9.
		// CountPercent runs once after each step and once after the batch.
		NetworkManager.PercentLimit = startUpProcesses.Length + 1;
		LockInputManager.SharedInstance.IsLock = true;
		for(int i = 0; i < startUpProcesses.Length; ++i) {
			IEnumerator process = startUpProcesses[i];
			yield return StartCoroutine( process );
			// On a failed step, input is unlocked and the icon hidden before switching to reboot,
			// so the next scene starts unlocked.
			if(!( bool )process.Current) {
				LockInputManager.SharedInstance.IsLock = false;
				NetworkManager.HideConnectingIcon();
				Scenes.Change( "reboot", null, false ); // as no loading
				yield break;
			}
			CountPercent();
		}

		// The batch requests run alongside the bundle queueing below, and both are awaited later.
		Coroutine requestCoroutine = StartCoroutine( requestProcess );
		AssetBundleManager.LoadRequests( new string[] {
			"System/",
			"Sound/SE/",
			"Sound/VO/",
			"Sound/BGM/",
			"Majin/",
			"Adv2/BG/",
			"Adv2/Live2D/",
			"Adv2/Effect/",
			"Adv2/ImageEffect/",
			"Coop/BG/",
			"SpecialMission/MapBG/"
		}, AssetBundleManager.Priority.High );
		// The pending download size is measured after queueing. When it is above zero, the batch
		// must finish before the download prompt appears.
		int AllDownloadSize = AssetBundleManager.SharedInstance.GetDownloadSize();
		if(AllDownloadSize > 0) {
			yield return requestCoroutine;
			if(!( bool )requestProcess.Current) {
				Scenes.Change( "reboot", null, false );
				yield break;
			}
			IEnumerator downloadProcess = DownloadAssets( AllDownloadSize );
			yield return StartCoroutine( downloadProcess );
			if(!( bool )downloadProcess.Current) {
				LockInputManager.SharedInstance.IsLock = false;
				// The tap lock is released here so the player can press start again.
				m_IsTapLock = false;
				yield break;
			}
		}
		NetworkManager.DisplayConnectingIcon = true;

		// Tutorial button locks, the next-point marker and the scene interrupt hook are reset
		// before leaving the title.
		TutorialHomeUnlockManager.SetButtonLockAll( false );
		TutorialMajinUnlockManager.SetButtonLockAll( false );
		TutorialDictionaryUnlockManager.SetButtonLockAll( false );
		TutorialHomeIconManager.ClearNextPoint();
		SceneChanger.OnChangeInterruptEvent = null;
		
		// When no download was needed, this is the first wait on the batch. Otherwise the batch
		// has already finished and its flag is read again.
		yield return requestCoroutine;
		if(!( bool )requestProcess.Current) {
			LockInputManager.SharedInstance.IsLock = false;
			NetworkManager.HideConnectingIcon();
			Scenes.Change( "reboot", null, false ); // as no loading
			yield break;
		}
		CountPercent();
		LockInputManager.SharedInstance.IsLock = false;

		// An uncleared main tutorial is played instead of going home. The first-multiplay tutorial
		// is requested in both cases.
		if(!TutorialController.IsClear( TutorialDefine.Main )) {
			TutorialController.TutorialPlay( TutorialDefine.Main, null, null );
		} else {
			Scenes.Change( ESceneID.eHOME, null, false );
		}
		TutorialController.TutorialPlay( TutorialDefine.FirstMultiplay, null, null );
	}

	static void CountPercent()
	{
		// The icon and percent flags are set again at each step along with the count.
		NetworkManager.PercentCount++;
		NetworkManager.DisplayConnectingIcon = true;
		NetworkManager.IsPercent = true;
	}

	/// <summary>
	/// This is the request pattern shared by ServerStatus, UserCreate, GameLogin and ReqCommon. A
	/// callback records the error flag, ConnectBy sends the request, NetworkManager.IsExec is
	/// polled once per frame, and !isError is yielded last. If the callback never fires, isError
	/// stays false and the step reports success.
	/// </summary>
	IEnumerator ServerStatus()
	{
		var isError = false;
		ReqServerStatus api = new ReqServerStatus();
		api.PLATFORM = NetSysDefine.PlatformID;
		api.OnFinishEvent += ( bool isErr ) => {
			isError = isErr;
		};
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec) {
			yield return null;
		}

		if(isError) {
			yield return !isError;
			yield break;
		}
		yield return !isError;
	}

	IEnumerator UserCreate()
	{
		var isError = false;
		// A stored account is first checked with the server. If the response user has
		// STATUS.ACCOUNT equal to 2, the local account is reset, so the block below creates a new
		// one.
		if(BRARIVELNetwork.UserAccount.Exists) {
			ReqUserCheckAccount api = new ReqUserCheckAccount();
			api.USER_ID = BRARIVELNetwork.UserAccount.UserID;
			api.GUID = BRARIVELNetwork.UserAccount.GUID;
			api.OnFinishEvent += ( bool isErr ) => {
				isError = isErr;
			};
			NetworkManager.ConnectBy( api );
			while(NetworkManager.IsExec) {
				yield return null;
			}
			if(isError) {
				yield return !isError;
				yield break;
			}
			if(NetworkManager.RecentResponseCache.USER != null
				&& NetworkManager.RecentResponseCache.USER.STATUS != null
				&& NetworkManager.RecentResponseCache.USER.STATUS.ACCOUNT == 2) {
				BRARIVELNetwork.UserAccount.Reset();
			}
		}

		// This block runs both on a fresh install and after the reset above. Achievement data is
		// skipped only for an account created here.
		if(!BRARIVELNetwork.UserAccount.Exists) {
			ReqUserCreate api = new ReqUserCreate();
			api.GUID = BRARIVELNetwork.UserAccount.GUID;
			api.PLATFORM = NetSysDefine.PlatformID;
			api.OnFinishEvent += (bool isErr) => {
				isError = isErr;
			};
			NetworkManager.ConnectBy(api);
			while (NetworkManager.IsExec) {
				yield return null;
			}
			if (isError) {
				yield return !isError;
				yield break;
			}

			BRARIVELApp.UserData.SkipAchieveData();
		}

		yield return !isError;
	}

	IEnumerator GameLogin()
	{
		var isError = false;
		ReqUserLogin api = new ReqUserLogin();
		api.GUID = BRARIVELNetwork.UserAccount.GUID;
		api.PLATFORM = NetSysDefine.PlatformID;
		api.DEVICE_TYPE = NetSysDefine.DeviceType;
		// The push registration id is sent as the device token along with the login.
		api.DEVICE_TOKEN = RemoteNotification.GetRegistrationId();
		api.OnFinishEvent += ( bool isErr ) => {
			isError = isErr;
		};
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec) {
			yield return null;
		}
		if(isError) {
			yield return !isError;
			yield break;
		}
		yield return !isError;
	}

	IEnumerator ReqCommon( ReqBase api )
	{
		var isError = false;
		api.OnFinishEvent += ( bool isErr ) => {
			isError = isErr;
		};
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec) {
			yield return null;
		}
		yield return !isError;
	}

	IEnumerator DownloadMasterData()
	{
		var isError = false;
		MasterData.ID[] list = {
			MasterData.ID.USER,
			MasterData.ID.ITEM,
			MasterData.ID.DEMON,
			MasterData.ID.QUEST,
			MasterData.ID.UNLOCK,
			MasterData.ID.PRICE,
			MasterData.ID.GACHA,
			MasterData.ID.MATERIAL,
			MasterData.ID.JUNK,
			MasterData.ID.VEND,
			MasterData.ID.RARITY,
			MasterData.ID.ACHIEVE,
			MasterData.ID.SHOP,
			MasterData.ID.WEAPON,
			MasterData.ID.LOCATION,
			MasterData.ID.BATTLE,
			MasterData.ID.BENEDICTION,
			MasterData.ID.ACTION,
			MasterData.ID.NGWORD,
			MasterData.ID.TERMINOLOGY,
			MasterData.ID.CONFIG
		};
		// bWait is polled here instead of IsExec because the manager reports completion only
		// through this callback.
		bool bWait = true;
		MasterDataManager.SharedInstance.DownloadFromServer( (bool isErr) => {
			isError = isErr;
			bWait = false;
		}, list );
		while(bWait) {
			yield return null;
		}
		if(isError) {
			yield return !isError;
			yield break;
		}
		// Cached master data is loaded from files only after the download succeeded. The second
		// callback's error flag decides the result.
		bWait = true;
		MasterDataManager.SharedInstance.LoadToAllCacheFromFile( (bool isErr) => {
			isError = isErr;
			bWait = false;
		} );
		while(bWait) {
			yield return null;
		}
		yield return !isError;
	}

	IEnumerator DownloadAssetBundleFileList()
	{
		// The manager is initialised before each file-list download.
		AssetBundleManager.SharedInstance.Init();
		bool bWait = true;
		bool bError = false;
		AssetBundleManager.SharedInstance.FileListDownload((bool isError) =>
		{
			bWait = false;
			bError = isError;
		});

		while(bWait) {
			yield return null;
		}

		if(bError) {
			// ErrorPopup is started by its name as a string, so renaming that method breaks this
			// call without a compile error. ErrorPopup yields no bool, so false is yielded
			// afterwards to mark failure.
			yield return StartCoroutine( "ErrorPopup", Localization.Get( "SYS_ERR_FILE_LIST_DOWNLOAD" ) );
			yield return false;
			yield break;
		}
		yield return true;
	}

	IEnumerator AssetManagerLoad(string path)
	{
		// This only loads the bundle and always reports success. Unlike AssetManagerBoot, it does
		// not fetch or instantiate the asset.
		AssetBundleManager.LoadRequest(path, AssetBundleManager.Priority.High);
		while(AssetBundleManager.IsLoadingAll) {
			yield return null;
		}
		yield return true;
	}

	IEnumerator AssetManagerBoot(string path)
	{
		AssetBundleManager.LoadRequest(path, AssetBundleManager.Priority.High);
		while(AssetBundleManager.IsLoadingAll) {
			yield return null;
		}
		var IsError = false;
		var bWait = true;
		// When the asset loads without error, it is instantiated as an application singleton.
		AssetBundleManager.GetAsset(path, (UnityEngine.Object asset, bool isError) => {
			bWait = false;
			IsError = isError;
			if(isError) {
				return;
			}
			BRARIVELApp.SharedInstance.InstantiateSingleton( asset as GameObject );
		}, false);
		while(bWait) {
			yield return null;
		}
		if(IsError) {
			yield return StartCoroutine( "ErrorPopup", Localization.Get( "SYS_ERR_FILE_LIST_DOWNLOAD" ) );
			yield return false;
			yield break;
		}
		yield return !IsError;
	}

	IEnumerator AssetManagerBoot(string[] paths)
	{
		AssetBundleManager.LoadRequests( paths, AssetBundleManager.Priority.High );
		while(AssetBundleManager.IsLoadingAll) {
			yield return null;
		}
		var IsError = false;
		var bWait = true;
		AssetBundleManager.GetAssets( paths, (UnityEngine.Object asset, bool isError) => {
			bWait = false;
			// The flag is OR-ed across callbacks, so a single failed asset marks the whole boot as
			// failed.
			IsError = IsError || isError;
			if(isError) {
				return;
			}
			BRARIVELApp.SharedInstance.InstantiateSingleton( asset as GameObject );
		}, false );
		while(bWait) {
			yield return null;
		}
		if(IsError) {
			yield return StartCoroutine( "ErrorPopup", Localization.Get( "SYS_ERR_FILE_LIST_DOWNLOAD" ) );
			yield return false;
			yield break;
		}
		yield return !IsError;
	}

	IEnumerator DownloadAssets(int AllDownloadSize)
	{
		// A size of zero or less needs no prompt and succeeds at once.
		if(AllDownloadSize <= 0) {
			yield return true;
			yield break;
		}
		NetworkManager.HideConnectingIcon();
		LockInputManager.SharedInstance.IsLock = false;
		// Downloads are paused while the confirm popup is shown and resumed after the player
		// accepts.
		AssetBundleManager.SharedInstance.IsPause = true;
		var popup = PopupManager.Create<PopupYN>( "PopupYNDownload" );
		var bWait = true;
		// The size is shown in megabytes, so 5242880 bytes becomes 5.0 before formatting.
		// Accepting locks input and continues, and declining reboots.
		popup.Init(
			( (float)AllDownloadSize / 1024.0f / 1024.0f ).ToString( "f" ) + "MB",
			() => {
				LockInputManager.SharedInstance.IsLock = true;
				bWait = false;
			},
			() => {
				Scenes.Change( "reboot", null, false ); // as no loading
			},
			true
		);
		while(bWait) {
			yield return null;
		}
		AssetBundleManager.SharedInstance.IsPause = false;

		DownloadTips progress = InstantiatePrefab( gameObject, Resources.Load( "System/DownloadTips" ) as GameObject ).GetComponent<DownloadTips>();
		progress.Init();
		while(AssetBundleManager.IsLoadingAll) {
			// Progress is 1 minus the fraction still to download. For example, 30 MB remaining of
			// 120 MB gives 0.75.
			progress.Progress = 1.0f - (float)AssetBundleManager.SharedInstance.GetDownloadSize() / (float)AllDownloadSize;
			yield return null;
		}
		progress.Progress = 1.0f;
		yield return true;
	}

	IEnumerator AssetCacheLoad(string path)
	{
		bool bWait = true;
		// This waits for the cache load callback and always yields true.
		AssetCacheManager.LoadAsyncCache( path, () => { bWait = false; } );
		while(bWait) {
			yield return null;
		}
		yield return true;
	}

	IEnumerator ErrorPopup(string error)
	{
		var bWait = true;
		// Waits until the OK button is tapped. It yields no value, so callers must yield their own
		// result.
		PopupManager.Create<PopupOK>( "PopupOKSystemError" ).Init( error, () => {
			bWait = false;
		}, true );
		while(bWait) {
			yield return null;
		}
	}

	IEnumerator DownloadAssetsAll()
	{
		ReqServerGetPath ApiServerGetPath = new ReqServerGetPath();
		ApiServerGetPath.PLATFORM = NetSysDefine.PlatformID;
		ReqUrlList ApiUrlList = new ReqUrlList();
		ApiUrlList.PLATFORM = NetSysDefine.PlatformID;
		// The file list is downloaded before the server status check here, and each boot asset is
		// loaded in its own step. Only the three listed boot assets and a smaller set of lists are
		// loaded.
		IEnumerator[] coroutines = {
			ReqCommon(ApiServerGetPath),
			ReqCommon(ApiUrlList),
			DownloadAssetBundleFileList(),
			ServerStatus(),
			UserCreate(),
			GameLogin(),
			DownloadMasterData(),
			AssetManagerBoot("System/LevelDefineManager" ),
			AssetManagerBoot("System/LocalizeManager" ),
			AssetManagerBoot("System/AttackManager" ),
			ReqCommon( new ReqInventoryListItem() ),
			ReqCommon( new ReqInventoryListDemon() ),
			ReqCommon( new ReqInventoryListWeapon() ),
			ReqCommon( new ReqInventoryListMaterial() ),
			ReqCommon( new ReqInventoryListJunk() ),
			ReqCommon( new ReqQuestList() )
		};
		LockInputManager.SharedInstance.IsLock = true;
		NetworkManager.DisplayConnectingIcon = true;
		foreach(var i in coroutines) {
			yield return StartCoroutine( i );
			// Any failed step switches to reboot immediately.
			if(!( bool )i.Current) {
				Scenes.Change( "reboot", null, false ); // as no loading
				yield break;
			}
		}
		NetworkManager.DisplayConnectingIcon = false;

		// Every asset bundle is queued, not just the startup paths used in GameStart.
		AssetBundleManager.LoadRequestAll();
		int AllDownloadSize = AssetBundleManager.SharedInstance.GetDownloadSize();
		if(AllDownloadSize > 0) {
			IEnumerator coroutine = DownloadAssets( AllDownloadSize );
			yield return StartCoroutine( coroutine );
		}
		// The flow always ends in reboot, whether or not anything was downloaded.
		Scenes.Change( "reboot", null, false ); // as no loading
		LockInputManager.SharedInstance.IsLock = false;
		yield break;

	}
}
