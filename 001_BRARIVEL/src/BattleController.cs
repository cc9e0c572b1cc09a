/*
 * Drives one side of a battle. ResetParam fills MajinList and WeaponList from the player's deck, a
 * quest's enemy deck or a PvP rival's deck, and SummonIndex ties each board piece back to its list
 * slot. Summons and AI moves set a busy state that Update clears once every summon effect ends or
 * auto-movement stops, so IsIdle tells callers when the side may act again. The other public
 * methods apply actions received over Photon: they find pieces by grid column and row, apply
 * summons, weapons, damage, buffs and HP, and send the board state to other players.
 */
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;

/// <summary>
/// 陣営ごとのコントローラ（デッキ、エーテル、AIの召喚・移動、通信で届いた操作の反映）
/// </summary>
public class BattleController : MonoBehaviour
{
	public static readonly int sc_initPlayerCostMax = 5;	// 初期エーテル最大値
	public static readonly int sc_CostMax = 10;				// エーテル最大値の上限
	public static readonly int sc_defaultRecoveryCost = 2;	// ラウンド毎のエーテル回復量

	/// <summary>
	/// Only eIdle makes IsIdle true, and only Update moves the state from eSummon or eMove back to
	/// eIdle.
	/// </summary>
	private enum EState
	{
		eIdle,
		eSummon,
		eMove,
	}

	/// <summary>
	/// Chooses which deck ResetParam loads and which summon effect Summon shows. In
	/// StartCreateWeapon it decides whether a weapon comes from WeaponList or from a co-op friend's
	/// deck.
	/// </summary>
	public Battle.ESummonerType	m_summonerType;
	public EControlType			m_controlType;
	/// <summary>
	/// The current ether. StartSummon spends it only while m_isDispEther is set, and IsSummonedAll
	/// compares each unsummoned majin's cost against it.
	/// </summary>
	public int					m_myCost;
	public int					m_myCostMax;
	/// <summary>
	/// When false, the AI in StartSummon ignores cost entirely: it neither checks m_myCost nor
	/// lowers it.
	/// </summary>
	public bool					m_isDispEther = true;
	public bool					m_isReSummon;	// 倒された魔人を再召喚できるか

	private EState m_state;
	/// <summary>
	/// Pieces placed since the last idle state. Update waits until each one is null or has finished
	/// its summon, then clears the list.
	/// </summary>
	private List<BattleMajin> m_summonMajins = new List<BattleMajin>();
	/// <summary>
	/// Only LoadEnemyDeck sets this, for battles that are not PvP. When it is set, StartSummon
	/// walks it and Summon reads each piece's AI type from it at the piece's SummonIndex.
	/// </summary>
	private ResBattle.EnemyDeck.DeckDemon[] m_deckDemons;

	/// <summary>
	/// For the player and rival decks, a slot stays null where no demon uses that DISP, so the
	/// readers below check each entry for null.
	/// </summary>
	public Battle.MajinData[] MajinList { get; private set; }
	/// <summary>
	/// Has the same length as MajinList for the player, rival and appended entries, but is sized by
	/// the weapon count for a quest enemy deck.
	/// </summary>
	public PlayerWeapons[] WeaponList { get; private set; }
	public BattleMajin ActMajin { get; private set; }
	public BattleMajin ChaseMajin { get; set; }

	/// <summary>
	/// Starts with empty arrays, so counts and loops work before ResetParam has loaded a deck.
	/// </summary>
	void Awake()
	{
		MajinList = new Battle.MajinData[0];
		WeaponList = new PlayerWeapons[0];
	}

	void Update()
	{
		// While paused, no state advances, so pending summons and moves just wait.
		if( BattleMain.IsPause )
		{
			return;
		}
		switch( m_state )
		{
		case EState.eSummon:
			// A null entry counts as finished, so a piece destroyed mid-summon cannot keep the
			// side busy forever.
			if( m_summonMajins.TrueForAll( m => m == null || m.IsEndSummon ) )
			{
				m_summonMajins.Clear();
				m_state = EState.eIdle;
			}
			break;
		case EState.eMove:
			// AutoMoving advances the move once per frame, and its false return marks the end of
			// the move.
			if( !BattleMain.GetInst().AutoMoving( ActMajin ) )
			{
				m_state = EState.eIdle;
			}
			break;
		}
	}

	public bool IsIdle()
	{
		return m_state == EState.eIdle;
	}

