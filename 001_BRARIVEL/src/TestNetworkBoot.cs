/*
 * A base MonoBehaviour that runs the client boot as a chain of coroutines: server path, asset
 * bundle file list, server status, account check or creation, login, master data tables, four
 * define managers loaded from asset bundles, and then the resident asset download. Each step
 * reports success through the bool it yields last, which GameStart reads from routine.Current once
 * the step finishes; a false result stops the chain without calling postProc. The network steps
 * share one pattern: subscribe to OnFinishEvent to capture an error flag, call
 * NetworkManager.ConnectBy, then poll NetworkManager.IsExec each frame. Input is locked while each
 * step runs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;



/// <summary>
/// Subclasses start GameStart from their own Start and pass a callback for work that needs master
/// data.
/// </summary>
public class TestNetworkBoot : MonoBehaviour 
{
	/// <summary>
	/// ゲーム開始コルーチン
	/// </summary>
    protected IEnumerator GameStart(Action postProc)
    {
        //ネット処理開始
        var coroutine = new IEnumerator[]
            {
                ReqCommon( new ReqServerGetPath() ),            //サーバーのパスを取得
                DownloadAssetBundleFileList(),                  //Asset Bundleのファイルリストを取得
                ServerStatus(),                                 //サーバーのステータスのチェック
                UserCreate(),                                   //ユーザー作成
                GameLogin(),                                    //ログイン
                DownloadMasterData(),                           //マスターデータ取得
            
                AssetManagerBoot( "System/CharaMotionDefineManager" ),           //キャラごとのモーションデータ取得
                AssetManagerBoot( "System/AdvFxDefineManager" ),                 //ADVのエフェクト生成情報取得
                AssetManagerBoot( "System/AdvSkyDefineManager" ),                //ADVの背景生成情報取得
                AssetManagerBoot( "System/SeDefineManager" ),                    //SE生成情報取得
            };

        //Common通信の表示
        NetworkManager.DisplayConnectingIcon = true;
        // The steps run one at a time in array order, and each one ends by yielding a bool, which
        // the check below depends on.
        foreach (IEnumerator routine in coroutine)
        {
            LockInputManager.SharedInstance.IsLock = true;
            // StartCoroutine iterates this same IEnumerator object, so when the wait ends,
            // routine.Current holds the step's last yielded value.
            yield return StartCoroutine(routine);
            LockInputManager.SharedInstance.IsLock = false;

            //戻り値がエラーを返した場合は何かしらの例外が発生したとして処理を終了する
            if (!(bool)routine.Current)
            {
                // The icon is hidden before abandoning the chain. The input lock was already
                // released just above.
                NetworkManager.DisplayConnectingIcon = false;
                yield break;
            }
        }
        NetworkManager.DisplayConnectingIcon = false;

        //Asset Bundleの常駐アセットのダウンロード
        LockInputManager.SharedInstance.IsLock = true;
        // The result of DownloadAssets is not inspected, so postProc runs whether it downloaded or
        // returned early.
        yield return StartCoroutine(this.DownloadAssets());
        LockInputManager.SharedInstance.IsLock = false;

        //ネット終了
        if (postProc != null) postProc();
    }

	/// <summary>
	/// 共通ネットワークを処理する
	/// </summary>
    static IEnumerator ReqCommon(ReqBase api)
    {
        bool isError = false;

        // The lambda captures the local isError, so the flag set when the request finishes is
        // visible to the final yield.
        api.OnFinishEvent += (isErr) =>
        {
            isError = isErr;
        };

        //API通信開始
        BRARIVEL.Net.NetworkManager.ConnectBy(api);

        // This polls a global busy flag rather than this request, so it relies on only one request
        // running at a time.
        while (NetworkManager.IsExec)
        {
            yield return null;
        }

        //戻り値をセット
        yield return !isError;
    }

	/// <summary>
	/// マスターデータのダウンロード
	/// </summary>
	IEnumerator DownloadMasterData()
    {
        // Shared by every table callback. It holds the result of the most recently loaded table.
        bool isError = false;

        //マスターデータのダウンロード対象
        MasterData.ID[] list = new MasterData.ID[]
        {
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
            MasterData.ID.ACTION
        };
        bool bWait;        

        //マスターデータの展開
        foreach (MasterData.ID id in list)
        {
            //Master側で非同期読み込みをスレッド分けして行うとフリーズするため(原因不明)、ここでスレッド分けを行う
            bWait = true;
            // The callback also releases the input lock, so input is unlocked after the first
            // table, even though GameStart locked it for the whole step.
            MasterDataManager.SharedInstance.LoadToCacheFromFile(id, (isErr) =>
                {
                    isError = isErr;
                    bWait = false;
                    LockInputManager.SharedInstance.IsLock = false;
                });
            // ロード完了待ち
            while (bWait)
            {
                yield return null;
            }
            // ロードスレッド終了待ち
            while (MasterDataManager.SharedInstance.thread != null && MasterDataManager.SharedInstance.thread.IsAlive)
            {
                // Also waits for the loader thread to end, so the next table's load does not start
                // while the previous thread is still alive.
                yield return null;
            }


            // ロードエラー判定
            if (isError)
            {
                // The first failing table stops the loop, and the tables after it are not loaded.
                break;
            }
        }

        //戻り値をセット
        yield return !isError;
    }


    IEnumerator DownloadAssetBundleFileList()
    {
        // Init comes before FileListDownload in this coroutine.
        AssetBundleManager.SharedInstance.Init();

        //ディレクトリを生成しておく
        if (!Directory.Exists(ClientDefine.AssetBundleDirectory))
        {
            // The directory is created ahead of time when it is missing.
            Directory.CreateDirectory(ClientDefine.AssetBundleDirectory);
        }

        //ファイルリストのダウンロード
        bool bWait = true;
        bool bError = false;
        // bWait clears only when the callback fires, so the loop below waits with no timeout.
        AssetBundleManager.SharedInstance.FileListDownload(isError =>
            {
                bWait = false;
                bError = isError;
            });
        while (bWait)
        {
            yield return null;
        }

        if (bError)
        {
            //エラー処理
            var popup = PopupManager.Create<PopupOK>("PopupOK");
            popup.Init("ファイルリストのダウンロードに失敗しました。", () =>
                {
                    //再起動
                    Scenes.Change("reboot");
                }, true);
            // Yielding false before yield break makes routine.Current false, which stops
            // GameStart. The popup's OK button changes to the reboot scene.
            yield return false;
            yield break;
        }

        yield return true;
    }

	/// <summary>
	/// Asset Bundlerの常駐アセットのダウンロード
	/// </summary>
	IEnumerator DownloadAssets()
    {
        //常駐アセット一覧を先読みし、優先度が高いものからダウンロードを開始する
        AssetBundleManager.LoadRequestAll();

        //容量からダウンロードが必要かどうか
        int AllDownloadSize = AssetBundleManager.SharedInstance.GetDownloadSize();
        // When there is nothing to download, this ends without yielding a result value. GameStart
        // does not read one for this coroutine.
        if (AllDownloadSize <= 0)
        {
            yield break;
        }

        //ダウンロード
        while (AssetBundleManager.IsLoadingAll)
        {
            yield return null;
        }

        //戻り値をセット
        yield return true;
    }

	/// <summary>
	/// サーバー状態の確認
	/// </summary>
	/// <returns></returns>
	IEnumerator ServerStatus()
    {
        bool isError = false;
        var api = new BRARIVEL.Net.ReqServerStatus();
        // The server status request is sent with the platform ID.
        api.PLATFORM = BRARIVEL.Net.NetSysDefine.PlatformID;
        api.OnFinishEvent += (isErr) =>
            {
                isError = isErr;
            };

        //API通信開始
        BRARIVEL.Net.NetworkManager.ConnectBy(api);

        while (NetworkManager.IsExec)
        {
            yield return null;
        }

        //API通信エラー
        if (isError)
        {
            yield return !isError;
            yield break;
        }

        yield return !isError;
    }


    /// <summary>
    /// ユーザー登録
    /// </summary>
    IEnumerator UserCreate()
	{
        //ユーザー登録をしているかどうかのチェック
        bool isError = false;
		// A stored account is verified with its user ID and GUID before anything else.
		if (BRARIVELNetwork.UserAccount.Exists)
		{
            ReqUserCheckAccount api = new ReqUserCheckAccount();
            api.USER_ID = BRARIVELNetwork.UserAccount.UserID;
            api.GUID = BRARIVELNetwork.UserAccount.GUID;

            api.OnFinishEvent += (isErr) =>
            {
                isError = isErr;
            };

            //API通信開始
            NetworkManager.ConnectBy(api);

            while (NetworkManager.IsExec)
            {
                yield return null;
            }

            //API通信エラー
            if (isError)
			{
				// A failed check ends the step with false, and account creation is not attempted.
				yield return !isError;
				yield break;
			}
		}

		//ユーザー登録
		if ( !BRARIVELNetwork.UserAccount.Exists )
		{
            // Exists is read again after the check, so creation runs only when no stored account
            // is present at that point.
            ReqUserCreate api = new ReqUserCreate();
            api.GUID = BRARIVELNetwork.UserAccount.GUID;
            api.PLATFORM = NetSysDefine.PlatformID;
            api.OnFinishEvent += (isErr) =>
            {
                isError = isErr;
            };

            //API通信開始
            NetworkManager.ConnectBy(api);

            while (NetworkManager.IsExec)
            {
                yield return null;
            }

            //API通信エラー
            if (isError)
			{
				yield return !isError;
				yield break;
			}
		}
        
        yield return !isError;
    }


	/// <summary>
	/// ログイン
	/// </summary>
	IEnumerator GameLogin()
	{
		bool isError = false;
			
        ReqUserLogin api = new ReqUserLogin();

        api.GUID = BRARIVELNetwork.UserAccount.GUID;
        api.PLATFORM = NetSysDefine.PlatformID;
        api.DEVICE_TYPE = NetSysDefine.DeviceType;

        //AndroidでPush通信をやった場合の対応。
        api.DEVICE_TOKEN = RemoteNotification.GetRegistrationId();
        
        api.OnFinishEvent += (isErr) =>
            {
                isError = isErr;
            };

        //API通信開始
        NetworkManager.ConnectBy(api);

        while (NetworkManager.IsExec)
        {
            yield return null;
        }

        //API通信エラー
        if (isError)
        {
            yield return !isError;
            yield break;
        }

        yield return !isError;
	}

    /// <summary>
    /// Loads one define-manager prefab from its asset bundle path and instantiates it through
    /// BRARIVELApp.InstantiateSingleton. A failure shows a popup that reboots.
    /// </summary>
    IEnumerator AssetManagerBoot(string path)
    {
        bool IsError = false;

        // The request is queued at high priority before waiting.
        AssetBundleManager.LoadRequest(path, AssetBundleManager.Priority.High);

        // IsLoadingAll covers every queued load, not only this path, so this waits for the whole
        // queue to drain.
        while (AssetBundleManager.IsLoadingAll)
        {
            yield return null;
        }

        bool bWait = true;
        AssetBundleManager.GetAsset(path,
                (asset, isError) =>
                {
                    bWait = false;
                    IsError = isError;
                    // On error the asset is not instantiated. The flag is still recorded, and
                    // bWait is cleared above so the wait loop ends.
                    if (isError)
                    {
                        return;
                    }

                    BRARIVELApp.SharedInstance.InstantiateSingleton(asset as GameObject);
                }, false);
        while (bWait)
        {
            yield return null;
        }

        if (IsError)
        {
            //エラー処理
            var popup = PopupManager.Create<PopupOK>("PopupOK");
            // The message text comes from the localization key rather than a fixed string.
            popup.Init(Localization.Get("SYS_ERR_FILE_LIST_DOWNLOAD"), () =>
            {
                //再起動
                Scenes.Change("reboot");
            }, true);
            yield return false;
            yield break;
        }

        yield return !IsError;
    }
}
