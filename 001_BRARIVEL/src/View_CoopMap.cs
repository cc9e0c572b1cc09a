// ---------------------------------------------
// View_CoopMap.cs
// フィールドマップを操作するクラス
// ---------------------------------------------
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BRARIVEL.Net.Classes.Quest;
using BRARIVEL.Net.Master;
#pragma warning disable
using BRARIVEL;
#pragma warning restore

public class View_CoopMap : MonoBehaviour
{
	#region オブジェクト

	/** プレハブ */
	public GameObject spotPrefab;   // スポット
	public GameObject routePrefab;  // ルート

	/** 親オブジェクト */
	public GameObject goSpotRoot;   // 親オブジェクトスポット
	public GameObject goRouteRoot;  // 親オブジェクトルート

	#endregion

	/** インスタンス */
	public UIPanel panelRect;

	/** フィールドマップ */
	public const int GridWNum = 22;  // 横マス数
	/// <summary>
	/// GetSpotPos divides the panel clip region into GridWNum by GridHNum cells, one cell for each
	/// map coordinate.
	/// </summary>
	public const int GridHNum = 12;  // 縦マス数

	/** 初期配置位置 */
	public UnityEngine.Transform[] m_startPosition { get; private set; }
	public PlayerPiece[] m_playerPieceObj;

	/** スポットリスト */
	public Spot[] m_spot_points { get; private set; }

	/** ルートリスト */
	public List<Road> m_road_points { get; private set; }

	/** マップデータ */
	public CoopMapData Map { get; private set; }

	/// <summary>
	/// マップ初期化
	/// </summary>
	public void Init(int questCN)
	{
		// If the quest is not found, nothing is built and any existing map state is left as it
		// was.
		MstQuest.List quest = MasterDataManager.Master.QUEST.GetQuestDetailedInfo(questCN);
		if (quest == null)
			return;

		this.Init(quest);
	}

	/// <summary>
	/// マップ初期化
	/// </summary>
	public void Init(MstQuest.List quest)
	{
		CoopMapData map_data = new CoopMapData();
		map_data.Init(quest.MAP);
		this.Init(map_data);
	}

	/// <summary>
	/// マップ初期化
	/// </summary>
	public void Init(CoopMapData map)
	{
		// マップデータ
		this.Map = map;

		// 開始位置
		m_startPosition = new UnityEngine.Transform[4];

		// Spots are stored at SpotId - 1, so SpotIds are expected to run from 1 to the spot count;
		// m_startPosition has four slots.
		m_spot_points = new Spot[map.Spots.Count];
		m_road_points = new List<Road>();

		// スポット生成
		foreach (var spot in map.Spots) {
			// All spots are created before any route because MakeRoute looks spots up by location
			// number and reads their positions.
			MakeSpot(spot);
		}

		// ルート生成
		foreach (var road in map.Roads) {
			MakeRoute(road);
		}

		// 隣接スポットの設定
		foreach (var spot in m_spot_points) {
			spot.SetNearSpot();
			spot.SetIcon(Spot.eIconType.NONE);
			// スポットに十字マークがうっすら出ていたので表示を消す
		}

		// Enemy-home visibility and movement costs are computed last, once all spots and routes
		// exist.
		SetVisibleEnemyHome();
		ChangeRoad();

		TutorialController.UpdatePoint ("COOP_VIEW_COOP_MAP");
	}

	/// <summary>
	/// マラソンタワー専用
	/// </summary>
	public void InitForSpecialMission(CoopMapData map)
	{
		this.Init (map);

		// Clearing m_startPosition after Init leaves this mode without start positions.
		m_startPosition = null;
	}

	/// <summary>
	/// ロケーションNOからスポットを取得
	/// </summary>
	public Spot GetSpotWithLocationNo(int no)
	{
		// Array.Find returns the first match or null; empty slots are skipped.
		return System.Array.Find(m_spot_points, p =>
			(p != null)
			&& (p.Data.Location != null)
			&& (p.Data.Location.NO == no));
	}