	//! デッキの読み直しと状態の初期化
	public void ResetParam()
	{
		m_state = EState.eIdle;
		ActMajin = null;
		ChaseMajin = null;
		m_summonMajins.Clear();
		// Friend-type controllers load no deck here. Their pieces come from friends' decks in
		// StartSummon and StartCreateWeapon.
		if( m_summonerType == Battle.ESummonerType.eEnemy )
		{
			LoadEnemyDeck();
		}
		else if( m_summonerType == Battle.ESummonerType.ePlayer )
		{
			LoadPlayerDeck();
		}
	}

	private void LoadPlayerDeck()
	{
		BRARIVEL.Net.Classes.Deck deck = NetworkManager.ResponseCache.DECK.GetDeckListFromNo( GameStateManager.UserData.m_deckNumber );
		// Both arrays are sized by the largest 1-based DISP among demons and weapons. For example,
		// demons at DISP 1 and 3 and a weapon at DISP 4 give size 4, and index 1 (DISP 2) stays
		// null in both arrays.
		int size = 0;
		foreach( BRARIVEL.Net.Classes.Demon demon in deck.DEMON )
		{
			size = Mathf.Max( size, demon.DISP );
		}
		foreach( BRARIVEL.Net.Classes.Weapon weapon in deck.WEAPON )
		{
			size = Mathf.Max( size, weapon.DISP );
		}
		MajinList = new Battle.MajinData[size];
		WeaponList = new PlayerWeapons[size];
		// 並び(DISP)の枠に魔人か武器が入る
		foreach( BRARIVEL.Net.Classes.Demon demon in deck.DEMON )
		{
			DemonData demonData = BRARIVELApp.InventoryData.GetDemonDataFromID( demon.ID );
			// A demon that is missing from the inventory leaves its slot null.
			if( demonData != null )
			{
				MajinList[demon.DISP - 1] = CreateMajinData( Majin.GetMajinDataByDemonData( demonData ), demon.DISP - 1 );
			}
		}
		foreach( BRARIVEL.Net.Classes.Weapon weapon in deck.WEAPON )
		{
			WeaponData weaponData = BRARIVELApp.InventoryData.GetWeaponDataFromID( weapon.ID );
			if( weaponData != null )
			{
				PlayerWeapons playerWeapons = PlayerWeapons.GetPlayerWeaponsByWeaponData( weaponData );
				// The weapon's POSITION_X and POSITION_Y from the deck become its board position.
				playerWeapons.Position = new SNodePos( weapon.POSITION_X, weapon.POSITION_Y );
				playerWeapons.SummonIndex = weapon.DISP - 1;
				WeaponList[weapon.DISP - 1] = playerWeapons;
			}
		}
	}

	private void LoadEnemyDeck()
	{
		if( GameStateManager.IsPvP )
		{
			LoadRivalDeck();
			return;
		}
		ResBattle battle = NetworkManager.ResponseCache.BATTLE;
		if( battle == null || battle.ENEMY_DECK == null )
		{
			return;
		}
		// A missing DEMON or WEAPON array becomes an empty one, so the loops below run zero times.
		m_deckDemons = battle.ENEMY_DECK.DEMON ?? new ResBattle.EnemyDeck.DeckDemon[0];
		ResBattle.EnemyDeck.DeckWeapon[] weapons = battle.ENEMY_DECK.WEAPON ?? new ResBattle.EnemyDeck.DeckWeapon[0];
		MajinList = new Battle.MajinData[m_deckDemons.Length];
		WeaponList = new PlayerWeapons[weapons.Length];
		for( int i = 0; i < m_deckDemons.Length; ++i )
		{
			// Enemy slots follow array order rather than DISP, so SummonIndex i also indexes
			// m_deckDemons.
			MajinList[i] = CreateMajinData( Majin.GetMajinDataByEnemyDemonData( m_deckDemons[i] ), i );
			MajinList[i].DropId = m_deckDemons[i].NO;
		}
		for( int i = 0; i < weapons.Length; ++i )
		{
			WeaponList[i] = PlayerWeapons.GetWeaponsByEnemyWeaponData( weapons[i] );
			WeaponList[i].Position = new SNodePos( weapons[i].POSITION_X, weapons[i].POSITION_Y );
			// Enemy weapons use NO as their SummonIndex, which is what StartCreateWeapon matches
			// against a received weaponID.
			WeaponList[i].SummonIndex = weapons[i].NO;
		}
	}

