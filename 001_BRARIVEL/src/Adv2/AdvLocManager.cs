/*
 * Saves and restores an adventure location: the player start point, the scenario NPCs, the
 * interactable event objects and the one exit event, kept as binary StageLocData. SaveAdvLocData
 * gathers these from the scene and writes a bytes file. LoadAdvLocData reads one from an asset
 * bundle and rebuilds the stage, NPCs and event objects through chained coroutines, collecting
 * every loaded event into m_allEventList sorted by unlock progress. Awake must run first, since
 * saving and loading reach the exit object through the AdvMain on the same GameObject.
 * m_curCamera, switched by GetEvCamera, is the camera that NPC icon positions are projected
 * through.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using mission;

namespace Adv2
{
	public class AdvLocManager : MonoBehaviour
	{
		//遷移先情報の取得用読み込み用ファイルフォルダ
		private static readonly string cFileFolder = "Data/Mission/Loc/";

		/// <summary>
		/// Rebuilds the stage from the area and stage IDs during LoadAdvLocData, before any NPC is
		/// placed.
		/// </summary>
		public AdvStageManager m_stageMng;

		//プレイヤー初期配置位置
		public GameObject m_objPlayerStartPos;

		//各オブジェクト配置場所
		// NPCのうちAdv2.AdvNpcで管理される、シナリオ用のNPCたち配置ルート
		public GameObject m_objNPCRoot;
		// 背景に影響を与えるカメラルート
		public GameObject m_objCameraRoot;
		// 看板やゴミ箱など、インタラクトできるものの配置ルート
		public GameObject m_objEvRoot;

		// 歩きモードのカメラオブジェクト
		public Camera m_objCamera;

		//ＵＩ管理
		public AdvUIManager m_UIMng;

		//演出用カメラリスト
		public List<AdvEventCamera> m_listEvCamera = new List<AdvEventCamera>();

		/// <summary>
		/// Cloned by CreateEventData, which reads an AdvEventCamera and a Camera from the clone.
		/// </summary>
		public GameObject m_prfEvCamera;

		//イベントオブジェクト
		public GameObject m_prfEvObject;

		//ミッションＩＤ
		private int m_missionID;

		//自信が登録された、AdvMain　エディタスクリプトで取得するときに使用
		private AdvMain m_advMain;

		//カレントのカメラに指定
		private Camera m_curCamera;

		//イベントＩＤ
		public int m_eventID;

		//エリアＩＤ
		[SerializeField]
		private int m_areaID;

		//ステージＩＤ
		[SerializeField]
		private int m_stageID;

		//非エクスポートリスト
		[SerializeField]
		private List<AdvNpc> m_npcList = new List<AdvNpc>();

		//非エクスポートリスト
		[SerializeField]
		private List<AdvHitEvent> m_eventList = new List<AdvHitEvent>();

		//ご輸出品リスト
		private List<AdvEventData> m_allEventList = new List<AdvEventData>();

		public int AreaID {
			get { return this.m_areaID; }
			set { this.m_areaID = value; } 
		}

		public int StageID {
			get { return m_stageID; }
			set { this.m_stageID = value; }
		}

		public Camera DefaultCamera { get{ return this.m_objCamera; } }

		public List<AdvNpc> NpcList { get { return this.m_npcList; } }

		/// <summary>
		/// Every event camera is deactivated first, so at most one is active afterwards. An index
		/// outside 0..Count-1, such as -1 or Count, re-enables the default camera, makes it current
		/// and returns null.
		/// </summary>
		public AdvEventCamera GetEvCamera( int idx )
		{
			SetInactiveEvCamera();

			//範囲外指標ならデフォルトのカメラを返す
			if( idx >= m_listEvCamera.Count  || idx < 0 ) {
				//終了処理から飛んでくる可能性があるのでアクティブかします。
				m_objCamera.gameObject.SetActive( true );
				m_curCamera = m_objCamera;
				return null;
			}

			//デフォルトのカメラは非アクティブ化
			m_objCamera.gameObject.SetActive( false );

			m_listEvCamera[ idx ].gameObject.SetActive( true );
			// Icon positions computed after this use the event camera's Camera.
			m_curCamera = m_listEvCamera[ idx ].Cam;
			return m_listEvCamera[ idx ];
		}

		private void Awake()
		{
			// Saving and loading read the exit object through this AdvMain.
			m_advMain = this.gameObject.GetComponent<AdvMain>();
			this.m_curCamera = this.m_objCamera;
		}

		private string GetFileName()
		{
			// Example: mission 12 and event 3 give "Data/Mission/Loc/0012_03".
			string path = cFileFolder + this.m_missionID.ToString("D4") + "_" + this.m_eventID.ToString("D2");

			return path;
		}

		/// <summary>
		/// Slot of the exit event in both the saved data and the exit AdvEvent's list; only the
		/// first exit event is saved.
		/// </summary>
		private readonly int cExitDataIndex = 0;

		//自身をエクスポートするメソッド
		public bool SaveAdvLocData(string fileName)
		{
			// Returns false without writing anything when two NPCs share a Number; otherwise
			// writes the file and returns true. The start rotation is kept as its Y angle only.
			mission.StageLocData locData = new mission.StageLocData();

			mission.SStageLocData header = new mission.SStageLocData();

			header.m_areaID = this.m_areaID;
			header.m_stageID = this.m_stageID;
			header.m_startPos = this.m_objPlayerStartPos.transform.localPosition;
			header.m_startRot = this.m_objPlayerStartPos.transform.localEulerAngles.y;

			//終了データをチェック保存
			AdvEvent exitEventData = m_advMain.m_exit.GetComponent<AdvEvent>();
			// 1 when the exit object holds at least one event, else 0; LoadAdvLocData sizes the
			// exit array from this count.
			header.m_exitDataNum = (byte)((exitEventData.EventList.Length > 0)?1:0);

			//チェックポイントの合計数カウント
			byte checkPointNum = 0;

			//同じナンバーだったら処理を中断する
			List<int> npcNumList = new List<int>();

			//NPC生成
			locData.NpcList.Clear();
			AdvNpc npc = null;
			NpcData npcData = null;
			// Only direct children of the NPC root that carry an AdvNpc are saved, in hierarchy
			// order.
			foreach( Transform child in m_objNPCRoot.transform ) {
				npc = child.GetComponent<AdvNpc>();

				if( npc != null ) {
					//同じナンバーだったら処理を中断する
					foreach( int num in npcNumList ) {
						// A repeated NPC Number aborts the whole save.
						if( num == npc.Number) {
							return false;
						}
					}
					npcNumList.Add( npc.Number );

					// SetParam copies the NPC's data and returns how many check points it adds to
					// the header total.
					npcData = new NpcData();

					//合計をカウントする
					checkPointNum += npcData.SetParam( npc );

					locData.NpcList.Add( npcData );
				}
			}

			//ロケーションオブジェクトの生成
			locData.EvObjList.Clear();
			EvObjData evObjData = null;
			// Event objects come from m_eventList, not from the children of m_objEvRoot, so only
			// listed objects are saved.
			foreach( AdvHitEvent evObj in m_eventList ) {
				evObjData = new EvObjData();

				//合計をカウントする
				checkPointNum += evObjData.SetParam( evObj );

				locData.EvObjList.Add( evObjData );
			}

			//終了データがあるなら保存用リストデータに追加
			//終了データは１個しかないので
			if( exitEventData.EventList.Length > 0 ) {
				locData.ExitEvent = new EventData();
				locData.ExitEvent.SetParam(exitEventData.EventList[cExitDataIndex]);
			}

			//チェックポイントの合計数を設定
			header.m_checkPointNum = checkPointNum;

			//作っておいたのを教える
			locData.Header = header;

			//バイナリファイルにして保存
			MemoryStream stream = new MemoryStream();

			//データをバイナリにセットして流記憶装置に保存
			locData.WriteBinaryData(stream);

			//ファイルパス保存
			string filePath = "Assets/Resources/" + cFileFolder + fileName + GameDefine.cBytesFileExt;

			//ファイル書き込み
			File.WriteAllBytes(filePath, stream.ToArray());

			return true;
		}

		// 	位置情報ファイルを非同期読み込み
		public static IEnumerator GetLocDataFromFileName( string fileName, Action<StageLocData> callback)
		{
			//読み込み用のテキストファイル
			TextAsset txtRes = null;
			// Waits frame by frame until the bundle callback clears isWait. On a load error or
			// missing text it yields false and ends without calling callback, so the caller's
			// variable stays null.
			string locPath = "Adv2/LocData/" + fileName;
			bool isWait = true;
			bool isErr = false;
			AssetBundleManager.GetAsset(locPath, new Action<UnityEngine.Object, bool>( ( assetObj, isError )=>
			{
				isWait = false;
				if( isError )
				{
					isErr = true;
					return;
				}

				GameObject o = assetObj as GameObject;

				// The bundle entry is a GameObject whose TextAssetData holds the binary data.
				txtRes = o.GetComponent<TextAssetData>().TextData;
			} ), false);

			while( isWait ) yield return null;
			
			if( isErr || txtRes == null )
			{
				yield return false;
				yield break;
			}

			byte[] perseData = txtRes.bytes;
			// Parsing starts at the first byte.
			int offsetData = 0;

			StageLocData locData = new StageLocData();

			//おかせてばいなりーでーたをセレブでに読み込ませるよ。
			locData.ReadBinalyData(perseData, offsetData);

			if(callback != null){
				callback(locData);
			}
		}

		//ファイル名から取得して生成データを返そっかｓｙｙｙｙｙｙｙｙｙ
		public IEnumerator LoadAdvLocData(string fileName)
		{
			//位置情報のデータを読み込んでから設定に入る
			StageLocData locData = null;
			// locData is set only when the read succeeds; a failed read ends this coroutine with
			// false before anything in the scene changes.
			yield return StartCoroutine( GetLocDataFromFileName( fileName, ( data )=>
			{
					locData = data;
			} ) );

			if(locData == null){
				yield return false;
				yield break;
			}

			this.m_areaID = locData.Header.m_areaID;
			this.m_stageID = locData.Header.m_stageID;

			//プレイヤー開始位置設定
			this.m_objPlayerStartPos.transform.localPosition = locData.Header.m_startPos;
			// Only the yaw is stored, so X and Z rotation become zero.
			this.m_objPlayerStartPos.transform.localEulerAngles = new Vector3(0f, locData.Header.m_startRot, 0f);

			//ステージ情報生成
			yield return StartCoroutine(m_stageMng.ReadBinaryFile( this.m_areaID, this.m_stageID ));

			//子オブジェクト削除
			m_allEventList.Clear();
			// m_allEventList is emptied here so that the AddEventData calls below refill it with
			// this location's events only.
			m_npcList.Clear();
			
			//アイコンを削除
			m_UIMng.ClearIcon();

			//全てのNPCを検索し、
			foreach( Transform child in m_objNPCRoot.transform){
				if( child.gameObject != null ){
					// Destroy is deferred to the end of the frame, so removing children while
					// iterating the transform skips none.
					GameObject.Destroy( child.gameObject );
				}
			}

			//NPC生成
			AdvNpc npcChara = null;
			foreach( NpcData npc in locData.NpcList ) {
				npcChara = null;
				// NPCs are created one after another; one whose prefab fails to load never calls
				// back and is left out of m_npcList.
				yield return StartCoroutine(CreateNpc(npc, (AdvNpc r) => {
					npcChara = r;
				}));

				if( npcChara != null ){
					m_npcList.Add( npcChara );
				}
			}
			
			// evIdx counts only objects delivered to the callback, so names run 00, 01 and so on
			// in creation order.
			m_eventList.Clear();
			//全てのイベントオブジェクトを検索し、
			var evIdx = 0;
			foreach( Transform child in m_objEvRoot.transform){
				if( child.gameObject != null ){
					GameObject.Destroy( child.gameObject );
				}
			}

			//ロケーションオブジェクトの生成
			AdvHitEvent evObj = null;
			foreach( EvObjData obj in locData.EvObjList ) {
				yield return StartCoroutine( CreateEvObj(
					obj,
					(AdvHitEvent e) => {
						evObj = e;

						//オブジェクト名を変更しておく
						evObj.gameObject.name = this.m_prfEvObject.name + evIdx.ToString("D2");

		                this.m_eventList.Add(evObj);

						//追加後リストのインデックスをカウント
						evIdx++;
		    		} ) );
			}

			//出口となるイベントを設定
			AdvEvent exitData = m_advMain.m_exit.GetComponent<AdvEvent>();
			// Length is the saved count, 0 or 1; if the exit script fails to load, the slot stays
			// null. Assigning the array even when empty replaces the exit events of the previous
			// location.
			AdvEventData[] arrExitData = new AdvEventData[locData.Header.m_exitDataNum];
			if (arrExitData.Length > 0)
			{
				yield return StartCoroutine(AddEventData(locData.ExitEvent, ((AdvEventData e) =>
				{
					arrExitData[cExitDataIndex] = e;
				})));
			}
			exitData.EventList = arrExitData;

			//ゲーム進行度によって設定するスクリプトを変更していく
			SetScriptDataByProgress(false, false);

			//イベント実行順をソート
			m_allEventList.Sort((a, b)=>
			{
				// Ascending by unlock progress, e.g. 5, 1, 3 become 1, 3, 5; List.Sort is not
				// stable, so events with equal progress may change order.
				return a.m_unlockProgress - b.m_unlockProgress;
			});

			// true marks a finished load, against the false yielded when reading fails.
			yield return true;
		}

		//ゲーム進行度による読みこむスクリプトの区別
		public void SetScriptDataByProgress(bool serchEnemy, bool isPlaySE = true)
		{
			//リストに登録されていたら探すのをやめる
			bool bStartFx = false;
			foreach(AdvNpc npc in m_npcList)
			{
				// An NPC counts as an enemy when the mission lists its Number, or, when serchEnemy
				// is true, in every case.
				bool bEnemy = GameStateManager.Mission.ContainsEnemyNpc(npc.Number) ? true : serchEnemy;
				bool playingFx = npc.SetScriptData(GameStateManager.Mission.GetMissionProgress(), bEnemy);
				if(bEnemy && playingFx)
				{
					//エフェクトを生成して、何かしらのアニメーションを流さねばならぬ。
					m_advMain.CreateFxEnemy(npc.gameObject);
					// The sound plays at most once per call, after the loop, however many NPCs
					// started an effect.
					bStartFx = true;
				}
			}
			//特攻SE設定
			if(bStartFx && isPlaySE)
			{
				//このタイミングでアイコンが出てSE鍵成るだけでいい筈。
				Sound_Manager.SE.PlaySE(ESEKind.eMAJIN_ICON, false);
			}
		}

		//強制実行の検索
		public void EventForceStart()
		{
			// Only the first object in m_eventList order that has an unfinished forced event for
			// the current progress is started.
			foreach(var eventObj in m_eventList)
			{
				AdvEventData eventData= eventObj.GetForceEventData( GameStateManager.Mission.GetMissionProgress() );
				if(eventData != null && !eventData.IsDone){
					//イベント開始
					m_advMain.StartEvent(eventObj);
					break;
				}
			}
		}

		//アドベンチャーに設定するイベントを生成
		private IEnumerator CreateNpc( NpcData npcData, Action<AdvNpc> callback )
		{
			// Loads the prefab named by fname, places it under the NPC root and projects its icon
			// through m_curCamera; on any failure the callback is not called.
			string prfPath = "Adv2/Npc/" + npcData.fname;
			GameObject Resource = null;
			bool bWait = true;
			bool bErr = false;
			AssetBundleManager.GetAsset(prfPath, new Action<UnityEngine.Object, bool>( (asset, isError)=>
			{
				bWait = false;
				if( isError )
				{
					bErr = true;
					return;
				}

				// A destroyed MonoBehaviour compares equal to null in Unity, so a load finishing
				// after this manager is destroyed is dropped.
				if( this == null )
				{
					bErr = true;
					return;
				}

				Resource = GameObject.Instantiate(asset as GameObject);
				StringExtensions.RebindShader(Resource);
			} ), false);

			while( bWait ) yield return null;

			if( bErr || Resource == null )
			{
				yield return false;
				yield break;
			}

			// false keeps the prefab's local values, so the saved position is relative to the NPC
			// root.
			Resource.transform.SetParent(m_objNPCRoot.transform, false);
			Resource.transform.localPosition = npcData.position;
			// Unlike the position, this sets the world rotation from the saved yaw.
			Resource.transform.rotation = Quaternion.Euler(new Vector3( 0, npcData.eulerRot, 0));

			npcData.resource = Resource;
			
			//AdvNpcコンポーネントを探して設定しておく
			AdvNpc npc = Resource.GetComponent<AdvNpc>();
			if( npc == null ){
				 // A prefab without an AdvNpc gets one, so every created NPC is initialised the
				 // same way.
				 npc = Resource.AddComponent<AdvNpc>();
			}

			npc.Initialize(npcData.id, npcData.number);

			//アイコン位置探しておく
			Vector3 pos = m_curCamera.WorldToViewportPoint( npc.IconPos );

			// The viewport point from the current camera is mapped to separate UI positions for
			// the normal and the enemy icon.
			Vector3 iconPos = m_UIMng.GetPositionOnUICamera(pos, false);
			Vector3 enemyPos = m_UIMng.GetPositionOnUICamera(pos, true);

			npc.SetIconPos( iconPos );
			npc.SetEnemyIconPos( enemyPos );

			//アイコンを生成要請
			m_UIMng.RepositionIcon(npc);

			callback(npc);
		}

		//イベントオブジェクトの生成
		private IEnumerator CreateEvObj( EvObjData evData, Action<AdvHitEvent> callback )
		{
			//リソースをクローンで生成して親子関係を構築しローカル値を設定
			GameObject obj = GameObject.Instantiate(this.m_prfEvObject) as GameObject;
			// Setting parent keeps the world transform, so scale is reset to one and position and
			// yaw are then set in local space.
			obj.transform.parent = this.m_objEvRoot.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = evData.Header.position;
			obj.transform.localEulerAngles = new Vector3(0f, evData.Header.eulerRot, 0f);

			//ヒットイベントコンポーネントを取得して、当たり判定のサイズをきめる
			AdvHitEvent evObj = obj.GetComponent<AdvHitEvent>();
			if( evObj == null ) {
				evObj = obj.AddComponent<AdvHitEvent>();
			}
			// Colleder is the hit area; its size comes from the saved header.
			evObj.Colleder.size = evData.Header.hitSize;

			//ロケーションが持っているイベントリストを作成し、追加していく
			AdvEventData[] eventList = new AdvEventData[evData.EventList.Count];
			// Scripts load one at a time, so idx follows the saved order; a script that fails to
			// load is skipped, later events move up one slot and the last slot stays null.
			int idx = 0;

			//周囲のファイルを読み込みに行く
			foreach (EventData e in evData.EventList )
			{
				yield return StartCoroutine(
					this.AddEventData( e, ( ed )=>{
						eventList[idx] = ed;
						idx++;
					}));
			}

			evObj.EventList = eventList;

			if(callback != null){
				callback(evObj);
			}
		}

		//イベントオブジェクト向けのイベントを追加していく
		private IEnumerator AddEventData( EventData item, Action<AdvEventData> callback )
		{
			// Looks up the event's script by name in the Adv2/Text/Scripts bundle and builds an
			// AdvEventData from the saved header. Adding it to m_allEventList is how the list
			// sorted by LoadAdvLocData and returned by GetAllEventList is filled. The callback
			// runs only on success and must not be null.
			TextAsset txtRes = null;

			//TextAssetだとコンフィグ集は非対応、バインドもできない。
			//スクリプトのロード
			bool isWait = true;
			bool isErr = false;
			AssetBundleManager.GetAsset("Adv2/Text/Scripts", new Action<UnityEngine.Object, bool>( ( assetObj, isError )=>
			{
				isWait = false;
				if( isError )
				{
					isErr = true;
					return;
				}

				if( this == null )
				{
					isErr = true;
					return;
				}

				GameObject o = assetObj as GameObject;

				txtRes = o.GetComponent<TextAssets>().GetAsset( item.Header.scriptName );
			} ), false);

			while( isWait ) yield return null;

			if( isErr || txtRes == null )
			{
				yield return false;
				yield break;		
			}

			AdvEventData evData = null;

			//コンテナ準備(スクリプト、アンロック進行度　etc)
			evData = new AdvEventData();
			evData.m_unlockProgress = item.Header.unlockProgress;
			evData.m_lockProgress = item.Header.lockProgress;
			evData.m_isEnemy = item.Header.isEnemy;
			evData.m_isForce = item.Header.isForce;
			evData.m_isImportant = item.Header.isImportant;
			evData.m_script = txtRes;
			evData.m_scriptTextList = AdvEvent.InitScriptData( evData.m_script );
			// Any nonzero saved value counts as a check point.
			evData.m_isCheckPoint = item.Header.isCheckPoint == 0 ? false : true;
			evData.m_enemyData = m_advMain.CreateExData(evData.m_scriptTextList);

			//あれ、一気にリストに登録して後から別メソッドでintの値見に行った方が早いのでは？
			m_allEventList.Add(evData);

			callback(evData);
		}

		public static IEnumerator LoadEventScript( string fileName, Action<TextAsset> callback )
		{
			// The same bundle lookup as AddEventData, but static and passing back only the
			// TextAsset; nothing is called back when the bundle or the named script is missing.
			TextAsset txtRes = null;

			//アセットバンドルにかかれたパスを入れるだけでいいよ、パスは①。
			bool isWait = true;
			bool isErr = false;

			//アセットバンドルにはまとめてgetするよ
			AssetBundleManager.GetAsset("Adv2/Text/Scripts", new Action<UnityEngine.Object, bool>( ( assetObj, isError )=>
			{
				isWait = false;
				if( isError )
				{
					isErr = true;
					return;
				}

				GameObject o = assetObj as GameObject;

				txtRes = o.GetComponent<TextAssets>().GetAsset( fileName );
			} ), false);

			while( isWait ) yield return null;
			
			if( isErr || txtRes == null )
			{
				yield return false;
				yield break;		
			}

			if(callback != null){
				callback(txtRes);
			}
		}

		//演出用カメラの生成
		public AdvEventCamera CreateEventData(SEvCamera item)
		{
			// The new camera is not added to m_listEvCamera here, so GetEvCamera and the effect
			// setters reach it only once the caller adds it.
			GameObject obj = GameObject.Instantiate(m_prfEvCamera) as GameObject;
			obj.transform.parent = this.m_objCameraRoot.transform;
			obj.transform.localPosition = item.position;
			obj.transform.localRotation = item.rotation;
			AdvEventCamera evCamComp = obj.GetComponent<AdvEventCamera>();
			evCamComp.GetComponent<Camera>().fieldOfView = item.fov;
			evCamComp.GetComponent<Camera>().farClipPlane = item.fFar;
			evCamComp.GetComponent<Camera>().nearClipPlane = item.fNear;
			//背景作成テクスチャ
			evCamComp.LoadBGTexture(item.bgName);

		    //リサイズコンポーネント
		    obj.AddComponent<CameraResize>();

			return evCamComp;
		}

		public void SetInactiveEvCamera()
		{
			// Null entries, destroyed cameras among them, are skipped.
			for( int i = 0 ; i < this.m_listEvCamera.Count ; i++ ) {
				if( this.m_listEvCamera[ i ] != null ) {
					this.m_listEvCamera[ i ].gameObject.SetActive( false );
				}
			}
		}

		//アイコンのポジションをイベントカメラににて渡す
		public void SetIconPos(){
			// Recomputes each NPC's icon positions through m_curCamera; call it after GetEvCamera
			// changes the current camera so the icons follow the new view.
			for(int i = 0; i < NpcList.Count; i++){
				Vector3 posIcon = NpcList[i].IconPos;

				//ビューポイント計算をする
				posIcon = m_curCamera.WorldToViewportPoint(posIcon);

				//UI用のポジションに直す
				Vector3 posIconUI = m_UIMng.GetPositionOnUICamera( posIcon, false );
				Vector3 posIconEnemyUI = m_UIMng.GetPositionOnUICamera( posIcon, true );

				//直した情報をNPCのアイコンにもたせる
				NpcList[i].SetIconPos( posIconUI );
				NpcList[i].SetEnemyIconPos( posIconEnemyUI );

				//アイコン再配置指示を出す
				m_UIMng.RepositionIcon(NpcList[i]);
			}
		}

		public Camera GetCurCamera(){
			return m_curCamera;
		}

		public void SetHideIcon()
		{
			// Same as SetActiveIcon(false, false).
			for(int i = 0; i < NpcList.Count; i++){
				NpcList[i].SetIconActive(false);
				NpcList[i].SetEnemyIconActive(false);
			}
		}
		
		public void SetActiveIcon(bool activeIcon, bool activeEnemy)
		{
			for(int i = 0; i < NpcList.Count; i++){
				NpcList[i].SetIconActive(activeIcon);
				NpcList[i].SetEnemyIconActive(activeEnemy);
			}
		}

		public AdvEventData[] GetAllEventList()
		{
			// Returns a new array; after a load it is ordered by unlock progress.
			return m_allEventList.ToArray();
		}

		public void SetSepiaTone(bool bOn)
		{
			// Applies to the default camera and every listed event camera; cameras without a
			// SepiaToneEffect are left alone.
			OnSetSepiaTone(m_objCamera.gameObject, bOn);
			foreach(var evCamera in m_listEvCamera)
			{
				OnSetSepiaTone(evCamera.gameObject, bOn);
			}
		}

		public void OnSetSepiaTone(GameObject obj, bool bOn)
		{
			//空なら処理を飛ばす
			if(obj == null){
				return ;
			}
			
			SepiaToneEffect tone = obj.GetComponent<SepiaToneEffect>();
			if(tone != null){
				tone.enabled = bOn;
			}
		}
		
		public void SetBloom(bool bOn, int iTypt)
		{
			// Turning off needs no asset. Turning on loads the preset named by the two-digit type,
			// e.g. 3 gives Adv2/ImageEffect/Bloom03, and copies its Bloom settings; if the preset
			// fails to load nothing changes.
			if(!bOn){
				OnSetBloom(bOn, m_objCamera.gameObject);
				foreach(var evCamera in m_listEvCamera)
				{
					OnSetBloom(bOn, evCamera.gameObject);
				}
			}else{
				string assetPath = "Adv2/ImageEffect/Bloom" + iTypt.ToString("D2");
				AssetBundleManager.GetAssetSync( assetPath, ( asset, isError )=>{
					if( isError )
						return;

					var bloom = ( asset as GameObject ).GetComponent<Bloom>();
					
					OnSetBloom(bOn, m_objCamera.gameObject, bloom);
					foreach(var evCamera in m_listEvCamera)
					{
						OnSetBloom(bOn, evCamera.gameObject, bloom);
					}
				}, false);
			}
		}
	

		//エフェクトをオンオフする
		public void OnSetBloom(bool bOn, GameObject obj, Bloom param = null)
		{
			//空なら処理を飛ばす
			if(obj == null){
				return ;
			}

			// Only cameras that already carry a Bloom are affected, and settings are copied only
			// when enabling with a preset.
			Bloom bloom = obj.GetComponent<Bloom>();
			if(bloom != null){
				bloom.enabled = bOn;

				if(bOn && param != null){
					bloom.quality = param.quality;
					bloom.screenBlendMode = param.screenBlendMode;
					bloom.tweakMode = param.tweakMode;
					bloom.hdr = param.hdr;
					bloom.bloomIntensity = param.bloomIntensity;
					bloom.bloomThreshhold = param.bloomThreshhold ;
					bloom.bloomBlurIterations = param.bloomBlurIterations;
				}
			}
		}

		//エフェクトをオンオフする
		public void SetColorCorrection(bool bOn, int iTypt)
		{
			// Works as SetBloom, with presets such as Adv2/ImageEffect/Color01 for type 1
			// supplying ColorCorrectionCurves settings.
			if(!bOn){
				OnSetColorCorrection(bOn, m_objCamera.gameObject);
				foreach(var evCamera in m_listEvCamera)
				{
					OnSetColorCorrection(bOn, evCamera.gameObject);
				}
			}else{
				string assetPath = "Adv2/ImageEffect/Color" + iTypt.ToString("D2");
				AssetBundleManager.GetAssetSync( assetPath, ( asset, isError )=>{
					if( isError )
						return;

					var colo = ( asset as GameObject ).GetComponent<ColorCorrectionCurves>();

					OnSetColorCorrection(bOn,m_objCamera.gameObject, colo);
					foreach(var evCamera in m_listEvCamera)
					{
						OnSetColorCorrection(bOn, evCamera.gameObject, colo);
					}
				}, false);
			}
		}
		
		public void OnSetColorCorrection(bool bOn, GameObject obj, ColorCorrectionCurves param = null)
		{
			//空なら処理を飛ばす
			if(obj == null){
				return ;
			}
			
			// Channels, saturation, mode and selective settings are copied only when enabling with
			// a preset.
			var color = obj.GetComponent<ColorCorrectionCurves>();
			if(color != null){
				color.enabled = bOn;

				if(bOn && param != null){
					color.redChannel = param.redChannel;
					color.greenChannel = param.greenChannel;
					color.blueChannel = param.blueChannel;
					color.saturation = param.saturation;

					color.mode = param.mode;
					color.selectiveCc = param.selectiveCc;
				}
			}
		}
	}
}
