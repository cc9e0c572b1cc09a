/*
 * Builds a graph of map spots and roads from a quest map and answers queries over it. Init must
 * run first. It gives each location a SpotId and links both ends of every road whose ends are
 * known spots into NearRoads and NearSpots. Lookups go by location NO or by SpotId. Occupation is
 * read from PhotonDataBase in coop play or from the special mission manager. It drives the
 * enemy-home visibility rules, the supply and field artillery lookups, and SearchRoute's ignore
 * list.
 */
using BRARIVEL.Net.Master;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BradeRel.Unity;

public class CoopMapData
{
	public MstQuest.Map Map { get; private set; }
	public List<SpotData> Spots { get; private set; }
	public List<RoadData> Roads { get; private set; }

	/// <summary>
	/// Rebuilds Spots and Roads from scratch, so calling it again discards earlier data. The
	/// asserts only report, and a null map leaves both lists empty.
	/// </summary>
	public void Init(MstQuest.Map map)
	{
		Map = map;
		CSDebug.Assert(Map != null, "MapQuest.Map == null");
		CSDebug.Assert(Map.LOCATION != null, "MapQuest.Location == null");
		CSDebug.Assert(Map.ROAD != null , "MapQuest.Road == null");

		Spots = new List<SpotData>();
		Roads = new List<RoadData>();

		if (Map == null) {
			return;
		}

		// ロケーションスポットのコンテナを作る
		foreach(var l in Map.LOCATION) {
			if (l == null) {
				continue;
			}

			// An id of 0 means unassigned, and the range check below drops it.
			int id = 0;
            // AB工面だと配置情報にいろいろ紐付けている都合で、拡張に書いてる列番に沿わないやつがいる
            if (!GameStateManager.IsSpecialMission)
            {

                // TYPE 2 is PlayerPosition in SpotType. Its SpotId comes from EXT._1, and only 1
                // to 4 are kept.
                if (l.TYPE == 2)
                {
                    id = l.EXT._1;
                    if (id < 1 || id > 4)
                    {
                        continue;
                    }
                }
                else if (l.TYPE == 1)
                {
                    // TYPE 1 is EnemyHome, which takes the last id, equal to the location count.
                    id = Map.LOCATION.Length;
                }
                else
                {
                    // ID指定なくて位置情報の配列をずらして番号振ってるやつの場合
                    // 拡張にID持ってる奴はそれを信用して、番号が被らない奴を探す
                    // めんどくさそうだから 一回で終わらせる

                    // 味方初期位置は前から４つが埋まる運用で固定
                    for (int j = 4; j < Map.LOCATION.Length - 1; j++)
                    {
                        if (Spots.Any(p => p.SpotId == j + 1))
                        {
                            continue;
                        }

                        id = j + 1;
                        break;
                    }

                }
            }
            else
            {
                // In a special mission every location takes the lowest id from 1 up that no
                // earlier spot holds, so ids follow the order of non-null locations.
                for (int j = 0; j < Map.LOCATION.Length; j++)
                {
                    if (Spots.Any(p => p.SpotId == j + 1))
                    {
                        continue;
                    }

                    id = j + 1;
                    break;
                }


            }

			// 安全弁
			if (id < 1 || id > Map.LOCATION.Length) {
				continue;
			}

			Spots.Add(new SpotData(l, id));
			}

		// 道スポットのコンテナを作る
		foreach(var r in Map.ROAD) {
			if (r == null) {
				continue;
			}

			RoadData road = new RoadData(r);

			// Road ends hold location NOs, not SpotIds.
			SpotData a = GetSpotWithLocationNo(r.END.A);
			SpotData b = GetSpotWithLocationNo(r.END.B);
				
			// A road whose end is not a known spot is skipped.
			if (a == null) {
				continue;
			}

			if (b == null) {
                continue;
			}

			// Each end records the road and the spot at the other end, so adjacency is symmetric.
			a.AddRoad(road, Spots);
			b.AddRoad(road, Spots);
			Roads.Add(road);
		}

		return;
	}

	/// <summary>落としてきた元のnoからスポット情報を引く</summary>
	public SpotData GetSpotWithLocationNo(int no)
	{
		// Returns the first spot with that location NO, or null if there is none.
		return Spots.Find(p => p.Location.NO == no);
	}