	public Spot GetSpotWithSpotId(int id)
	{
		return System.Array.Find(m_spot_points, p =>
			(p != null)
			&& (p.Data.Location != null)
			&& (p.SpotId == id));
	}

	/// <summary>
	/// ロケーション種別から指定スポットを取得
	/// </summary>
	public Spot[] GetSpotsWithType(int type)
	{
		return System.Array.FindAll(m_spot_points, p =>
			(p != null)
			&& (p.Data.Location != null)
			&& (p.Data.Location.TYPE == type));
	}

	/// <summary>
	/// 始点スポットNoと終点スポットNoからルートを取得
	/// </summary>
	public Road GetRoadWithSpotId(int startId, int endId)
	{
		// The road is resolved in the map data first, then matched to its view object by road NO;
		// if either lookup fails, the result is null.
		var roadData = this.Map.GetRoadWithSpotId(startId, endId);
		if(roadData == null)
			return null;

		return m_road_points.Find(p => p.Data.Road.NO == roadData.Road.NO);
	}

	public bool IsEnableAttackBoss()
	{
		return this.Map.IsVisibleEnemyHome();
	}

	/// <summary>
	/// 敵の本陣を発見済みにする
	/// </summary>
	public void SetVisibleEnemyHome()
	{
		var enableAttackEnemy = this.IsEnableAttackBoss();
		// The spot with location type 1 is the enemy home; it and its adjoining roads are shown or
		// hidden together, following Map.IsVisibleEnemyHome.
		var enemyHome = System.Array.Find(m_spot_points, p => p.Data.Location.TYPE == 1);
		if (enemyHome != null)
		{
			enemyHome.gameObject.SetActive(enableAttackEnemy);
			foreach (var road in enemyHome.Data.NearRoads)
			{
				var roadItem = m_road_points.Find(p => p.Data.Road.NO == road.Road.NO);
				if (roadItem == null)
					continue;

				roadItem.Data.SetVisible(enableAttackEnemy);
				roadItem.gameObject.SetActive(enableAttackEnemy);
			}
		}
	}

	/// <summary>
	/// ルートの矢印を削除
	/// </summary>
	public void RemoveArrow(PhotonDataBase.ePlayerNum playerNum)
	{
		foreach (var route in m_road_points)
			route.RemoveArrow(playerNum);
	}

	/// <summary>
	/// 指定スポットのワールド座標を取得
	/// </summary>
	public UnityEngine.Vector3 GetSpotPos(Location location)
	{
		if(this.panelRect != null)
			return GetSpotPos(location.POS.X, location.POS.Y, this.panelRect.finalClipRegion);

		return Vector3.zero;
	}

	public static UnityEngine.Vector3 GetSpotPos(int x, int y, UnityEngine.Vector4 clipRegion)
	{
		var pos = UnityEngine.Vector3.zero;

		// Coordinates are 1-based cell centres. For a clip region centred at (0,0), 440 wide and
		// 240 tall, each cell is 20 by 20, left becomes -210 and top 110, so (1,1) maps to
		// (-210,110) and (22,12) to (210,-110).
		var left = clipRegion.x - clipRegion.z * 0.5f;
		var top = clipRegion.y + clipRegion.w * 0.5f;
		var w = clipRegion.z / View_CoopMap.GridWNum;
		var h = clipRegion.w / View_CoopMap.GridHNum;

		// ずれを直す
		left += w * 0.5f;
		top -= h * 0.5f;

		pos.x = left + (x - 1) * w;
		pos.y = top - (y - 1) * h;

		return pos;
	}

