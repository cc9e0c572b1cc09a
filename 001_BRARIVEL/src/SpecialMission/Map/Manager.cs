/*
 * Keeps the state of one special-mission map run in a single static instance and exposes it
 * through static properties and methods. Init builds a fresh instance from a quest number: it
 * loads the quest master row and builds CoopMapData from the quest's map. It then occupies the
 * start spots and, if a suspended quest is cached in the network response, replays its cleared
 * locations and current location to choose the map state. GoSpecialMission runs Init and then
 * switches to the map scene, and Destroy drops the instance. The instance-backed accessors assert
 * that Init has run and, when it has not, return a fallback such as None, null or -1 instead of
 * throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using BradeRel.Unity;
using BRARIVEL.Net;
using Master = BRARIVEL.Net.Master;

namespace SpecialMission
{
	namespace Map
	{
		/// <summary>
		/// マップマネージャクラス
		/// </summary>
		public class Manager
		{
			/// <summary>現在のシングルトンインスタンス</summary>
			private static Manager _instance = null;
		
			////////////////////////////////////////////////////////
			//	戦闘画面に必要な情報・
			////////////////////////////////////////////////////////
			/// <summary>前のシーンでの戦闘結果</summary>
			private eBattleResult _battleResult;
			
			/// <summary>マップ上での状態</summary>
			private eMapState _mapState;

			/// <summary>クエスト情報</summary>
			private BRARIVEL.Net.Master.MstQuest.List _quest = null;

			/// <summary>マップ情報</summary>
			private CoopMapData _mapData = null;

			/// <summary>一つ前に居たノード</summary>
			private int _prevSpotId;

			/// <summary>現在のノード</summary>
			private int _currentSpotId;

			/// <summary>占領済みのノードリスト</summary>
			private List<int> _occupiedSpots = new List<int>();

			/// <summary>特殊討伐情報</summary>
			private MissionInfo _missionInfo = null;

			/// <summary>選択したノードID</summary>
			private int _selectSpotId;

			/// <summary>独立ミッション達成情報</summary>
			private BRARIVEL.Net.ResIndepAchieve _indepAchieve = null;

			/// <summary>クエスト結果</summary>
			private eQuestResult _questResult;
		
			////////////////////////////////////////////////////////
			//	public method
			//	Manager情報にアクセスするために、staticなプロパティ、メソッドを
			//	作っております
			////////////////////////////////////////////////////////
			/// <summary>
			/// Managerが生成済みかチェックする
			/// </summary>
			public static bool IsExists
			{
				// Lets callers check for an active run before using the asserting accessors below.
				get { return (Manager._instance != null); }
			}
		
			/// <summary>
			/// 戦闘結果の取得、設定をする
			/// </summary>
			public static eBattleResult BattleResult
			{
				get {
					// Reading before Init trips the debug assert and yields None rather than a
					// stale value.
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return eBattleResult.None;
					}
					return Manager._instance._battleResult;
				}
				set {
					// Apart from the debug assert, writes are silently dropped when no instance
					// exists.
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance != null ) {
						Manager._instance._battleResult = value;
					}
				}
			}
		
			/// <summary>
			/// マップ状態の取得、設定をする
			/// </summary>
			public static eMapState MapState
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return eMapState.None;
					}
					return Manager._instance._mapState;
				}
				set {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance != null ) {
						Manager._instance._mapState = value;
					}
				}
			}
		
			/// <summary>
			/// クエスト結果の取得、設定をする
			/// </summary>
			public static eQuestResult QuestResult
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return eQuestResult.None;
					}
					return Manager._instance._questResult;
				}
				set {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance != null ) {
						Manager._instance._questResult = value;
					}
				}
			}
		
			/// <summary>
			/// 占領済みのノードを取得する
			/// </summary>
			public static List<int> OccupiedSpots
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return null;
					}
					// Returns the live list, not a copy, so anything a caller adds changes what
					// IsOccupied reports.
					return Manager._instance._occupiedSpots;
				}
			}
		
			/// <summary>
			/// クエスト情報を取得する
			/// </summary>
			public static BRARIVEL.Net.Master.MstQuest.List Quest
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return null;
					}
					return Manager._instance._quest;
				}
			}
		
			/// <summary>
			/// マップ情報を取得する
			/// </summary>
			public static CoopMapData MapData
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return null;
					}
					return Manager._instance._mapData;
				}
			}
		
			/// <summary>
			/// ノードリストを取得する
			/// </summary>
			public static List<SpotData> Spots
			{
				get {
					// Goes through MapData, which asserts on a missing instance; this is also null
					// when Init stopped because the quest row was missing.
					if( Manager.MapData == null ) {
						return null;
					}
					return Manager.MapData.Spots;
				}
			}
		
			/// <summary>
			/// 道のリストを取得する
			/// </summary>
			public static List<RoadData> Roads
			{
				get {
					if( Manager.MapData == null ) {
						return null;
					}
					return Manager.MapData.Roads;
				}
			}
		
			/// <summary>
			/// 一つ前に居たノードを取得する
			/// </summary>
			public static int PrevSpotId
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						// -1 marks a missing instance; a fresh instance otherwise reports 0 until
						// a spot is set.
						return -1;
					}
					return Manager._instance._prevSpotId;
				}
			}
		
			/// <summary>
			/// 現在のノードを取得設定する
			/// </summary>
			public static int CurrentSpotId
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return -1;
					}
					return Manager._instance._currentSpotId;
				}
				set {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return;
					}
					// Every assignment shifts the old current spot into PrevSpotId: with current
					// 5, setting 7 leaves prev 5 and current 7, and setting the same id twice
					// makes both equal.
					Manager._instance._prevSpotId = Manager._instance._currentSpotId;
					Manager._instance._currentSpotId = value;
				}
			}
			
			/// <summary>
			/// 現在のロケーション番号を取得する
			/// </summary>
			public static int CurrentLocationNo
			{
				get {
					// The three negative results tell failures apart: -1 for no map data, -2 for
					// no spot with the current id and -3 for a spot without a location row.
					CSDebug.Assert(Manager.MapData != null);
					if( Manager.MapData == null ) {
						return -1;
					}
					SpotData spot = Manager.MapData.GetSpotWithSpotId(Manager.CurrentSpotId);
					if( spot == null ) { return -2; }
					if( spot.Location == null ) { return -3; }
					return spot.Location.NO;
				}
			}
		
			/// <summary>
			/// ミッション情報を取得する
			/// </summary>
			public static MissionInfo MissionInfo
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return null;
					}
					return Manager._instance._missionInfo;
				}
			}
		
			/// <summary>
			/// 選択したノードIDを取得設定する
			/// </summary>
			public static int SelectSpotId
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return -1;
					}
					return Manager._instance._selectSpotId;
				}
				set {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return;
					}
					Manager._instance._selectSpotId = value;
				}
			}
		
			/// <summary>
			/// 独立ミッション達成情報を取得設定する
			/// </summary>
			public static BRARIVEL.Net.ResIndepAchieve IndepAchieve
			{
				get {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return null;
					}
					return Manager._instance._indepAchieve;
				}
				set {
					CSDebug.Assert(Manager._instance != null);
					if( Manager._instance == null ) {
						return;
					}
					Manager._instance._indepAchieve = value;
				}
			}
		
			////////////////////////////////////////////////////////
			//	座標算出や計算を行うメソッド。
			//	マップ情報クラスから呼び出して使うようにしております
			////////////////////////////////////////////////////////
			/// <summary>
			/// 回復基地の恢復データを出す
			/// </summary>
			public static bool GetSupplyBaseData( out int cure_per )
			{
				// Outputs are zeroed first, so callers get 0 and false when no map is loaded;
				// otherwise the lookup is done for the current spot only.
				cure_per = 0;
				if( MapData == null ) {
					return false;
				}
				return MapData.GetSupplyBaseData( Manager.CurrentSpotId, out cure_per );
			}

			/// <summary>
			/// 陸上砲台の攻撃データを出す
			/// </summary>
			public static bool GetFieldArtilleryBaseData( out int aming, out int attack, out int element )
			{
				// All three outputs start at 0, and the map data reads the values for the current
				// spot.
				aming = 0;
				attack = 0;
				element = 0;
				if( MapData == null ) {
					return false;
				}
				return MapData.GetFieldArtilleryBaseData( Manager.CurrentSpotId, out aming, out attack, out element );
			}

			////////////////////////////////////////////////////////
			//	盤面、インスタンス操作
			////////////////////////////////////////////////////////
			/// <summary>
			/// 特殊討伐マップ遷移を行う
			/// </summary>
			public static void GoSpecialMission( MissionInfo info )
			{
				// The flag is set and the instance is rebuilt before the scene change is
				// requested.
				GameStateManager.IsSpecialMission = true;
				Manager.Init( info );
				Scenes.Change(ESceneID.eSPECIAL_MISSION_MAP, null, false);
			}

			/// <summary>
			/// 盤面情報を初期化する
			/// </summary>
			public static void Init( MissionInfo missionInfo )
			{
				// Reaches the quest number through the mission's master info, then stores the
				// mission on the new instance, even when the quest lookup failed.
				Manager.Init( missionInfo.MstQuestInfo.CN );
				Manager._instance._missionInfo = missionInfo;
			}
		
			/// <summary>
			/// 盤面情報を初期化する
			/// </summary>
			public static void Init( int questCN )
			{
				// 新規生成し、シングルトンに登録
				Manager._instance = new Manager();
				// The previous instance is already discarded at this point, so occupied spots,
				// results and the selected spot from an earlier run are lost.
				Manager._instance._quest = BRARIVEL.Net.Master.MasterDataManager.Master.QUEST.GetQuestDetailedInfo(questCN);
				// Without a quest row the instance keeps no map data, so Spots, Roads and the spot
				// helpers return their null or negative fallbacks.
				if( Manager._instance._quest == null ) {
				 	return;
                }
				Manager._instance._mapData = new CoopMapData();

				// Map data has to exist before InitPlayerSpot, which looks up the start spots in
				// it.
				Manager._instance._mapData.Init( Manager._instance._quest.MAP );
				//マッププレイヤーの「スポットに陣」を作る
				Manager.InitPlayerSpot();

				// Reads the suspend block only when both the response cache and its quest part are
				// present; otherwise the run starts fresh at the start spot.
				ResQuest.Suspend suspend = (BRARIVEL.Net.NetworkManager.ResponseCache != null && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST != null) ? BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.SUSPEND : null;
				if( suspend != null ) {
					if( suspend.LOCATION_CLEARED != null ) {
						// Each cleared location number is mapped back to its spot and occupied;
						// numbers with no spot on this map are skipped.
						foreach( int location_no in suspend.LOCATION_CLEARED ) {
							SpotData spot = Manager.MapData.GetSpotWithLocationNo(location_no);
							if( spot == null ) { continue; }
							Manager.SetOccupy( spot.SpotId );
						}
					}
					SpotData spot_current = Manager.MapData.GetSpotWithLocationNo(suspend.LOCATION_NO);
					if( spot_current != null ) {
						Manager._instance._prevSpotId = 0;
						// Goes through the setter, so PrevSpotId ends up holding the start spot
						// that InitPlayerSpot chose.
						Manager.CurrentSpotId = spot_current.SpotId;
						// Picks the resume state: an occupied last location means the quest was
						// already won, another occupied spot resumes movement, and an unoccupied
						// spot resumes its battle.
						if( Manager.IsOccupied( spot_current.SpotId ) ) {
							if( spot_current.Location.TYPE == (int)Master.MstQuestLocation.ELocationType.Last ) {
								Manager._instance._mapState = eMapState.QuestFinish;
								Manager._instance._questResult = eQuestResult.Success;
							} else {
								Manager._instance._mapState = eMapState.Move;
							}
						} else {
							Manager._instance._mapState = eMapState.Battle;
						}
					}
				}
			}

			/// <summary>
			/// 盤面情報を消去する
			/// </summary>
			public static void Destroy()
			{
				// Drops the only reference to the state held here; the static accessors then fall
				// back to their defaults.
				Manager._instance = null;
			}
			
			/// <summary>
			/// スポット上の陣を初期状態に戻す
			/// </summary>
			public static void InitPlayerSpot()
			{
				CSDebug.Assert( Manager._instance != null );
				if( Manager._instance == null ) { return; }
				Manager._instance._prevSpotId = 0;
				// Every spot of the location-start type is occupied, and the first one in the
				// returned order becomes the current spot; when there are none, the current spot
				// keeps its previous value.
				List<SpotData> spotList = Manager.MapData.GetSpotsWithType( (int)Master.MstQuestSpot.ESpotType.LocationStart );
				if( spotList.Count > 0 ) {
					Manager.CurrentSpotId = spotList[0].SpotId;
				}
				foreach( SpotData spot in spotList ) {
					Manager.SetOccupy( spot.SpotId );
				}
			}
		
			/// <summary>
			/// スポットを占領する
			/// </summary>
			public static void SetOccupy( int spotId )
			{
				CSDebug.Assert( Manager._instance != null );
				if( Manager._instance == null ) { return; }
				// Keeps the list free of duplicates, so occupying a spot twice does nothing and
				// ids stay in first-occupied order.
				if( Manager.OccupiedSpots.Contains( spotId ) ) {
					return;
				}
				Manager.OccupiedSpots.Add(spotId);
			}
			
			/// <summary>
			/// スポットを占領しているかチェックする
			/// </summary>
			public static bool IsOccupied( int spotId )
			{
				CSDebug.Assert( Manager._instance != null );
				if( Manager._instance == null ) { return false; }
				return Manager.OccupiedSpots.Contains( spotId );
			}
		}
	}
}
