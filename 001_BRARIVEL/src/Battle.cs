/*
 * Holds the shared battle definitions: the enums for directions, steps, node states and piece
 * kinds, the 8-column by 5-row grid constants, the icon name builders and the hit roll. Grid
 * positions travel as SNodePos values. GetNodeNum turns a column and row into the flat index that
 * BattleGridMng uses for its node array, and the SNodePos operators add offsets or flat indexes.
 * CalcHitProb produces a percentage from 1 to 100, which IsHitAttack and IsHitAttackCoopEnemy
 * compare against a roll. MajinData wraps a Majin record with the state that changes during one
 * battle.
 */
using UnityEngine;

public static class Battle
{
	/// <summary>
	/// 方向enum
	/// </summary>
	public enum EDirection
	{
		eLeft		= 0,
		eRight		,
		eUp			,
		eDown		,

		cNum		,
	}

	/// <summary>
	/// Indexed by (int)EDirection and returns the opposite direction, so the order must follow
	/// EDirection: left and right swap, and up and down swap.
	/// </summary>
	public static readonly EDirection[] cReverseDir = {
		EDirection.eRight,
		EDirection.eLeft,
		EDirection.eDown,
		EDirection.eUp,
	};

	/// <summary>
	/// Z-axis rotation for each direction, indexed by (int)EDirection in the same order as the
	/// enum.
	/// </summary>
	public static readonly Vector3[] cDirRotate = {
		new Vector3( 0.0f, 0.0f, 0.0f ),
		new Vector3( 0.0f, 0.0f, 180.0f ),
		new Vector3( 0.0f, 0.0f, 270.0f ),
		new Vector3( 0.0f, 0.0f, 90.0f ),
	};

	public static readonly int cGridColumnNum = 8;	// グリッドを表示する列数
	public static readonly int cGridRowNum = 5;		// グリッドの行数
	public static readonly int cGridRowCenter = 2;		// センターとなるグリッドの行数
	public static readonly float cDescDirectionAngle = 45;	// 方向説明を表示する境界角度

	#region EDispMajinInfo
	/// <summary>
	/// マジンの情報を表示するタイミング
	/// </summary>
	public enum EDispMajinInfo
	{
		eNone,
		eDispAll,
		eDispWait,
		eAttackDisp,
		eAttackWait,

		cNum,
	}
	#endregion

	#region EStateIncPointSpAtk
	public enum EStateIncPointSpAtk
	{
		eChase = 0,
		eDefeat,
		eTurnProgress,
	}

	public static readonly int cEnablePointSpAtk = 1;	// 必殺技を使用可能とするポイント数
	#region UserData
	public class UserData
	{
		public string	m_name;
		public int		m_rank;

		public int		m_maxHP;
		public int		m_curHP;

		public int		m_pointSpAtk;
		public bool		m_enableSpAtk;
		public bool		m_runSpAtk;

		public int		m_cost;
		public int		m_maxCost;
	}
	#endregion
	#endregion

	#region EObjectType
	public enum EObjectType
	{
		eMagicGate,   // 魔神器
		eMajin,       // マジン
		eWeapon,      // 武器
		eSummoner,    // 召喚師

		cNum,
	}

	private static readonly string	cIconNameBase = "icon_";
	private static readonly string[] cIconNameSummoner = { "player_", "teki_", "player_" };
	private static readonly string[] cIconName = { "mj_00", "mj_01","mj_02" };
	private static readonly string	cIconElementName = "icon_element_0";
	private static readonly string	cIconRarityName = "icon_rarity_txt_";