	//! 対人戦の相手のデッキ（対戦前の friend/ShowDeck で取得済み）
	private void LoadRivalDeck()
	{
		// The rival is the user at PvPUserIds[1], and only the first deck of that user's entry is
		// used.
		ResFriendDeck.List list = NetworkManager.ResponseCache.FRIEND_DECK == null ? null : System.Array.Find( NetworkManager.ResponseCache.FRIEND_DECK.LIST, l => l != null && l.USER_ID == GameStateManager.PvPUserIds[1] );
		ResFriendDeck.Deck deck = ( list == null || list.DECK == null || list.DECK.Length == 0 ) ? null : list.DECK[0];
		// Without a rival deck or demons, MajinList and WeaponList keep their previous contents.
		if( deck == null || deck.DEMON == null )
		{
			return;
		}
		int size = 0;
		foreach( ResFriendDeck.Demon demon in deck.DEMON )
		{
			size = Mathf.Max( size, demon.DISP );
		}
		MajinList = new Battle.MajinData[size];
		// The rival's weapons are not loaded; WeaponList is only sized to match MajinList and
		// stays all null.
		WeaponList = new PlayerWeapons[size];
		foreach( ResFriendDeck.Demon demon in deck.DEMON )
		{
			MajinList[demon.DISP - 1] = CreateFriendMajinData( demon );
		}
	}

	private static Battle.MajinData CreateMajinData( Majin majin, int index )
	{
		Battle.MajinData majinData = new Battle.MajinData();
		majinData.BaseData = majin;
		majinData.InitParam();
		majinData.SummonIndex = index;
		return majinData;
	}

	//! 召喚リストに魔人を足す
	public void AddMajinData( Battle.MajinData majinData )
	{
		// The new entry takes the next slot: with 5 entries it gets SummonIndex 5. WeaponList
		// grows by a null alongside it.
		majinData.SummonIndex = MajinList.Length;
		List<Battle.MajinData> majins = new List<Battle.MajinData>( MajinList );
		majins.Add( majinData );
		MajinList = majins.ToArray();
		List<PlayerWeapons> weapons = new List<PlayerWeapons>( WeaponList );
		weapons.Add( null );
		WeaponList = weapons.ToArray();
	}

	//! 対戦相手のデッキで召喚リストを置き換える
	public void UpdateMajinList( List<Majin> list )
	{
		// Weapons are dropped here: WeaponList becomes all null at the new length.
		MajinList = new Battle.MajinData[list.Count];
		WeaponList = new PlayerWeapons[list.Count];
		for( int i = 0; i < list.Count; ++i )
		{
			MajinList[i] = CreateMajinData( list[i], i );
		}
	}

	public int GetAliveMajinNum()
	{
		int num = 0;
		foreach( Battle.MajinData majinData in MajinList )
		{
			if( majinData != null && !majinData.Defeated )
			{
				num++;
			}
		}
		return num;
	}

	public int GetAllMajinNum()
	{
		int num = 0;
		foreach( Battle.MajinData majinData in MajinList )
		{
			if( majinData != null )
			{
				num++;
			}
		}
		return num;
	}

	//! 召喚できる魔人が残っていない（召喚済みか、エーテルが足りない）
	public bool IsSummonedAll()
	{
		foreach( Battle.MajinData majinData in MajinList )
		{
			// Returns false as soon as one unsummoned majin is affordable. An empty list, or one
			// with only null slots, counts as all summoned.
			if( majinData != null && !majinData.Summoned && majinData.BaseData.Cost <= m_myCost )
			{
				return false;
			}
		}
		return true;
	}

	public void ReviveAllMajin()
	{
		foreach( Battle.MajinData majinData in MajinList )
		{
			if( majinData != null )
			{
				majinData.Revive();
			}
		}
	}

	public void PlaySummonGridEffect()
	{
		BattleMain.GetInst().m_gridMng.SetStateSommerArea( m_summonerType );
	}

