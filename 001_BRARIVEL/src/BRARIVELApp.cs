/*
 * Keeps one app object alive across scene loads and exposes the game's shared managers and local
 * save files through static accessors. The first instance to wake claims SharedInstance and marks
 * itself DontDestroyOnLoad. It then clones the Singletons prefabs as its children and builds the
 * managers, JSON converters and save-file objects in a fixed order. Any later instance destroys
 * itself instead. Every accessor returns null until that first Awake has run, and again once the
 * instance is destroyed through Remove, because Unity compares a destroyed object equal to null.
 */
using UnityEngine;
using System.IO;
using BRARIVEL;
using BradeRel.Unity;
//ゲーム中に永続的に存在し続けるクラスへの参照
public class BRARIVELApp : MonoBehaviour {
	
	/// <summary>
	/// Prefabs cloned once by the first instance, parented under it and kept across scene loads.
	/// </summary>
	public GameObject[] Singletons;
	
	public static BRARIVELApp SharedInstance;
	private LocalSaveData m_localAssetListData;
	private LocalAchieveData m_localAchieveData;
	private LocalOpenStageInfo m_OpenStageInfoDate;
	private LocalSaveData m_localSortData;
	private LocalQuestData m_localQuestData;
	private PopupData m_popupData;
	private LocalEventData m_localEventData;
	private ParamManager m_paramManager;
	private SkillManager m_skillManager;
	private BillingTrackingManager m_billingTrackingManager;
	private UserData m_userData;
	private FriendData m_friendData;
	private LibraryData m_libraryData;
	private InventoryData m_inventoryData;
	
	/// <summary>
	/// File names appended to CSSystem.PermanentDirectoryPath, so each save object below gets its
	/// own file in the permanent folder.
	/// </summary>
	private static readonly string SORTDATA_FILE = "/00000004.dat";
	private static readonly string QUESTDATA_FILE = "/00000005.dat";
	private static readonly string ACHIEVE_FILE = "/00000006.dat";
	private static readonly string OPENSTAGE_FILE = "/00000007.dat";
	private static readonly string POPUPDATA_FILE = "/00000008.dat";
	private static readonly string EVENTDATA_FILE = "/00000009.dat";
	
	/// <summary>
	/// Each accessor returns null instead of throwing when no instance exists, so callers that may
	/// run before the app object wakes must check for null.
	/// </summary>
	public static ParamManager ParamManager{ get { return SharedInstance == null ? null : SharedInstance.m_paramManager; } }
	public static SkillManager SKillManager{ get { return SharedInstance == null ? null : SharedInstance.m_skillManager; } }
	public static BillingTrackingManager BillingTrackingManager{ get { return SharedInstance == null ? null : SharedInstance.m_billingTrackingManager; } }
	public static UserData UserData { get { return SharedInstance == null ? null : SharedInstance.m_userData; } }
	public static FriendData FriendData { get { return SharedInstance == null ? null : SharedInstance.m_friendData; } }
	public static LibraryData	LibraryData		{ get { return SharedInstance == null ? null : SharedInstance.m_libraryData; } }
	public static InventoryData InventoryData 	{ get { return SharedInstance == null ? null : SharedInstance.m_inventoryData; } }
	