	/// <summary>
	/// 指定スポットに接続しているルートの表示を切り替える
	/// </summary>
	public void SetVisibleNearRoad(Spot spot, bool flag, bool bRestore)
	{
		// EXT._1 to EXT._4 hold neighbouring location numbers, and 0 means no neighbour.
		int[] nextNo = new int[]
		{
			spot.Data.Location.EXT._1,
			spot.Data.Location.EXT._2,
			spot.Data.Location.EXT._3,
			spot.Data.Location.EXT._4,
		};

		foreach (int no in nextNo)
		{
			if (no == 0) continue;
			var nearSpot = Map.GetSpotWithLocationNo(no);
			if (nearSpot == null) continue;

			// A road matches whether it was recorded from this spot to the neighbour or the other
			// way round.
			var roadObj = m_road_points.Find(p =>
			{
				if (p.Data == null) return false;
				if ((p.Data.Road.END.A == spot.Data.Location.NO) && (p.Data.Road.END.B == nearSpot.Location.NO))
					return true;
				if ((p.Data.Road.END.B == spot.Data.Location.NO) && (p.Data.Road.END.A == nearSpot.Location.NO))
					return true;
				return false;
			});

			if (roadObj == null)
				continue;

			// Roads already in the requested state are skipped, so the appear effect is not
			// replayed.
			if (roadObj.Data.IsVisible == flag)
				continue;

			roadObj.Data.SetVisible(flag);
			roadObj.gameObject.SetActive(flag);

			// 活性化の時だけエフェクトを再生する
			if (flag && !bRestore)
			{
				// The effect plays only when a road is being shown and the call is not restoring
				// an earlier state.
				roadObj.PlayAppearEffect();
			}
		}
	}