	//! AIの召喚：出撃タイミングが来ていてエーテルが足りる魔人を配置する
	public void StartSummon()
	{
		BattleMain main = BattleMain.GetInst();
		// Only quest enemy decks summon here. With m_deckDemons null the loop does nothing, but
		// the state still becomes eSummon and Update returns it to idle on the next frame.
		for( int i = 0; m_deckDemons != null && i < m_deckDemons.Length; ++i )
		{
			Battle.MajinData majinData = MajinList[i];
			// A defeated majin comes back only when re-summoning is allowed, and it still goes
			// through the timing and cost checks below.
			if( majinData.Defeated && m_isReSummon )
			{
				majinData.Revive();
			}
			// A majin waits while its FORWARD_TIMING is above the current round: timing 3 is
			// skipped in round 2 and summoned in round 3 if its cost fits.
			if( majinData.Summoned || m_deckDemons[i].FORWARD_TIMING > main.Round ||
				( m_isDispEther && majinData.BaseData.Cost > m_myCost ) )
			{
				continue;
			}
			BattleMajin majin = Summon( majinData, new SNodePos( m_deckDemons[i].POSITION_X, m_deckDemons[i].POSITION_Y ), m_summonerType, Battle.ETypeChooseDrop.eRandum );
			// A placement that AddMajinObj rejects spends no ether.
			if( majin == null )
			{
				continue;
			}
			if( m_isDispEther )
			{
				m_myCost -= majinData.BaseData.Cost;
			}
			// In co-op, the other players replay the summon by deck index i with the node actually
			// used and the drop flag of the placed piece.
			if( GameStateManager.IsCoopPlay )
			{
				PhotonDataBase.GetInst().GetMyPhotonView().RPC( "SummonEnemyMajin", PhotonTargets.Others,
					majin.NodePos.row, majin.NodePos.column, i, majin.IsItemDrop );
			}
		}
		// The enemy ether display is refreshed once, after all summons of this round.
		main.UpdateEnemyCost();
		m_state = EState.eSummon;
	}

	//! 協力者の召喚（通信）
	public void StartSummon( int row, int column, int majinID, int ownerIndex )
	{
		// HP and charge turn of -1 keep the summoned majin's defaults, because Summon applies only
		// an hp above 0 and a charge turn of 0 or more.
		StartSummon( row, column, majinID, -1, ownerIndex, -1 );
	}

	public void StartSummon( int row, int column, int majinID, int majinHp, int userIndex, int chargeTurn )
	{
		Battle.MajinData majinData = GetFriendMajinData( majinID, userIndex );
		if( majinData != null )
		{
			majinData.PlayerIndex = userIndex;
			// SNodePos is built column first, as for every other received position.
			Summon( majinData, new SNodePos( column, row ), Battle.ESummonerType.eFriend, Battle.ETypeChooseDrop.eForceNotDrop, majinHp, chargeTurn );
		}
	}

	//! デッキ番号を指定した召喚（通信）
	public void StartSummonIndex( int row, int column, int majinID, int majinHp, bool isForceDrop )
	{
		StartSummonIndex( row, column, majinID, majinHp, -1, -1, isForceDrop );
	}

	public void StartSummonIndex( int row, int column, int majinID, int majinHp, int userIndex, int chargeTurn, bool isDrop )
	{
		// An index outside MajinList, or a null slot, is ignored, so an out-of-range message
		// cannot throw here.
		if( majinID < 0 || majinID >= MajinList.Length || MajinList[majinID] == null )
		{
			return;
		}
		Summon( MajinList[majinID], new SNodePos( column, row ), m_summonerType,
			isDrop ? Battle.ETypeChooseDrop.eForceDrop : Battle.ETypeChooseDrop.eForceNotDrop, majinHp, chargeTurn );
	}

	private BattleMajin Summon( Battle.MajinData majinData, SNodePos pos, Battle.ESummonerType summoner, Battle.ETypeChooseDrop drop, int hp = -1, int chargeTurn = -1 )
	{
		BattleMain main = BattleMain.GetInst();
		BattleMajin majin = main.AddMajinObj( majinData, pos, summoner, drop );
		if( majin == null )
		{
			return null;
		}
		// The slot index copied onto the piece is what SendSummonData and SendPvPSummonData later
		// send as the majin ID.
		majin.SummonIndex = majinData.SummonIndex;
		if( m_deckDemons != null )
		{
			// BEHAVIOR from the enemy deck is cast directly to EAIType.
			majin.AIType = (BattleMajin.EAIType)m_deckDemons[majinData.SummonIndex].BEHAVIOR;
		}
		// An hp of 0 or below keeps majinData's HP. A positive value overwrites both the piece's
		// HP and the stored CurHP.
		if( hp > 0 )
		{
			majin.HP = majinData.CurHP = hp;
			majin.UpdateHpBar();
		}
		if( chargeTurn >= 0 )
		{
			majin.SetChargeTurn( chargeTurn );
		}
		BattleEfcSummon efc = main.CreateSummonEfc( majin.NodePos ).GetComponent<BattleEfcSummon>();
		// Enemy summons get the enemy effect, and friend summons pick their effect by casting
		// PlayerIndex. Other summoners get no Init call here.
		if( summoner == Battle.ESummonerType.eEnemy )
		{
			efc.Init( BattleEfcSummon.EEffectSummonType.eENEMY );
		}
		else if( summoner == Battle.ESummonerType.eFriend )
		{
			efc.Init( (BattleEfcSummon.EEffectSummonType)majinData.PlayerIndex );
		}
		// Every summon, including a single received one, keeps the side in eSummon until its
		// effect finishes.
		efc.SetMajinAutoPut( majin );
		m_summonMajins.Add( majin );
		m_state = EState.eSummon;
		return majin;
	}