	/// <summary>隣接mapから呼ばれる用。kickscriptに記述されてる番号から、同期用に作った番号リストに付直されている内部的な番号を引いてくる</summary>
	public SpotData GetSpotWithSpotId(int id)
	{
		// Returns null when no spot has the id, and SearchRoute treats such a spot as skipped.
		return Spots.Find(p => p.SpotId == id);
	}

	/// <summary>スポットリストから特定のタイプのものだけ拾う</summary>
	public List<SpotData> GetSpotsWithType(int type)
	{
		return Spots.FindAll(p => p.Location != null && p.Location.TYPE == type);
	}

	public RoadData GetRoadWithSpotId(int id_a, int id_b)
	{
		SpotData a = GetSpotWithSpotId(id_a);
		SpotData b = GetSpotWithSpotId(id_b);
		return GetRoadWithSpot(a, b);
	}

	/// <summary>
	/// Null when either spot is missing or the two share no road.
	/// </summary>
	public RoadData GetRoadWithSpot(SpotData spot_a, SpotData spot_b)
	{
		if(spot_a == null || spot_b == null)
			return null;

		return spot_a.GetRoad(spot_b);

	}



	/// <summary>
	/// Uses the first EnemyHome spot and returns false if there is none. EXT._1 equal to 1 forces
	/// visibility. Otherwise EXT._2 picks the rule: 0 is visible, 1 needs all EnemyBase spots
	/// occupied, 2 needs an open road to the home, and 3 needs every battle spot but the home
	/// occupied. Other values count as visible.
	/// </summary>
	public bool IsVisibleEnemyHome()
	{
		SpotData SpotTypeEnemyHome = Spots.Find(p => p.Location.TYPE == (int)SpotData.SpotType.EnemyHome);
		if(SpotTypeEnemyHome == null)
		{
			return false;
		}

		BRARIVEL.Net.Classes.Quest.Location location = SpotTypeEnemyHome.Location;
		if(location.EXT._1 == 1 )
		{
			return true;
		}
		switch(location.EXT._2)
		{
		case 0:
			return true;
		case 1:
		{
			return IsAllOccupiedEnemyBase();
		}
		case 2:
		{
			return IsOpenRoad(SpotTypeEnemyHome);
		}
		case 3:
		{
			return IsAllOccupiedWithoutEnemyHome();
		}

		}

		return true;
	}

	bool IsAllOccupiedEnemyBase()
	{
		// Without the coop data source or the special mission manager, the check reports false
		// instead of reading occupation.
		if(GameStateManager.IsCoopPlay && PhotonDataBase.GetInst() == null)
			return false;

        if (GameStateManager.IsSpecialMission && !SpecialMission.Map.Manager.IsExists)
            return false;
		// With no EnemyBase spots the loop never runs and the result is true.
		List<SpotData> spots = Spots.FindAll(p => p.Location != null && p.Location.TYPE == (int)SpotData.SpotType.EnemyBase);
		foreach(var e in spots)
		{
			if(!IsOccupied(e.SpotId))
				return false;
		}

		return true;
	}

	bool IsOpenRoad(SpotData spot)
	{
		if(GameStateManager.IsCoopPlay && PhotonDataBase.GetInst() == null)
			return false;

        if (GameStateManager.IsSpecialMission && !SpecialMission.Map.Manager.IsExists)
            return false;
		// A neighbour that is not an EnemyCrosslinkedBase opens the road at once, while a
		// crosslinked neighbour does so only when occupied. No qualifying neighbour gives false.
		foreach(RoadData road in spot.NearRoads)
		{
			if(road == null)
				continue;
			
			SpotData near_spot = null;
			// The far end is whichever road end differs from this spot's NO.
			if(road.Road.END.A == spot.Location.NO)
				near_spot = Spots.Find(p => p.Location.NO == road.Road.END.B);
				
			if(road.Road.END.B == spot.Location.NO)
				near_spot = Spots.Find(p => p.Location.NO == road.Road.END.A);
				
			if(near_spot == null)
				continue;

			// 敵の連結拠点
			if(near_spot.Location.TYPE == (int)SpotData.SpotType.EnemyCrosslinkedBase)
			{
				if(!IsOccupied(near_spot.SpotId))
					continue;
			}

			return true;
		}

		return false;
	}