	public static LocalSaveData	LocalAssetListData { get { return SharedInstance == null ? null : SharedInstance.m_localAssetListData; } }
	public static LocalSaveData	LocalSortData	{ get { return SharedInstance == null ? null : SharedInstance.m_localSortData; } }
	public static LocalQuestData LocalQuestData	{ get { return SharedInstance == null ? null : SharedInstance.m_localQuestData; } }
	public static LocalAchieveData LocalAchieveData { get { return SharedInstance == null ? null : SharedInstance.m_localAchieveData; } }
	public static LocalOpenStageInfo LocalOpenStageInfoDate { get { return SharedInstance == null ? null : SharedInstance.m_OpenStageInfoDate; } }
	public static LocalEventData LocalEventData { get { return SharedInstance == null ? null : SharedInstance.m_localEventData; } }
	public static PopupData PopupData { get { return SharedInstance == null ? null : SharedInstance.m_popupData; } }
	
	
	/// <summary>
	/// Destroy takes effect at the end of the frame; after that SharedInstance compares equal to
	/// null, so a newly woken BRARIVELApp can claim the slot and rebuild everything.
	/// </summary>
	public static void Remove()
	{
                if (SharedInstance == null)
			return;
                Destroy(SharedInstance.gameObject);
	}
	void Awake()
	{
		// Tracking and push setup run before the duplicate check, so they run again each time a
		// duplicate BRARIVELApp wakes.
		Application.targetFrameRate = 30;
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GCM_SENDER_ID", RemoteNotification.HandleNotification);
		PartyTrackManager.StartTracking();

		//既に存在していたら消える
		if( SharedInstance != null )
		{
			// A duplicate removes its whole GameObject and returns before touching any shared
			// state.
			Destroy( gameObject );
			return;
		}
		
		//初インスタンスだった場合は、自分自身を参照させる
		SharedInstance = this;
		DontDestroyOnLoad( gameObject );

		// CSSystem.Init runs before anything below reads CSSystem.PermanentDirectoryPath.
		CSSystem.Init( );
		
		foreach( GameObject singleton in Singletons )
		{
			// Parenting under this object keeps each clone alive as long as the app object.
			GameObject sp = Instantiate( singleton ) as GameObject;
			sp.transform.parent = transform;
			DontDestroyOnLoad ( sp );
		}
		
		// keychainのストレージパスを設定
		KeyChainBinding.Init( CSSystem.PermanentDirectoryPath, ClientDefine.KeyAndroidKeyChain );

		m_paramManager = new ParamManager();
		m_skillManager = new SkillManager();
		m_skillManager.LoadSkillData();
		Localization.Load(Resources.Load("Language/Japanese") as TextAsset );
		
		// 浮動小数点→数値変換
		LitJson.JsonMapper.RegisterExporter<float>( ( obj, writer) => { writer.Write( System.Convert.ToDouble(obj) ); } );
		LitJson.JsonMapper.RegisterImporter <double, float>( ( input ) => { return System.Convert.ToSingle(input); } );
				
		LitJson.JsonMapper.RegisterImporter <int, long>( ( input ) => { return System.Convert.ToInt64(input); } );
		
		m_userData = new UserData();
		m_friendData = new FriendData();
		m_libraryData = new LibraryData();
		m_inventoryData = new InventoryData();
		
		//アセットバンドルをロード
		m_localAssetListData = new LocalSaveData( ClientDefine.AssetBundleDirectory + MD5.ComputeHash( "assetlist" ) );
		m_localAssetListData.Load();
		
		m_localSortData		= new LocalSaveData( CSSystem.PermanentDirectoryPath + SORTDATA_FILE );
		m_localQuestData   	= new LocalQuestData( CSSystem.PermanentDirectoryPath + QUESTDATA_FILE );
		m_localAchieveData 	= new LocalAchieveData( CSSystem.PermanentDirectoryPath + ACHIEVE_FILE );
		m_popupData			= new PopupData( CSSystem.PermanentDirectoryPath + POPUPDATA_FILE );
		m_OpenStageInfoDate = new LocalOpenStageInfo( CSSystem.PermanentDirectoryPath + OPENSTAGE_FILE );
		m_localEventData	= new LocalEventData( CSSystem.PermanentDirectoryPath + EVENTDATA_FILE );
		
		GameStateManager.Init( );
		
		this.gameObject.AddComponent<ResourcesManager>();
		// Added last and started at once, so the manager's other Send methods can be used once
		// this Awake has finished.
		m_billingTrackingManager = this.gameObject.AddComponent<BillingTrackingManager>();
		m_billingTrackingManager.SendAnalyzeStart();
	}
	
#region other
	/// <summary>
	/// アセットバンドルリストを消す.次回起動時はアセットバンドルをダウンロードし直す.
	/// </summary>
	public void DeleteLocalAssetList()
	{
		//ファイルを削除
		File.Delete( ClientDefine.AssetBundleDirectory + MD5.ComputeHash( "assetlist" ) );
		
		//再度セーブデータ取得
		m_localAssetListData = new LocalSaveData( ClientDefine.AssetBundleDirectory + MD5.ComputeHash( "assetlist" ) );
		// The file is deleted first and a fresh object is then loaded from the same path, so
		// LocalAssetListData returns the new object from then on.
		m_localAssetListData.Load();
	}
	
	/// <summary>
	/// Same steps as the Singletons loop in Awake, for prefabs added later; the clone lives as long
	/// as this object.
	/// </summary>
	public void InstantiateSingleton( GameObject singleton )
	{
		GameObject sp = Instantiate( singleton ) as GameObject;
		sp.transform.parent = transform;
		DontDestroyOnLoad ( sp );
	}
	
	/// <summary>
	/// クイックアクセスファイルとユーザデータを削除
	/// </summary>
	public static void DeleteUserData()
	{
		// Only the open-stage file is removed; the LocalOpenStageInfo object already held in
		// memory is left as it is.
		File.Delete( CSSystem.PermanentDirectoryPath + OPENSTAGE_FILE );
	}
	
#endregion	
	
}