	//! 御神器の配置（通信）
	public void StartCreateWeapon( int row, int column, int weaponID, int weaponHp, int ownerIndex )
	{
		PlayerWeapons weaponData = null;
		Battle.ESummonerType summoner = m_summonerType;
		if( m_summonerType == Battle.ESummonerType.eEnemy )
		{
			// Enemy weapons are found by SummonIndex, which for a quest enemy is the deck's NO.
			weaponData = System.Array.Find( WeaponList, w => w != null && w.SummonIndex == weaponID );
		}
		else
		{
			ResFriendDeck.Deck deck = GetFriendDeck( ownerIndex );
			// For any other side, the weapon is taken from the owner's friend deck by 0-based
			// slot, built fresh from its CN and shown as a friend's.
			ResFriendDeck.Weapon weapon = ( deck == null || deck.WEAPON == null ) ? null : System.Array.Find( deck.WEAPON, w => w.DISP - 1 == weaponID );
			if( weapon != null )
			{
				weaponData = PlayerWeapons.GetPlayerWeaponsByWeaponData( new WeaponData( weapon.CN ) );
				weaponData.PlayerIndex = ownerIndex;
				summoner = Battle.ESummonerType.eFriend;
			}
		}
		// When no matching weapon is found, nothing is placed.
		if( weaponData == null )
		{
			return;
		}
		BattleWeapons weapons = BattleMain.GetInst().AddWeaponObj( weaponData, new SNodePos( column, row ), summoner );
		weapons.PlayerIndex = ownerIndex;
		// A negative HP keeps the new weapon's default HP.
		if( weaponHp >= 0 )
		{
			weapons.HP = weaponHp;
			weapons.UpdateHpBar();
		}
	}

	private static ResFriendDeck.Deck GetFriendDeck( int ownerIndex )
	{
		// ownerIndex indexes the Photon player ID array. The matching player's UserId custom
		// property then selects the entry among the cached friend decks.
		int[] ids = PhotonDataBase.GetPlayerIdArr();
		if( ownerIndex < 0 || ownerIndex >= ids.Length || NetworkManager.ResponseCache.FRIEND_DECK == null )
		{
			return null;
		}
		PhotonPlayer player = System.Array.Find( PhotonNetwork.playerList, p => p.ID == ids[ownerIndex] );
		if( player == null || !player.customProperties.ContainsKey( GameDefine.PhotonCustomPropertiesKey.UserId ) )
		{
			return null;
		}
		int userId = int.Parse( player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString() );
		ResFriendDeck.List list = System.Array.Find( NetworkManager.ResponseCache.FRIEND_DECK.LIST, l => l.USER_ID == userId );
		// Only the first deck of the user's entry is used; a missing or empty DECK gives null.
		return ( list == null || list.DECK == null || list.DECK.Length == 0 ) ? null : list.DECK[0];
	}

	private static Battle.MajinData GetFriendMajinData( int majinID, int ownerIndex )
	{
		ResFriendDeck.Deck deck = GetFriendDeck( ownerIndex );
		// majinID is a 0-based slot, matched against DISP - 1.
		ResFriendDeck.Demon demon = ( deck == null || deck.DEMON == null ) ? null : System.Array.Find( deck.DEMON, d => d.DISP - 1 == majinID );
		return demon == null ? null : CreateFriendMajinData( demon );
	}