	public static readonly float	cDyingHpPal      = 0.2f;	// ワンチャンと表示するHP
	/// <summary>
	/// Five arrays of eight entries each, the same shape as the grid's cGridRowNum rows by
	/// cGridColumnNum columns; scEnemyInfoPos below has the same shape.
	/// </summary>
	public static readonly int[][]	scPlayerInfoPos	 = new int[][]
	{
		new int[]{ 4, 4, 5, 5, 5, 4, 4, 4 },
		new int[]{ 4, 4, 5, 5, 5, 4, 4, 4 },
		new int[]{ 1, 1, 2, 2, 2, 1, 1, 1 },
		new int[]{ 1, 1, 2, 2, 2, 1, 1, 1 },
		new int[]{ 1, 1, 2, 2, 2, 1, 1, 1 },
	};
	public static readonly int[][]	scEnemyInfoPos	 = new int[][]
	{
		new int[]{ 4, 4, 4, 3, 3, 3, 4, 4 },
		new int[]{ 4, 4, 4, 3, 3, 3, 4, 4 },
		new int[]{ 1, 1, 1, 0, 0, 0, 1, 1 },
		new int[]{ 1, 1, 1, 0, 0, 0, 1, 1 },
		new int[]{ 1, 1, 1, 0, 0, 0, 1, 1 },
	};
	#endregion

	#region MajinData
	/// <summary>
	/// CurHP and the summon, defeat and drop flags change during battle, while BaseData supplies
	/// MaxHP.
	/// </summary>
	public class MajinData
	{
		public MajinData() {}

		public Majin BaseData
		{
			get;
			set;
		}

		public int CurHP
		{
			get;
			set;
		}

		public bool Summoned
		{
			get;
			set;
		}

		public bool Defeated
		{
			get;
			set;
		}

		public int SummonIndex
		{
			get;
			set;
		}

		public int PlayerIndex
		{
			get;
			set;
		}

		public int DropId
		{
			get;
			set;
		}

		public int HadItemId
		{
			get;
			set;
		}

		public bool DropPermit
		{
			get;
			set;
		}

		/// <summary>
		/// Resets to a fresh state: full HP, not summoned, not defeated and drop allowed. While
		/// BaseData is null it returns at once and every property keeps its value.
		/// </summary>
		public void InitParam()
		{
			if( BaseData == null )
			{
				return;
			}

			this.CurHP = this.BaseData.MaxHP;
			this.Summoned = false;
			this.Defeated = false;
			this.DropPermit = true;
		}

		/// <summary>
		/// Refills HP to BaseData.MaxHP. The summoned and defeated flags are cleared only when HP
		/// had reached 0 or below, so a majin that is still alive keeps them. DropPermit becomes
		/// false in both cases. Does nothing while BaseData is null.
		/// </summary>
		public void Revive()
		{
			if( BaseData == null )
			{
				return;
			}

			if( this.CurHP <= 0 )
			{
				this.Summoned = false;
				this.Defeated = false;
			}

			this.CurHP = this.BaseData.MaxHP;
			this.DropPermit = false;
		}
	}
	#endregion

	#region EGetItemType
	public enum EGetItemType
	{
		eGold,
		eSilver,
		eBronze,

		cNum,
	}
	#endregion

	#region EMainStep
	/// <summary>
	/// バトルのメインステップ
	/// </summary>
	public enum EMainStep
	{
		eInit,
		eStart,

		eSonar,

		eSummon,

		eBattle,

		eEnd,   
		
		eReinforce,

		//---- 敵の行動 ----
		eEnemySupply,	// 敵の補給
		eEnemyFieldGun,	// 要塞

		eResult,		// 結果画面
		eFinish,		// 終了
	}
	#endregion

	#region ENodeState
	/// <summary>
	/// ノードの状態
	/// </summary>
	public enum ENodeState
	{
		eIdle,
		eSummon,
		eAttack,
		eMove,
		eFlashing_attack,
		eFlashing_search,
		eFlashing_protect,
		eFlashing_recovery,

		cNum,
	}
	#endregion

	#region 抽選の確率定義
	/// <summary>
	/// CalcHitProb clamps to these bounds, and the top value is also the upper end of the
	/// IsHitAttack roll.
	/// </summary>
	public static readonly int	cMaxProbability	= 100;
	public static readonly int	cMinProbability	= 1;
	#endregion

	#region ESummonerType
	public enum ESummonerType
	{
		ePlayer,
		eEnemy,
		eFriend,
		
		cNum,
	}
	#endregion

	#region ETypeChooseDrop
	/// <summary>
	/// ドロップ種別
	/// </summary>
	public enum ETypeChooseDrop
	{
		eRandum,		// ランダム
		eForceDrop,		// 強制落とす
		eForceNotDrop,	// 強制落とさない
	}
	#endregion