	/// <summary>
	/// 次に進めるスポットを取得
	/// </summary>
	public Spot[] GetNearSpot(Spot spot)
	{
		var list = new List<Spot>();

		foreach (var road in spot.Data.NearRoads)
		{
			// The far end is whichever end differs from this spot; a road with both ends at this
			// spot yields 0 and is skipped.
			var no =
				(road.Road.END.A != spot.Data.Location.NO) ? road.Road.END.A :
				(road.Road.END.B != spot.Data.Location.NO) ? road.Road.END.B : 0;
			if (no == 0)
				continue;

			var nearSpot = this.GetSpotWithLocationNo(no);
			if (nearSpot != null)
			{
				list.Add(nearSpot);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// スポット生成
	/// </summary>
	private void MakeSpot(SpotData spotData)
	{
		// インスタンス生成
		var obj = UIBase.InstantiatePrefab(goSpotRoot, spotPrefab);
		var spot = obj.GetComponentIfNeedAdd<Spot>();
		spot.Init(this, spotData);

		// 座標適用
		spot.transform.localPosition = this.GetSpotPos(spotData.Location);
		m_spot_points[spotData.SpotId - 1] = spot;

		// 初期位置なら配列にも保持する
		if (spotData.Location.TYPE == 2)
		{
			// Start spots (location type 2) are also recorded by EXT._1, so EXT._1 values 1 to 4
			// fill slots 0 to 3.
			m_startPosition[spotData.Location.EXT._1 - 1] = obj.transform;
		}
	}

	/// <summary>
	/// ルート生成
	/// </summary>
	private void MakeRoute(RoadData road)
	{
		var startSpot = GetSpotWithLocationNo(road.Road.END.A);
		var endSpot = GetSpotWithLocationNo(road.Road.END.B);

		// Unless both end spots exist, no route object is created.
		if (startSpot == null)
		{
			return;
		}

		if (endSpot == null)
		{
			return;
		}

		var start = startSpot.transform.localPosition;
		var end = endSpot.transform.localPosition;

		// 各スポット間の距離、角度
		var diff = end - start;

		// インスタンス生成
		var obj = UIBase.InstantiatePrefab(goRouteRoot, routePrefab);
		var route = obj.GetComponentIfNeedAdd<Road>();
		// 座標適用
		route.Init(road, (start + end) * 0.5f, Quaternion.FromToRotation(Vector3.right, diff), (int) diff.magnitude);
		// Routes whose data is not visible start hidden only in special missions.
		if (GameStateManager.IsSpecialMission)
		{
			obj.SetActive(road.IsVisible);
		}
		m_road_points.Add(route);
	}

	/// <summary>
	/// 移動コスト再計算
	/// </summary>
	public void ChangeRoad()
	{
		// Costs are cleared before both passes so that values from an earlier layout do not carry
		// over; field artillery is applied before supply.
		ResetRoad();
		SetFieldArtilleryRoad();
		SetSupplyRoad();

	}

	public Road MakeArrow(int startId, int endId, PhotonDataBase.ePlayerNum playerNum = PhotonDataBase.ePlayerNum.PLAYER0)
	{
		// エラー処理
		var road = this.GetRoadWithSpotId(startId, endId);
		// The result is null when no road joins the two spots or either spot is missing from the
		// map data; the arrow is drawn by location number, not SpotId.
		if (road == null)
		{
			return null;
		}

		SpotData type = Map.GetSpotWithSpotId(startId);
		SpotData next = Map.GetSpotWithSpotId(endId);

		if (type == null || next == null)
			return null;


		road.MakeArrow(type.Location.NO, next.Location.NO, playerNum);
		return road;
	}

	/// <summary>
	/// 道路の状態を初期化
	/// </summary>
	private void ResetRoad()
	{
		foreach (var road in m_road_points)
			road.ResetRoad();
	}

	/// <summary>
	/// 自軍支援包囲の移動コストを計算
	/// </summary>
	private void SetFieldArtilleryRoad()
	{
		// Unoccupied spots of location type 9 are the sources for field artillery; SetSupplyRoad
		// uses type 8 in the same way.
		var target_spots = System.Array.FindAll(m_spot_points, p =>
			(p.Data.Location.TYPE == 9) && !Map.IsOccupied(p.SpotId));
		foreach (var spot in target_spots)
			_SetRoadCore(spot, Road.eRoadType.FieldArtillery);
	}

	/// <summary>
	/// 補給物資の移動コストを計算
	/// </summary>
	private void SetSupplyRoad()
	{
		var target_spots = System.Array.FindAll(m_spot_points, p =>
			(p.Data.Location.TYPE == 8) && !Map.IsOccupied(p.SpotId));
		foreach (var spot in target_spots)
			_SetRoadCore(spot, Road.eRoadType.Supply);
	}

	/// <summary>
	/// 移動コストを計算
	/// </summary>
	private void _SetRoadCore(Spot spot, Road.eRoadType roadType)
	{
		// Costs spread outward from the source in waves; each entry pairs a spot with the cost to
		// reach it, starting at 0.
		var list = new List<KeyValuePair<Spot, int>>();
		list.Add(new KeyValuePair<Spot, int>(spot, 0));

		while (list.Count > 0)
		{
			var next = new List<KeyValuePair<Spot, int>>();

			// 現在スポットから隣接スポットへ移動を試みる
			foreach (var from in list)
			{
				foreach (var to in from.Key.NearSpot)
				{
					// The spread stops at occupied spots, start spots (type 2), and roads that are
					// missing or hidden.
					if (this.Map.IsOccupied(to.SpotId))
						continue;

					if (to.Data.Location.TYPE == 2)
						continue;

					var road = GetRoadWithSpotId(from.Key.SpotId, to.SpotId);
					if (road == null)
						continue;
					if (road.Data.IsVisible == false)
						continue;

					// 必要移動コスト
					var totalAP = from.Value + road.Data.Road.LENGTH;

					// ロールタイプの最短経路に更新
					if (road.ChangeRoad(roadType, from.Key.Data.Location.NO, to.Data.Location.NO, totalAP))
					{
						// A spot joins the next wave only when Road.ChangeRoad accepts the new
						// cost.
						next.Add(new KeyValuePair<Spot, int>(to, totalAP));
					}
				}
			}

			list = next;
			// Field artillery stops after the first wave, so only spots one road from the source
			// get a cost; supply keeps going until a wave adds nothing.
			if (roadType == Road.eRoadType.FieldArtillery)
				break;
		}
	}
}