	private static Battle.MajinData CreateFriendMajinData( ResFriendDeck.Demon demon )
	{
		// The demon is rebuilt from its CN and level, then each part in MASS is applied in order.
		DemonData demonData = new DemonData( demon.CN, demon.LEVEL.LEVEL );
		foreach( ResFriendDeck.Mass mass in demon.MASS ?? new ResFriendDeck.Mass[0] )
		{
			demonData.UpdateParts( mass.PARTS_CN );
		}
		return CreateMajinData( Majin.GetMajinDataByDemonData( demonData ), demon.DISP - 1 );
	}

	//! AIの移動開始
	public void StartMove( BattleMajin majin )
	{
		ActMajin = majin;
		// The move target is decided once here. Update then calls AutoMoving each frame until it
		// returns false.
		BattleMain.GetInst().DecisionTargetAutoMove( majin );
		m_state = EState.eMove;
	}

	//! 混乱した魔人の移動（移動先の決定は自動移動と同じ）
	public void StartConfuseMove( BattleMajin majin )
	{
		StartMove( majin );
	}

	//! 通信で届いた移動経路の再生
	public void StartMove( int[] column, int[] row, int friendIndex )
	{
		BattleMain main = BattleMain.GetInst();
		main.AutoMoveNodeSet( column, row, friendIndex );
		// The majin to move is looked up on the last node of the received path. Null, empty or
		// unequal-length arrays give no node and leave the state unchanged.
		BattleGridNode node = ( column == null || row == null || column.Length == 0 || column.Length != row.Length ) ? null : main.m_gridMng.GetGridNode( column[column.Length - 1], row[row.Length - 1] );
		BattleMajin majin = GetMajin( node, friendIndex );
		if( majin != null )
		{
			ActMajin = majin;
			m_state = EState.eMove;
		}
	}

	private static BattleMajin GetMajin( BattleGridNode node, int playerIndex )
	{
		if( node == null )
		{
			return null;
		}
		// A valid player index picks that friend's piece on the node first. Otherwise the node's
		// own majin is used, then its friend majin.
		if( playerIndex >= 0 && playerIndex < BattleGridNode.sc_iFriendMaxNum && node.GetFriendMajin( playerIndex ) != null )
		{
			return node.GetFriendMajin( playerIndex );
		}
		return node.Majin != null ? node.Majin : node.FriendMajin;
	}

	/// <summary>
	/// On a node, a majin takes priority, then a weapon, then the summoner. The result is null only
	/// when the node is missing or all three are empty.
	/// </summary>
	private static BattleObjBase GetObj( int column, int row, int playerIndex )
	{
		BattleGridNode node = BattleMain.GetInst().m_gridMng.GetGridNode( column, row );
		if( node == null )
		{
			return null;
		}
		BattleObjBase obj = GetMajin( node, playerIndex );
		if( obj == null )
		{
			obj = node.Weapons;
		}
		return obj != null ? obj : node.Summoner;
	}

	/// <summary>
	/// Every damage path ends with CheckDefeatObj, so defeat is checked right after the damage is
	/// applied.
	/// </summary>
	private static void Damage( BattleObjBase target, int damage, BattleObjBase attacker, int hitState )
	{
		if( target == null )
		{
			return;
		}
		target.SetDamage( damage, attacker, (GameDefine.EHitState)hitState );
		BattleMain.GetInst().CheckDefeatObj( target );
	}

	//! 協力者の攻撃によるダメージ
	public void SendDamage( int column, int row, int damage, int regColumn, int regRow, int ownerIndex, int hitState )
	{
		// The target is looked up without a player index, while the attacker uses ownerIndex to
		// pick the sender's own piece.
		Damage( GetObj( column, row, -1 ), damage, GetObj( regColumn, regRow, ownerIndex ), hitState );
	}

	//! 敵の攻撃によるダメージ
	public void SendEnemyDamage( int column, int row, int damage, int regColumn, int regRow, int hitState )
	{
		Damage( GetObj( column, row, -1 ), damage, GetObj( regColumn, regRow, -1 ), hitState );
	}

	//! 召喚士へのダメージ
	public void SendSummonerDamage( int column, int row, int damage, int regColumn, int regRow, int ownerIndex, int hitState )
	{
		BattleGridNode node = BattleMain.GetInst().m_gridMng.GetGridNode( column, row );
		if( node != null )
		{
			// This targets the summoner on the node even when a majin or weapon stands there.
			Damage( node.Summoner, damage, GetObj( regColumn, regRow, ownerIndex ), hitState );
		}
	}

