/*
 * Central constants and path getters for the client: IDs, keys, server URLs and the device folders
 * for caches, permanent data, asset bundles and temp files. Every path getter first calls Init.
 * Its first call fixes the application root and creates the four folders, and later calls return
 * at once.
 */
using System;
using UnityEngine;
using BradeRel.Unity;


/// <summary>
/// クライアントの定義クラス
/// </summary>
public static class ClientDefine
{
	// バージョン情報
	public static readonly int ClientVersion = 11;

	public static readonly string FacebookAppId = "YOUR_FACEBOOK_APP_ID";				// facebook　アプリID
	public static readonly string GooglePlayGameServiceAppId = "YOUR_GOOGLE_PLAY_GAMES_APP_ID";		// googleplayApiId
	public const string GCMSenderId = "YOUR_GCM_SENDER_ID";						// pushgrant用
	
	public const int SAVEDATA_VERSION_ID = 0;								// このバージョンのセーブデータフォーマットID
	
	public const string TDesKey_Template = "YOUR_TDES_KEY_TEMPLATE";
	public const string KeyLocalData = "YOUR_LOCAL_DATA_KEY";	// ローカルセーブキー
	
	public const string KeyAndroidKeyChain = "YOUR_KEYCHAIN_KEY"; 													// AndroidのKeyChain保存キー
	public const string KeyUUID = "YOUR_UUID_KEY"; 															// Android外からアクセスするときのキー
	
	public static string PlatformDirectoryName{ get{ return "001"; } }						// プラットフォームごとのフォルダ名
		
	/// <summary>
	/// This, SaveDataDirPath and LocalizeDirPath build on CSSystem's folders, while
	/// AssetBundleDirectory and the getters below use this class's own Init-based paths.
	/// </summary>
	public static string VersionDirPath{ get{ return CSSystem.CachesDirectoryPath; } }		// バージョンディレクトリ(アプリバージョン)
	public static string AssetBundleDirectory{ get{ return CachesDirectoryPath + "/000/"; } }	// アセットバンドル格納ディレクトリ(デバイスファイルパス)
	public static string SaveDataDirPath{ get{ return System.IO.Path.Combine( CSSystem.PermanentDirectoryPath, "000" ); } }		// セーブデータディレクトリ(メモリカード上に永続的格納データ)
	public static string LocalizeDirPath{ get{ return System.IO.Path.Combine( CSSystem.CachesDirectoryPath, "003" ); } }	// ローカライズディレクトリ(メモリカード上に永続的格納データ)
	
	public static string DeviceModel{ get{ return SystemInfo.deviceModel; } }				// スマホの機種情報
	
	/// <summary>
	/// In the editor the folders sit beside the project's Assets folder, e.g. dataPath
	/// "/work/Game/Assets" gives "/work/Game/Documents"; on a device they go under
	/// persistentDataPath.
	/// </summary>
	public static string PermanentDirectoryPath{ 											// 永続保存用ディレクトリパス(再インストールしても消えないとこ)
		get
		{ 
			Init();
			if( Application.isEditor )
				return ApplicationRootPath + "/Documents"; 
			else
				return Application.persistentDataPath + "/Documents";
		}	
	}
	
	public static string CachesDirectoryPath
	{ 																						// 一時保存用ディレクトリパス(iTunesバックアップしない場所)
		get
		{ 
			Init();
			if( Application.isEditor )
				return ApplicationRootPath + "/Caches"; 
			else
				return Application.persistentDataPath + "/Caches";
		}	
	}
	
	/// <summary>
	/// A jar:file URL pointing into the assets folder of the Android package found at dataPath.
	/// </summary>
	public static string StreamingAssetsURL													// 同梱パック置き場
	{
		get
		{
			return "jar:file://" + Application.dataPath + "!/assets";
		}
	}
	
	public static string TempDirectoryPath													// 一時ファイル展開用ディレクトリパス(メモリカード上の一時的な格納場所)
	{
		get
		{
			Init();
			if( Application.isEditor )
				return ApplicationRootPath + "/tmp";
			else
				return Application.persistentDataPath + "/tmp";
		}
	}
	
	public static string ApplicationRootPath												// アプリケーションのルートパス
	{
		get
		{
			Init();
			return APPLICATION_ROOT_PATH;
		}
	}
	
	///////////////////////////////通信用/////////////////////////////////
	public static string ServerURL{													// サーバのベースURL
		get{
			return @"http://203.0.113.10/BRARIVEL";
		}
	}
	
	public static string AssetBundleURL{											// アセットバンドルのベースURL
		get{ return ServerURL + "/outputdata/assets/"; }
	}
	
	///////////////////////////////内部処理用/////////////////////////////////
	static string APPLICATION_ROOT_PATH = null;
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	static void Init ()
	{
		// APPLICATION_ROOT_PATH doubles as the done flag. InitRootPath must set it before
		// InitDirectoryPath runs, because the getters used there call Init again, and only this
		// check stops that recursion.
		if( APPLICATION_ROOT_PATH != null )
			return;
		
		InitRootPath();
		InitDirectoryPath();
	}
	

	
	/// <summary>
	/// ルートパスを初期化
	/// </summary>
	static void InitRootPath ()
	{
		//dataPathはアプリケーション名.app/Dataの様に、Data文字列が加わるので親ディレクトリを取得する為
		//rootPathに比較的汎用的な保存フォルダを取得する
		if( Application.isEditor ){	//エディタ環境の場合
			string tmp;
			tmp = Application.dataPath;
			// Drops the last path segment, e.g. "/work/Game/Assets" becomes "/work/Game".
			APPLICATION_ROOT_PATH = tmp.Substring (0, tmp.LastIndexOf ('/'));
		}else{	//実機環境の場合
			// On a device the root is dataPath itself; the folder getters above only use this root
			// in the editor.
			APPLICATION_ROOT_PATH = Application.dataPath;
		}
	}
	
	/// <summary>
	/// ディレクトリパスを初期化
	/// </summary>
	static void InitDirectoryPath ()
	{
		// Each folder is created only if missing, so repeated runs are harmless; the caches folder
		// comes first because AssetBundleDirectory lives inside it.
		if( !System.IO.Directory.Exists( CachesDirectoryPath ) )
			System.IO.Directory.CreateDirectory( CachesDirectoryPath );
		if( !System.IO.Directory.Exists( PermanentDirectoryPath ) )
			System.IO.Directory.CreateDirectory( PermanentDirectoryPath );
		if( !System.IO.Directory.Exists( AssetBundleDirectory ) )
			System.IO.Directory.CreateDirectory( AssetBundleDirectory );
		if( !System.IO.Directory.Exists( TempDirectoryPath ) )
			System.IO.Directory.CreateDirectory( TempDirectoryPath );
	}
}