	/// <summary>
	/// 指定座標の番号を取得
	/// </summary>
	/// <returns>The node number.</returns>
	public static int GetNodeNum( int column, int row )
	{
		// Out-of-range input is clamped to the nearest edge cell instead of failing, so the result
		// is always 0 to 39. For example, column 9 and row -1 become column 7 and row 0, giving
		// 0*8+7 = 7. A summoner position such as column -1 therefore maps onto an edge cell.
		column = Mathf.Max( 0, column );
		column = Mathf.Min( cGridColumnNum-1, column );
		row = Mathf.Max( 0, row );
		row = Mathf.Min( cGridRowNum-1, row );
		return ( (row * cGridColumnNum) + column );
	}

	#region 方向決定
	/// <summary>
	/// Applies the offset dirNode to node after turning it for the facing dir. eLeft adds it as
	/// given, eRight mirrors the column, and eUp and eDown swap column and row with a sign change.
	/// For example, node (3,2) with offset (1,0) gives (4,2) for eLeft, (2,2) for eRight, (3,3) for
	/// eUp and (3,1) for eDown. The result is not clamped to the grid, and node is a struct copy,
	/// so the caller's value is unchanged.
	/// </summary>
	public static SNodePos GetDirectionNode( SNodePos node, SNodePos dirNode, EDirection dir )
	{
		switch( dir )
		{
		case EDirection.eLeft:
			node.column += dirNode.column;
			node.row    += dirNode.row;
			break;
		case EDirection.eRight:
			node.column -= dirNode.column;
			node.row    += dirNode.row;
			break;
		case EDirection.eUp:
			node.column -= dirNode.row;
			node.row    += dirNode.column;
			break;
		case EDirection.eDown:
			node.column += dirNode.row;
			node.row    -= dirNode.column;
			break;
		}

		return node;
	}
	#endregion

	/// <summary>
	/// マジン召喚アイコンのファイル名作成
	/// </summary>
	/// <returns>アイコンファイル名</returns>
	/// <param name="type">マジンタイプ</param>
	/// <param name="summoner">召喚師</param>
	public static string GetMajinIconName( GameDefine.EMajinType type, Battle.ESummonerType summoner, int indexPlayer = 0 )
	{
		// Non-enemy summoners get their prefix followed by indexAdd and an underscore, while the
		// enemy gets the prefix alone. With a type value of 1, a player gives
		// "icon_player_0_mj_01" and the enemy gives "icon_teki_mj_01". Both type and summoner must
		// index one of the three entries of their arrays.
		int indexAdd = 0;
		string summonerName = (summoner != Battle.ESummonerType.eEnemy) ? Battle.cIconNameSummoner[(int)summoner] + indexAdd + "_" : Battle.cIconNameSummoner[(int)summoner];
		return( Battle.cIconNameBase + summonerName + Battle.cIconName[(int)type] );
	}

	public static string GetMajinCapIconName( int majinId )
	{
		// Spreads ids over three icons with a three-digit number: majinId 7 gives 7 % 3 + 1 = 2
		// and the name "icon_majin_002".
		int num = (majinId % 3 )+1;
		return ( "icon_majin_" + num.ToString("D3"));
	}

	/// <summary>
	/// 属性アイコンの名前作成
	/// </summary>
	/// <returns>アイコンファイル名</returns>
	/// <param name="elements">属性</param>
	public static string GetElementsIconName( GameDefine.EFiveElements elements )
	{
		// The enum's integer value is appended as is, so a value of 3 gives cIconElementName
		// followed by "3".
		int elementNum = (int)elements;
		return( Battle.cIconElementName + elementNum );
	}

	/// <summary>
	/// レアリティアイコン作成
	/// </summary>
	/// <returns>アイコンファイル名</returns>
	/// <param name="rarity">レアリティ</param>
	public static string GetRarityIconName( GameDefine.ERarity rarity )
	{
		int rarityNum = (int)rarity;
		return( Battle.cIconRarityName + rarityNum );
	}

	#region IDコンバータ
	// 武器のレアリティから武器のIDを作成
	public static int ConvertWeaponID2IconID( int weaponID )
	{
		return( 51 );
	}
	#endregion