	//! 反撃のダメージ
	public void SendTrueDamage( int column, int row, int damage, int regColumn, int regRow, int ownerIndex )
	{
		BattleObjBase target = GetObj( column, row, -1 );
		if( target != null )
		{
			// True damage takes no hit state, and defeat is checked afterwards.
			target.SetTrueDamage( damage, GetObj( regColumn, regRow, ownerIndex ) );
			BattleMain.GetInst().CheckDefeatObj( target );
		}
	}

	//! 連撃ダメージの登録
	public void RegRushMajin( int column, int row, int damage, int regColumn, int regRow, int ownerIndex, int hitState )
	{
		BattleObjBase target = GetObj( column, row, -1 );
		if( target != null )
		{
			// Rush damage is only registered here, with no defeat check. An attacker that is not a
			// majin is passed as null by the cast.
			target.SetRushDamage( damage, GetObj( regColumn, regRow, ownerIndex ) as BattleMajin, (GameDefine.EHitState)hitState );
		}
	}

	//! 追撃の主攻撃者
	public void SendEnemyMainAttacker( int column, int row )
	{
		// Null when the node is missing or holds no majin.
		ChaseMajin = GetMajin( BattleMain.GetInst().m_gridMng.GetGridNode( column, row ), -1 );
	}

	public void SendBuffData( int column, int row, int id )
	{
		BattleObjBase target = GetObj( column, row, -1 );
		if( target != null )
		{
			target.SetBuffEffect( false, id );
		}
	}

	public void SendSkillEffect( int id, int playerIndex, int column, int row )
	{
		SkillBase skill = BRARIVELApp.SKillManager.GetNumToSkill( id );
		if( skill != null )
		{
			// A negative column means the skill's effect is played with no target object.
			skill.SkillEffect( column < 0 ? null : GetObj( column, row, playerIndex ), false );
		}
	}

	//! 御神器の起動（status 0）
	public void SendWeaponState( int column, int row, int status )
	{
		BattleGridNode node = BattleMain.GetInst().m_gridMng.GetGridNode( column, row );
		// Only status 0 acts: an intact weapon explodes, is forced defeated and then checked for
		// defeat. Other statuses are ignored.
		if( status == 0 && node != null && node.Weapons != null && !node.Weapons.IsDefeated() )
		{
			node.Weapons.SetEffectMineExplosion( BattleMain.GetInst().m_gridMng );
			node.Weapons.ForceDefeat();
			BattleMain.GetInst().CheckDefeatObj( node.Weapons );
		}
	}

	//! 協力者の行動終了表示
	public void SetActIcon( int column, int row, int playerIndex )
	{
		BattleMajin majin = GetMajin( BattleMain.GetInst().m_gridMng.GetGridNode( column, row ), playerIndex );
		if( majin != null )
		{
			majin.SetIconActive( false );
			majin.SetActiveNoticeActed( true );
		}
	}

	//! 敵砲台のダメージ
	public void SetDamageDemon( int damage, int row, int column, int playerIndex )
	{
		// This damage has no attacker and always uses eCoopEnemySupport as its hit state.
		Damage( GetMajin( BattleMain.GetInst().m_gridMng.GetGridNode( column, row ), playerIndex ), damage, null, (int)GameDefine.EHitState.eCoopEnemySupport );
	}

	public void SetDamageWeapon( int damage, int row, int column, int playerIndex )
	{
		BattleGridNode node = BattleMain.GetInst().m_gridMng.GetGridNode( column, row );
		if( node != null )
		{
			Damage( node.Weapons, damage, null, (int)GameDefine.EHitState.eCoopEnemySupport );
		}
	}

	public void UpdateMajinHp( int majinID, int majinHp )
	{
		if( majinID < 0 || majinID >= MajinList.Length || MajinList[majinID] == null )
		{
			return;
		}
		// Receiving HP also marks the slot as summoned, and an HP of 0 or below marks it defeated.
		MajinList[majinID].CurHP = majinHp;
		MajinList[majinID].Summoned = true;
		MajinList[majinID].Defeated = majinHp <= 0;
	}

	public void BattleEnd( bool isWin )
	{
		BattleMain.GetInst().BattleEnd( isWin );
	}

	public void InitEnemySummonerHp( int hp )
	{
		BattleMain.GetInst().m_enemySummoner.HP = hp;
	}