	bool IsAllOccupiedWithoutEnemyHome()
	{
		if(GameStateManager.IsCoopPlay && PhotonDataBase.GetInst() == null)
			return false;

        if (GameStateManager.IsSpecialMission && !SpecialMission.Map.Manager.IsExists)
            return false;
        //敵戦闘発生インデックスがブランクのものは敵がいないのでスルー
        List<SpotData> spots = Spots.FindAll(p => p.Location != null && p.Location.BATTLE_CN  != 0);
		foreach(var e in spots)
		{
			if(e.Location.TYPE == (int)SpotData.SpotType.EnemyHome)
				continue;

			if(!IsOccupied(e.SpotId))
				return false;
		}

		return true;
	}

	/// <summary>占領状態(true...占領)</summary>
	public bool IsOccupied(int spotId)
	{
		// Outside coop play and special missions nothing counts as occupied.
		if (GameStateManager.IsCoopPlay)
        {
            return PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetIsSpotOccupied(spotId);
        }
        else if(GameStateManager.IsSpecialMission)
        {
            return SpecialMission.Map.Manager.IsOccupied(spotId);
        }
        return false;
	}

	/// <summary>
	/// Finds an unoccupied SupplyBase, in Spots order, that is the spot itself or reaches it
	/// without passing an occupied spot, and returns its EXT._1 as cure_per. Occupied spots go into
	/// SearchRoute's ignore list, so an occupied target spot gets false.
	/// </summary>
	public bool GetSupplyBaseData(int spotId, out int cure_per)
	{
		cure_per = 0;

		SpotData spot = GetSpotWithSpotId(spotId);
		if(spot == null)
			return false;

		List<int> ignoreSpotIds = new List<int>();
		foreach(SpotData sp in Spots)
		{
			if(!IsOccupied(sp.SpotId))
				continue;
			
			ignoreSpotIds.Add(sp.SpotId);
		}

		foreach(SpotData sp in Spots)
		{
			if(sp.Location.TYPE != (int)SpotData.SpotType.SupplyBase)
				continue;
			
			if(IsOccupied(sp.SpotId))
				continue;

			if(sp.SpotId == spot.SpotId || SearchRoute(sp.SpotId, spot.SpotId, ignoreSpotIds).Count > 0)
			{
				cure_per = sp.Location.EXT._1;

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks the spot's neighbours first, then the spot itself, and returns EXT._1 to _3 of the
	/// first unoccupied FieldArtilleryBase. All three outputs stay 0 on false.
	/// </summary>
	public bool GetFieldArtilleryBaseData(int spotId, out int aming, out int attack, out int element)
	{
		aming = 0;
		attack = 0;
		element = 0;

		SpotData spot = GetSpotWithSpotId(spotId);
		if(spot == null)
			return false;

		List<SpotData> targetSpots = new List<SpotData>(spot.NearSpots);
		targetSpots.Add( spot );

		foreach(var spotData in targetSpots)
		{
			if(spotData.Location.TYPE != (int)SpotData.SpotType.FieldArtilleryBase)
				continue;

			if(IsOccupied(spotData.SpotId))
				continue;

			aming = spotData.Location.EXT._1;
			attack = spotData.Location.EXT._2;
			element = spotData.Location.EXT._3;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Works in two passes. The first labels spots with their summed road LENGTH to endId, relaxing
	/// outward from the end until no label improves. The second walks from startId, each step
	/// moving to a neighbour with a lower label. Returns the route including both ends, endId alone
	/// when the two match, or an empty list when startId got no label or the walk stalls.
	/// </summary>
	public List<int> SearchRoute(int startId, int endId, List<int> ignoreSpotIds = null, bool bCheckRoadVisible = true)
	{
		List<int> route = new List<int>();

		// 同じパスを通るなら、同じ道が選択されることは絶対ないと思ってやっていいんだよね…
		// 同じ目的地への最短経路なので

		Dictionary<int, int> pointMap = new Dictionary<int,int>();
		// The end always gets label 0, even when it is in ignoreSpotIds. An ignored spot is never
		// expanded or labelled from.
		pointMap[endId] = 0;

		List<int> checkList = new List<int>();
		checkList.Add(endId);

		while(true)
		{
			List<int> nextCheckList = new List<int>();

			foreach(var checkSpotId in checkList)
			{
				SpotData checkSpot = GetSpotWithSpotId(checkSpotId);
				if(checkSpot == null)
					continue;

				if(ignoreSpotIds != null && ignoreSpotIds.Contains(checkSpot.SpotId))
					continue;

				foreach(SpotData spot in checkSpot.NearSpots)
				{
					if(spot == null)
						continue;

					if(ignoreSpotIds != null && ignoreSpotIds.Contains(spot.SpotId))
						continue;

					RoadData road = spot.GetRoad(checkSpot);
					if(road == null)
						continue;

					if(bCheckRoadVisible && !road.IsVisible)
						continue;

                    // Outside special missions, zero-length roads are not passable.
                    if (!GameStateManager.IsSpecialMission && road.Road.LENGTH == 0)
                    {
                        //移動経路が無いので除外
                        continue;
                    }

					// A spot is queued again whenever its label drops, so labels settle even when
					// a longer path is found first. With roads S-A 3, A-E 2, S-B 1 and B-E 6 and
					// end E, the labels are E 0, A 2, B 6 and S 5.
					if(!pointMap.ContainsKey(spot.SpotId) || pointMap[spot.SpotId] > pointMap[checkSpotId] + road.Road.LENGTH)
					{
						pointMap[spot.SpotId] = pointMap[checkSpotId] + road.Road.LENGTH;
						nextCheckList.Add(spot.SpotId);
					}
				}
			}

			if(nextCheckList.Count <= 0)
				break;

			checkList = nextCheckList;
		}

		int currentSpotId = startId;
		if(!pointMap.ContainsKey(currentSpotId))
			return route;

		int currentPoint = pointMap[currentSpotId];
		while(true)
		{
			route.Add(currentSpotId);
			if(currentSpotId == endId)
				break;

			// A zero-length road to an equal-distance spot not yet on the route also counts as a
			// step; if no step is found the route is cleared and the walk ends.
			SpotData currentSpot = GetSpotWithSpotId(currentSpotId);
			if(currentSpot == null)
				break;
			int prevSpotId = currentSpotId;

			// The scan keeps going after a match, so the step lands on the eligible neighbour with
			// the lowest label. In the example above S moves to A (2) rather than B (6), then to
			// E, giving S, A, E.
			foreach(SpotData spot in currentSpot.NearSpots)
			{
				if(spot == null)
					continue;
					
				if(ignoreSpotIds != null && ignoreSpotIds.Contains(spot.SpotId))
					continue;

				if(!pointMap.ContainsKey(spot.SpotId))
					continue;

				int nextPoint = pointMap[spot.SpotId];
				if(currentPoint < nextPoint || (currentPoint == nextPoint && route.Contains(spot.SpotId)))
					continue;

				RoadData road = spot.GetRoad(currentSpot);
				if(road == null)
					continue;

				if(bCheckRoadVisible && !road.IsVisible)
					continue;

				// Equal labels are crossed only in special missions and only over a zero-length
				// road.
				if(currentPoint == nextPoint && (!GameStateManager.IsSpecialMission || road.Road.LENGTH != 0))
					continue;
					
				currentPoint = pointMap[spot.SpotId];
				currentSpotId = spot.SpotId;
				if(currentSpotId == endId)
					break;
			}

			if(currentSpotId == prevSpotId)
			{
				route.Clear();
				break;
			}
		}

		return route;
	}

}

/////////////// 以下　スポット関連

/// <summary>道情報をKickScriptから引っ張ってきたもの</summary>
public class RoadData
{
	/// <summary>
	/// Roads start visible. SetVisible controls whether SearchRoute may use them when
	/// bCheckRoadVisible is set.
	/// </summary>
	public RoadData(BRARIVEL.Net.Classes.Quest.Road road)
	{
		this.Road = road;
		IsVisible = true;
	}

	public BRARIVEL.Net.Classes.Quest.Road Road { get; private set; }

	// 可視状態
	public bool IsVisible { get; private set; }

	// 可視状態セッター
	public void SetVisible(bool flag)
	{
		IsVisible = flag;
	}
}

/// <summary>配置情報をKickScriptから引っ張ってきたもの</summary>
public class SpotData
{

	/// <summary>派生したテキストファイルに記述されている配置種別からマスタデータのMtsQuestLocationの番号をひっぱってこれるようマップ</summary>
	public enum SpotType
	{
		/// <summary>
		/// Values count up from 0 and are compared with Location.TYPE as ints, so their order must
		/// match the location data.
		/// </summary>
		None = 0,
		EnemyHome,
		PlayerPosition,
		EnemyPosition,
		EnemyCommunicationBase,
		PlayerCommunicationBase,
		EnemyCrosslinkedBase,
		PlayerCrosslinkedBase,
		SupplyBase,
		FieldArtilleryBase,
        EnemyBase,
		PlayerBase,
		EnemyAirBase,
		PlayerAirBase,
		SituationSpot,


	}


	/// <summary></summary>
	/// <param name="location">落としてきたやつ</param>
	/// <param name="spotId"> 1オリジンで整形した内部的番号</param>
	public SpotData(BRARIVEL.Net.Classes.Quest.Location location, int spotId)
	{
		Location = location;
		SpotId = spotId;

		NearRoads = new List<RoadData>();
		NearSpots = new List<SpotData>();
	}

	/// <summary>kickscriptを落としてきた情報</summary>
	public BRARIVEL.Net.Classes.Quest.Location Location { get; private set; }

	/// <summary>落としたのを項番どおりではなくてIDが1から連番とかになるように調整」したやつ</summary>
	public int SpotId { get; private set; }

	/// <summary>接してる道</summary>
	public List<RoadData> NearRoads { get; private set; }

	/// <summary>接してる位置情報</summary>
	public List<SpotData> NearSpots { get; private set; }

	/// <summary>高い位置なら真を返す</summary>
	public bool IsHigh
	{
		get { return	Location.POS.H == 1; }
	}

	/// <summary>吹き出しのメッセージを取引する</summary>
	public PlayerPiece.eMessageKind MessageKind
	{
		get
		{
			// Types without their own message, including None and the player types, fall back to
			// WIN.
			switch((SpotType)Location.TYPE)
			{
			case SpotData.SpotType.SupplyBase:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_SUPPLY_BASE_HIGH : PlayerPiece.eMessageKind.INDICATE_SUPPLY_BASE ;
			}
			case SpotData.SpotType.FieldArtilleryBase:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_FIELD_ARTILLERY_HIGH : PlayerPiece.eMessageKind.INDICATE_FIELD_ARTILLERY;
			}
            case SpotData.SpotType.EnemyBase:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_ENEMY_BASE_HIGH : PlayerPiece.eMessageKind.INDICATE_ENEMY_BASE;
			}
			case SpotData.SpotType.EnemyPosition:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_ENEMY_POSITION_HIGH : PlayerPiece.eMessageKind.INDICATE_ENEMY_POSITION;
			}
			case SpotData.SpotType.EnemyCommunicationBase:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_ENEMY_COMMUNICATION_BASE_HIGH : PlayerPiece.eMessageKind.INDICATE_ENEMY_COMMUNICATION_BASE;
			}
			case SpotData.SpotType.EnemyCrosslinkedBase:
			{
				return  IsHigh ? PlayerPiece.eMessageKind.INDICATE_ENEMY_CROSSLINKED_BASE_HIGH : PlayerPiece.eMessageKind.INDICATE_ENEMY_CROSSLINKED_BASE;
			}
			default:
			{
				return PlayerPiece.eMessageKind.WIN;
			}

			}
		}
	}