	#region 抽選処理
	public static int CalcHitProb( int aim, int avoid )
	{
		// チュートリアルは必ず当たり
		if( TutorialController.IsTapLimit )
		{
			return (Battle.cMaxProbability);
		}
		
		// Scales the default hit rate by the ratio of aim to avoid, then clamps the result to
		// 1..100. With a default of 80, aim 30 and avoid 20 give 120, which is lowered to 100. Aim
		// 1 and avoid 200 give 0, which is raised to 1.
		int	hit = (int)( BattleMain.GetInst().cDefaultHitProb * ((float)aim / (float)avoid) );
		hit = Mathf.Min( hit, Battle.cMaxProbability );
		hit = Mathf.Max( hit, Battle.cMinProbability );
		return( hit );
	}

	public static bool IsHitAttack( int aim, int avoid )
	{
		bool	isHit	= false;
		int	hit = Battle.CalcHitProb( aim, avoid );
		// The int form of Random.Range excludes its upper bound, so the roll is 0 to 100
		// inclusive, and a hit needs roll <= hit. A rate of 100 always hits, while a rate of 1
		// still hits on rolls 0 and 1.
		int	diceAccount = UnityEngine.Random.Range( 0, Battle.cMaxProbability + 1 );
		isHit = diceAccount <= hit;
		return( isHit );
	}

	public static bool IsHitAttackCoopEnemy( int aim, int avoid )
	{
		bool	isHit	= false;
		int	hit = Battle.CalcHitProb( aim, avoid );
		// The roll comes from PhotonDataBase.GetCoopRandom rather than Unity's generator. When no
		// PhotonDataBase instance exists the roll stays 0, and since CalcHitProb never returns
		// less than 1, the attack then always hits.
		int	diceAccount = 0;
		if( PhotonDataBase.GetInst() != null )
		{
			diceAccount = PhotonDataBase.GetInst().GetCoopRandom();
		}
		isHit = diceAccount <= hit;
		return( isHit );
	}
	#endregion
}

#region SNodePos
public struct SNodePos
{
	public SNodePos( int tColumn, int tRow )
	{
		column = tColumn;
		row = tRow;
	}

	public int	column;
	public int	row;

	// 番号
	public int Num
	{
		get
		{
			// Goes through GetNodeNum, so a position off the grid yields the index of the nearest
			// edge cell.
			return Battle.GetNodeNum( column, row );
		}
	}
	// 距離
	public float Length
	{
		get
		{
			return Mathf.Sqrt( ( column*column ) + ( row*row ) );
		}
	}
	public int Count
	{
		get
		{
			// Step distance, the sum of the absolute column and row offsets, unlike Length, which
			// is the straight-line distance.
			return Mathf.Abs( column ) + Mathf.Abs( row );
		}
	}


	// 演算子
	public static SNodePos operator+( SNodePos a, int b )
	{
		// Treats b as a flat index and adds its column and row parts, so b = 10 adds 2 columns and
		// 1 row. Nothing is clamped, and a negative b leaves a negative remainder, so -1 moves one
		// column left. The int-first overload below works the same way.
		return new SNodePos(
			a.column + ( b % Battle.cGridColumnNum ),
			a.row    + ( b / Battle.cGridColumnNum ) );
	}
	public static SNodePos operator+( int a, SNodePos b )
	{
		return new SNodePos(
			b.column + ( a % Battle.cGridColumnNum ),
			b.row    + ( a / Battle.cGridColumnNum ) );
	}

	public static SNodePos operator+( SNodePos a, SNodePos b )
	{
		// 加算後のチェックを追加(8/2)
		int column		= a.column + b.column;
		int row			= a.row    + b.row;
		// Unlike the other operators, this one clamps the sum onto the grid, so it can never yield
		// the off-grid summoner positions at column -1 or cGridColumnNum.
		column			= Mathf.Min( column, Battle.cGridColumnNum - 1 );
		column			= Mathf.Max( column, 0 );
		row				= Mathf.Min( row, Battle.cGridRowNum - 1 );
		row				= Mathf.Max( row, 0 );
		return new SNodePos( column, row );
	}

	public static SNodePos operator-( SNodePos a, SNodePos b )
	{
		return new SNodePos( a.column - b.column, a.row - b.row );
	}
}
#endregion