	//! 指定プレイヤーの魔人を盤上から消す
	public void DestroyAllMajinOfPlayerIndex( int playerIndex )
	{
		BattleMain main = BattleMain.GetInst();
		LinkedListNode<BattleMajin> node = main.GetFriendMajinFirstListNode();
		while( node != null )
		{
			// next is read first, because removing a node from a LinkedList clears its links.
			LinkedListNode<BattleMajin> next = node.Next;
			if( node.Value.PlayerIndex == playerIndex )
			{
				// Each matching piece leaves the grid, its GameObject is destroyed and its node is
				// removed from the board list.
				main.m_gridMng.RemoveObject( node.Value );
				Destroy( node.Value.gameObject );
				node.List.Remove( node );
			}
			node = next;
		}
		// The per-player co-op list is emptied as well, so it holds no destroyed pieces.
		LinkedList<BattleMajin> majins = main.GetCoopPlayerMajins( playerIndex );
		if( majins != null )
		{
			majins.Clear();
		}
	}

	//! エリアにいないプレイヤーの魔人を消す
	public void DestroyFriendUnitNotOwners()
	{
		// Index i of the in-area flags is the player index that is passed on.
		bool[] inArea = PhotonDataBase.GetInst().GetInAreaPlayerBoolList();
		for( int i = 0; i < inArea.Length; ++i )
		{
			if( !inArea[i] )
			{
				DestroyAllMajinOfPlayerIndex( i );
			}
		}
	}

	//! 盤上の魔人を他のプレイヤーに送る（協力プレイの途中参加用）
	public void SendSummonData()
	{
		BattleMain main = BattleMain.GetInst();
		List<BattleMajin> majins = new List<BattleMajin>();
		List<int> userIndex = new List<int>();
		// Pieces are gathered in three groups, own, then friends, then enemies, with a parallel
		// owner list: the local list index for own pieces, PlayerIndex for friends and -1 for
		// enemies.
		int myIndex = PhotonDataBase.GetInst().GetMyListIndex();
		for( LinkedListNode<BattleMajin> node = main.GetPlayerMajinFirstListNode(); node != null; node = node.Next )
		{
			majins.Add( node.Value );
			userIndex.Add( myIndex );
		}
		for( LinkedListNode<BattleMajin> node = main.GetFriendMajinFirstListNode(); node != null; node = node.Next )
		{
			majins.Add( node.Value );
			userIndex.Add( node.Value.PlayerIndex );
		}
		for( LinkedListNode<BattleMajin> node = main.GetEnemyMajinFirstListNode(); node != null; node = node.Next )
		{
			majins.Add( node.Value );
			userIndex.Add( -1 );
		}
		int num = majins.Count;
		// All arrays share one index per piece: entry 2 is the piece at column[2] and row[2], with
		// slot majinId[2], HP majinHp[2] and owner userIndex[2].
		int[] column = new int[num], row = new int[num], majinId = new int[num], majinHp = new int[num], chargeTurn = new int[num];
		bool[] isDrop = new bool[num];
		for( int i = 0; i < num; ++i )
		{
			column[i] = majins[i].NodePos.column;
			row[i] = majins[i].NodePos.row;
			majinId[i] = majins[i].SummonIndex;
			majinHp[i] = majins[i].HP;
			isDrop[i] = majins[i].IsItemDrop;
			chargeTurn[i] = majins[i].GetChargeTurn();
		}
		PhotonDataBase.GetInst().GetMyPhotonView().RPC( "SendSummonData", PhotonTargets.Others,
			column, row, majinId, majinHp, userIndex.ToArray(), isDrop, chargeTurn );
	}

	//! 対戦相手に召喚した魔人を送る（左右反転）
	public void SendPvPSummonData()
	{
		for( LinkedListNode<BattleMajin> node = BattleMain.GetInst().GetPlayerMajinFirstListNode(); node != null; node = node.Next )
		{
			// Pieces with IsSummonSkillUsed set are not sent to the rival.
			if( node.Value.IsSummonSkillUsed )
			{
				continue;
			}
			// The column is mirrored for the rival's side of the board: with N columns, column 0
			// becomes N - 1 and column N - 1 becomes 0. The drop flag is always false.
			PhotonDataBase.GetInst().GetMyPhotonView().RPC( "SummonEnemyMajin", PhotonTargets.Others,
				node.Value.NodePos.row, Battle.cGridColumnNum - 1 - node.Value.NodePos.column, node.Value.SummonIndex, false );
		}
	}
}