	/// <summary>位置情報</summary>
	public string Name
	{
		get
		{
			// A null location gives an empty name. Otherwise POS.X 1 becomes 'A', so X 3 with Y 5
			// gives "C-5".
			if (Location == null) {
				return string.Empty;
			}
			//x は数値に直してあるので英字に戻す
			return Convert.ToChar((65 + Location.POS.X - 1)) + "-" + Location.POS.Y;
		}
	}

	/// <summary>隣接関数へ通行可能な道を追加する</summary>
	public void AddRoad(RoadData road, List<SpotData> spots)
	{
		// Every call adds the road, but NearSpots stays unique when two roads join the same pair.
		NearRoads.Add(road);

		// The far end is END.A unless END.A is this spot, in which case it is END.B.
		int near = road.Road.END.A != Location.NO ? road.Road.END.A :
				  (road.Road.END.B != Location.NO ? road.Road.END.B : 0);
			// A B とも対象が居なかったら0となる

		SpotData nearSpot = spots.Find(p => p.Location.NO == near);

		if(nearSpot == null)
			return;

		if(!NearSpots.Contains(nearSpot))
			NearSpots.Add(nearSpot);
	}

	/// <summary>他スポットへの道を特定して返す</summary>
	public RoadData GetRoad(SpotData other)
	{
		// Returns the first road joining the two spots in either orientation, or null.
		foreach(RoadData road in NearRoads)
		{
			if(road.Road.END.A == Location.NO && road.Road.END.B == other.Location.NO)
				return road;
				
			if(road.Road.END.B == Location.NO && road.Road.END.A == other.Location.NO)
				return road;
		}

		return null;
	}
}
