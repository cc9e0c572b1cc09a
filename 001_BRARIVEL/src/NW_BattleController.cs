/*
 * Per-player network bridge for the battle scene. Each copy belongs to one player's networked
 * object and collects that player's contribution counters and used or broken item IDs.
 * OnPhotonSerializeView streams those counters and the battle-state flags to the other clients.
 * Each PunRPC handler runs on the sender's copy. It first compares the local player's own
 * controller, taken from PhotonDataBase, with this copy's synced battle area. It then forwards the
 * payload to the scene's friend or enemy BattleController, which it finds by name and caches. The
 * local player's m_isBattleSummoned, m_isBattleInitialize and m_isSummonRequest flags decide which
 * messages take effect, and here m_isBattleSummoned is set by SendSummonData.
 */
using UnityEngine;
using System.Collections.Generic;

//-----NetWork BattleController-----//
public class NW_BattleController : Photon.MonoBehaviour
{

    /// <summary>
    /// Friend-side BattleController taken from the scene object named FriendCtrl. The RPC handlers
    /// look it up lazily and keep it once found, so a handler that runs before that object exists
    /// just returns.
    /// </summary>
    private BattleController m_myLocalController;
	//連撃スコアを比較できないので、外部へ公開されないようにprivate化
	[SerializeField] private int m_playerAttackScore;
	[SerializeField] private int m_playerDefenceScore;
	[SerializeField] private int m_playerMajinKillScore;
	[SerializeField] private int m_playerWeaponKillScore;
	[SerializeField] private int m_playerRengekiScore;
	[SerializeField] private int m_playerFirstWinScore;
	[SerializeField] private int m_playerBattleStartScore;
	[SerializeField] private int m_playerBattleSupportScore;
	[SerializeField] private int m_playerConquerScore;

    /// <summary>
    /// Enemy-side BattleController taken from the scene object named EnemyCtrl, looked up and
    /// cached the same way as m_myLocalController.
    /// </summary>
    private BattleController m_enemyController;

    /// <summary>
    /// Battle area this player's copy is in. Nearly every RPC handler compares it with the local
    /// player's own value and drops the message when they differ. It is also the spot ID that
    /// AddConquerScore looks up.
    /// </summary>
    public int m_battleAreaNo;
	public bool m_isBattleAreaLeader;
	public bool m_isBattleInitialize;
	/// <summary>
	/// SendSummonData applies a snapshot only while the local player's copy has this set, and
	/// clears it in the same step that sets m_isBattleSummoned.
	/// </summary>
	public bool m_isSummonRequest;
	/// <summary>
	/// Once the local copy has this set, gameplay RPCs such as moves, damage, buffs and effects are
	/// accepted; before that they are dropped. InitEnemySummonerHp works only while it is still
	/// false.
	/// </summary>
	public bool m_isBattleSummoned;
	public int m_roundNum;
	/// <summary>
	/// Total contribution. In coop play Update recomputes it every frame from the counters and
	/// m_contCorrection, and it is streamed to the other clients as well.
	/// </summary>
	public int m_playerScore;
	public string m_playerName = string.Empty; 
	public string m_codeName = string.Empty;
	public int m_playerHp;
	/// <summary>
	/// AllowBattle clears this when this client's player slot is let into the battle.
	/// </summary>
	public bool IsWaitBattleAllow = false;
	public int LastBattleAreaNo { get; set; }

	/// <summary>
	/// Contribution multiplier; 1.0 leaves scores unchanged. SetContCorrection stores a percentage
	/// divided by 100 here.
	/// </summary>
	[SerializeField] private float	m_contCorrection = 1.0f;

    /// <summary>
    /// Photon user data on the same GameObject, holding the Ready step that GetStep reads. Start
    /// fetches it, and PlayerReady and BattleEnd fetch it again if it is still null.
    /// </summary>
    private PhotonUserData m_userData;

	/// <summary>
	/// Fixed lists of 15 ID slots in which -1 marks an empty slot. Entries are packed from index 0,
	/// so the Get methods can stop at the first negative value. A new array holds zeros, which do
	/// not count as free, so Add calls do nothing until Start has run the Clear methods.
	/// </summary>
	private int[] m_useItemMajin	= new int[ 15 ];
	private int[] m_useItemWeapon	= new int[ 15 ];
	/// <summary>
	/// Same slot layout for broken weapons. Unlike the two arrays above, it is not written in
	/// OnPhotonSerializeView, so it stays on this client.
	/// </summary>
	private int[] m_brokenWeapon = new int[15];

	/// <summary>
	/// Fallback values, used only when PhotonDataBase has no instance. Otherwise AddConquerScore
	/// reads the matching COOP_CONQ_ parameters from CoopParam.
	/// </summary>
	private readonly float cSpotHighCorrection = 1.5f;                   //高地特別貢献値補正
	private readonly float cSpotEnemyHome                 = 500f;        //敵の本拠地貢献値
	private readonly float cSpotEnemyPosition             = 100f;        //敵の陣地貢献値
	private readonly float cSpotEnemyCommunicationBase    = 250f;        //敵の通信基地貢献値
	private readonly float cSpotEnemyCrosslinkedBase      = 200f;        //敵の連絡基地貢献値
	private readonly float cSpotSupplyBase                = 300f;        //敵の補給基地貢献値
	private readonly float cSpotFieldArtilleryBase        = 250f;        //敵の野戦砲基地貢献値
	private readonly float cSpotEnemyBase                 = 100f;        //敵の基地貢献値

	/// <summary>
	/// 戦闘ステップを返します
	/// </summary>
	/// <returns>戦闘ステップ</returns>
	public int GetStep()
	{
		// Reads the step from the PhotonUserData fetched in Start. PlayerReady sets it from other
		// clients, and BattleEnd resets it to 0.
		return m_userData.Ready;
	}

	/// <summary>
	/// 攻撃スコアを追加
	/// </summary>
	/// <param name="score">追加するスコア</param>
	public void AddAttackScore(int score)
	{
		// The value is added as given, with no clamping.
		m_playerAttackScore += score;
	}

	/// <summary>
	/// 防御スコアを追加
	/// </summary>
	/// <param name="score">追加するスコア</param>
	public void AddDefenceScore(int score)
	{
		m_playerDefenceScore += score;
	}

	/// <summary>
	/// 撃破スコアを追加
	/// </summary>
	/// <param name="obj">撃破したオブジェクト</param>
	public void AddKillScore(BattleObjBase obj)
	{
		// Each destroyed weapon or majin adds 1 to its own count, and objects of any other type
		// change nothing. GetPlayerContoribute later turns the counts into points through
		// GameDefine.CalcCountribute.
		if(obj.ObjectType == Battle.EObjectType.eWeapon)
		{
			m_playerWeaponKillScore++;
		}
		if(obj.ObjectType == Battle.EObjectType.eMajin)
		{
			m_playerMajinKillScore++;
		}
	}

	public void AddRengekiScore()
	{
		// Counts rengeki events one at a time. Like the other counters, it becomes points only in
		// GetPlayerContoribute.
		m_playerRengekiScore++;
	}

	/// <summary>
	/// 初戦加算
	/// </summary>
	public void SetFirstWin()
	{
		m_playerFirstWinScore++;
	}

	/// <summary>
	/// 戦闘開始時の加算
	/// </summary>
	public void AddBattleStartScore()
	{
		m_playerBattleStartScore++;
	}

	/// <summary>
	/// 援護貢献値加算
	/// </summary>
	public void AddBattleSupportScore()
	{
		m_playerBattleSupportScore++;
	}

	/// <summary>
	/// 占領時貢献値加算
	/// </summary>
	public void AddConquerScore()
	{
		// The spot is looked up by the current battle area, so m_battleAreaNo must already hold
		// the conquered spot's ID.
		SpotData spot = CoopPlayManager.CurrentMap.GetSpotWithSpotId( m_battleAreaNo );
		float iSpotCont = 0f;

		// Picks the base value for the spot type. An unlisted type leaves it at 0, which stays 0
		// after the highland multiplier.
		switch ( ( SpotData.SpotType )spot.Location.TYPE )
		{
		case SpotData.SpotType.EnemyHome:                   // 敵の本拠地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_HOME_CONT;
			} else {
				iSpotCont = this.cSpotEnemyHome;
			}
			break;
		case SpotData.SpotType.EnemyPosition:               // 敵の陣地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_BASE_CONT;
			} else {
				iSpotCont = this.cSpotEnemyPosition;
			}
			break;
		case SpotData.SpotType.EnemyCommunicationBase:      // 敵の通信基地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_COMMUNICATION_BASE_CONT;
			} else {
				iSpotCont = this.cSpotEnemyCommunicationBase;
			}
			break;
		case SpotData.SpotType.EnemyCrosslinkedBase:        // 敵の連絡基地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_CROSSLINK_BASE_CONT;
			} else {
				iSpotCont = this.cSpotEnemyCrosslinkedBase;
			}
			break;
		case SpotData.SpotType.SupplyBase:                  // 敵の補給基地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_SUPPLY_BASE_CONT;
			} else {
				iSpotCont = this.cSpotSupplyBase;
			}
			break;
		case SpotData.SpotType.FieldArtilleryBase:          // 敵の野戦砲基地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_FIELD_ARTILLERY_BASE_CONT;
			} else {
				iSpotCont = this.cSpotFieldArtilleryBase;
			}
			break;
		case SpotData.SpotType.EnemyBase:                   // 敵の基地
			if( PhotonDataBase.GetInst() != null ) {
				iSpotCont = PhotonDataBase.GetInst().CoopParam.COOP_CONQ_BASE_CONT;
			} else {
				iSpotCont = this.cSpotEnemyBase;
			}
			break;
		default:
			break;
		}

		// Highland multiplier: taken from CoopParam when PhotonDataBase exists, otherwise 1.5.
		float fHighCont = ( PhotonDataBase.GetInst() != null ) ? PhotonDataBase.GetInst().CoopParam.COOP_CONQ_HIGHLANDS_BONUS : this.cSpotHighCorrection;
		// Worked example without PhotonDataBase: an enemy home on high ground adds (int)(500 *
		// 1.5) = 750, and on low ground it adds 500. The int cast drops any fraction, so a product
		// of 151.5 would add 151.
		m_playerConquerScore += ( spot.IsHigh ) ? ( int )( iSpotCont * fHighCont ) : ( int )iSpotCont;
	}

	/// <summary>
	/// アイテム使用マジン追加
	/// </summary>
	public void AddItemUseMajin( int majinID )
	{
		// Writes into the first free (-1) slot only. When all 15 slots are taken, the ID is
		// dropped without notice. A duplicate ID is stored again in a new slot.
		for( int i = 0; i < m_useItemMajin.Length; i++ ) {
			if( m_useItemMajin[ i ] < 0 ) {
				m_useItemMajin[ i ] = majinID;
				break;
			}
		}
	}

	/// <summary>
	/// アイテム使用武器追加
	/// </summary>
	public void AddItemUseWeapon( int weaponID )
	{
		// Same first-free-slot rule as AddItemUseMajin, with at most 15 entries.
		for( int i = 0; i < m_useItemWeapon.Length; i++ ) {
			if( m_useItemWeapon[ i ] < 0 ) {
				m_useItemWeapon[ i ] = weaponID;
				break;
			}
		}
	}

	/// <summary>
	/// 使用したマジンをクリアします
	/// </summary>
	public void ClearItemUseMajin()
	{
		// Sets every slot back to -1, the empty marker that the Add and Get methods depend on.
		for( int i = 0; i < m_useItemMajin.Length; i++ ) {
			m_useItemMajin[ i ] = -1;
		}
	}

	/// <summary>
	/// 使用した武器をクリアします
	/// </summary>
	public void ClearItemUseWeapon()
	{
		for( int i = 0; i < m_useItemWeapon.Length; i++ ) {
			m_useItemWeapon[ i ] = -1;
		}
	}

	/// <summary>
	/// 使用したマジンを取得
	/// </summary>
	public BRARIVEL.Net.Classes.Quest.Demon[] GetItemUseMajin()
	{
		List< BRARIVEL.Net.Classes.Quest.Demon > list = new List< BRARIVEL.Net.Classes.Quest.Demon >();

		// Stops at the first empty slot, so the result holds the IDs in the order they were added.
		// Fifteen filled slots give 15 entries, and a cleared list gives an empty array.
		for( int i = 0; i < m_useItemMajin.Length; i++ ) {
			if( m_useItemMajin[ i ] < 0 ) {
				break;
			}

			BRARIVEL.Net.Classes.Quest.Demon demon = new BRARIVEL.Net.Classes.Quest.Demon() ;

			demon.DEMON_ID = m_useItemMajin[ i ];
			list.Add( demon );
		}

		return list.ToArray();
	}

	/// <summary>
	/// 使用した武器を取得
	/// </summary>
	public BRARIVEL.Net.Classes.Quest.Weapon[] GetItemUseWeapon()
	{
		List< BRARIVEL.Net.Classes.Quest.Weapon > list = new List< BRARIVEL.Net.Classes.Quest.Weapon >();

		// Same scan as GetItemUseMajin, wrapping each ID in a Weapon that has only WEAPON_ID set.
		for( int i = 0; i < m_useItemWeapon.Length; i++ ) {
			if( m_useItemWeapon[ i ] < 0 ) {
				break;
			}

			BRARIVEL.Net.Classes.Quest.Weapon weapon = new BRARIVEL.Net.Classes.Quest.Weapon();

			weapon.WEAPON_ID = m_useItemWeapon[ i ];
			list.Add( weapon );
		}

		return list.ToArray();
	}

	/// <summary>
	/// 破壊された武器をキープします
	/// </summary>
	/// <param name="weaponID">ID</param>
	public void AddBrokenWeapon( int weaponID ){
		// The first free slot takes the ID, as in the item lists. After 15 broken weapons, further
		// IDs are lost.
		for( int i = 0; i < m_brokenWeapon.Length; i++ ) {
			if( m_brokenWeapon[ i ] < 0 ) {
				m_brokenWeapon[ i ] = weaponID;
				break;
			}
		}
	}

	/// <summary>
	/// 破壊武器リストをクリアします
	/// </summary>
	public void ClearBrokenWeapon(){
		// Start calls this, so the broken list begins empty.
		for( int i = 0; i < m_brokenWeapon.Length; i++ ) {
			m_brokenWeapon[ i ] = -1;
		}
	}

	/// <summary>
	/// 破壊された武器のIDを取得します
	/// </summary>
	public BRARIVEL.Net.Classes.Quest.Weapon[] GetBrokenWeapon( ){
		List< BRARIVEL.Net.Classes.Quest.Weapon > list = new List< BRARIVEL.Net.Classes.Quest.Weapon >();

		// Entries are packed, so the scan can end at the first -1.
		for( int i = 0; i < m_brokenWeapon.Length; i++ ) {
			if( m_brokenWeapon[ i ] < 0 ) {
				break;
			}

			BRARIVEL.Net.Classes.Quest.Weapon weapon = new BRARIVEL.Net.Classes.Quest.Weapon();

			weapon.WEAPON_ID = m_brokenWeapon[ i ];
			list.Add( weapon );
		}

		return list.ToArray();
	}

	/// <summary>
	/// 貢献度補正倍率を設定します
	/// </summary>
	/// <param name="iContCorrection">補正値(%)</param>
	public void SetContCorrection( int iContCorrection )
	{
		// Turns a percentage into a multiplier: 150 becomes 1.5f and 80 becomes 0.8f. Dividing by
		// 100f keeps the fraction that integer division would drop.
		m_contCorrection = iContCorrection / 100f;
	}

	/// <summary>
	/// 貢献度補正倍率を取得します
	/// </summary>
	/// <returns>貢献度補正倍率</returns>
	public float ContCorrection
	{
		get { return m_contCorrection; }
	}

    private void Start()
	{
		// Zeroes the round counter and every contribution counter and marks all item slots empty,
		// so a fresh component starts with no score.
		m_roundNum = 0;
        m_userData = GetComponent<PhotonUserData>();
		m_playerAttackScore = 0;
		m_playerDefenceScore = 0;
		m_playerMajinKillScore = 0;
		m_playerWeaponKillScore = 0;
		m_playerRengekiScore = 0;
		m_playerFirstWinScore = 0;
		m_playerBattleStartScore = 0;
		m_playerBattleSupportScore = 0;
		m_playerConquerScore = 0;
		ClearItemUseMajin();
		ClearItemUseWeapon();
		ClearBrokenWeapon();
	}

    private void Update()
    {
        // Unity側への変数の受け渡し。ホストだけで計算出来るならpropで良い
        if (GameStateManager.IsCoopPlay)
        {
            // Runs on every client's copy, so remote copies also recompute this from the counters
            // they last received. Outside coop play, Update leaves it untouched.
            m_playerScore = GetPlayerContoribute();
        }
    }

    /// <summary>
    /// PUN calls this on the owner with isWriting set, and on other clients to read. The reads must
    /// match the writes one for one in type and order. A new field must go in at the same position
    /// on both sides, or every later cast fails or reads the wrong value.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream == null)
        {
            return;
        }
        if (stream.isWriting)
        {   //送る
            stream.SendNext(m_battleAreaNo);
            stream.SendNext(m_isBattleAreaLeader);
            stream.SendNext(m_isBattleInitialize);
            stream.SendNext(m_roundNum);
            stream.SendNext(m_playerScore);
            stream.SendNext(m_playerName);
            stream.SendNext(m_codeName);
            stream.SendNext(m_isSummonRequest);
            stream.SendNext(m_isBattleSummoned);
            stream.SendNext(m_playerHp);
            stream.SendNext(m_playerAttackScore);
            stream.SendNext(m_playerDefenceScore);
            stream.SendNext(m_playerMajinKillScore);
            stream.SendNext(m_playerWeaponKillScore);
            stream.SendNext(m_playerRengekiScore);
            stream.SendNext(m_playerFirstWinScore);
            stream.SendNext(m_playerBattleStartScore);
            stream.SendNext(m_playerBattleSupportScore);
            stream.SendNext(m_playerConquerScore);
            // The arrays are sent whole, and on receipt they replace the local arrays.
            stream.SendNext(m_useItemMajin);
            stream.SendNext(m_useItemWeapon);
			stream.SendNext(m_contCorrection);
			stream.SendNext(IsWaitBattleAllow);
        }
        else
        {   //受け取る
            m_battleAreaNo = (int)stream.ReceiveNext();
            m_isBattleAreaLeader = (bool)stream.ReceiveNext();
            m_isBattleInitialize = (bool)stream.ReceiveNext();
            m_roundNum = (int)stream.ReceiveNext();
            m_playerScore = (int)stream.ReceiveNext();
            m_playerName = (string)stream.ReceiveNext();
            m_codeName = (string)stream.ReceiveNext();
            m_isSummonRequest = (bool)stream.ReceiveNext();
            m_isBattleSummoned = (bool)stream.ReceiveNext();
            m_playerHp = (int)stream.ReceiveNext();
            m_playerAttackScore = (int)stream.ReceiveNext();
            m_playerDefenceScore = (int)stream.ReceiveNext();
            m_playerMajinKillScore = (int)stream.ReceiveNext();
            m_playerWeaponKillScore = (int)stream.ReceiveNext();
            m_playerRengekiScore = (int)stream.ReceiveNext();
            m_playerFirstWinScore = (int)stream.ReceiveNext();
            m_playerBattleStartScore = (int)stream.ReceiveNext();
            m_playerBattleSupportScore = (int)stream.ReceiveNext();
            m_playerConquerScore = (int)stream.ReceiveNext();
			m_useItemMajin = (int[])stream.ReceiveNext();
			m_useItemWeapon = (int[])stream.ReceiveNext();
			m_contCorrection = (float)stream.ReceiveNext();
			IsWaitBattleAllow = (bool)stream.ReceiveNext();
		}
    }

	/// <summary>
	/// リザルト省略表示用の配列を返します
	/// </summary>
	/// <returns>リザルト表示に必要な貢献値配列</returns>
	public int[] GetDetailResultArray()
	{
		// The order here is an index contract. GetPlayerContoribute casts position i to
		// GameDefine.EDetailLabel, so reordering or inserting entries changes which weight each
		// counter gets.
		List<int> result = new List<int>
		{
			m_playerAttackScore,
			m_playerDefenceScore,
			m_playerMajinKillScore,
			m_playerWeaponKillScore,
			m_playerRengekiScore,
			m_playerFirstWinScore,
			m_playerBattleStartScore,
			m_playerBattleSupportScore,
			m_playerConquerScore,
		};
		return result.ToArray();
	}

	/// <summary>
	/// プレイヤーの戦闘終了時点の貢献値を返します
	/// </summary>
	public int GetPlayerContoribute()
	{
		int result = 0;
		int[] array = GetDetailResultArray();
		// Nine entries, so labels 0 through 8 are used. CalcCountribute weighs each counter
		// together with m_contCorrection, and the resulting points are summed into one total.
		for ( int i = 0; i < array.Length; i++ )
		{
			int score = GameDefine.CalcCountribute( ( GameDefine.EDetailLabel )i, array[i], m_contCorrection );
			result += score;
		}
		return result;
	}

	/// <summary>
	/// 戦闘ログを送信します
	/// </summary>
	public void SendLogJoinBattle()
    {
        // The sender's position in PhotonDataBase's player list, so receivers can tell which
        // player joined.
        int index = PhotonDataBase.GetListIndexByOwnerId(PhotonDataBase.GetInst().GetMyPhotonView().ownerId);
        // Sent on PhotonDataBase's view to everyone except this client, with the join-battle
        // message kind and no extra text.
        PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel_SameSpot", PhotonTargets.Others, index, (int)PlayerPiece.eMessageKind.MULTI_CHAT_JOIN_BATTLE, string.Empty);
    }

	/// <summary>
	/// 味方ユニットを削除します
	/// </summary>
    public void DestroyFriendUnitNotOwners(int playerId)
    {
        // Runs only on copies that stand for another player in the local player's area. The local
        // player's own copy, and copies of players in other areas, return at once.
        NW_BattleController myBc = PhotonDataBase.GetInst().GetMyBattleController();
        if (myBc == null || myBc == this || myBc.m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }

        if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
        {
            m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null)
        {
            return;
        }

        // First removes the given player's majins, then the friend units that the local controller
        // treats as not owned.
        m_myLocalController.DestroyAllMajinOfPlayerIndex(playerId);
        m_myLocalController.DestroyFriendUnitNotOwners();
    }

    [PunRPC]
	private void SummonMajin(int row, int column, int majinID, PhotonMessageInfo info)
	{
		// List index of the player who sent the RPC, taken from the view it arrived on.
		int ownerIndex = PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId);
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        // Summons that arrive before the local player has its battle snapshot are ignored.
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
        {
            m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null)
        {
            return;
        }

        m_myLocalController.StartSummon(row, column, majinID, ownerIndex);
	}

	[PunRPC]
	private void SummonWeapon(int row, int column, int weaponID, PhotonMessageInfo info)
	{
		int ownerIndex = PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId );
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if ( m_myLocalController == null ) {
			return;
		}

		// -1 goes in the HP position here, while SummonSuspendWeapon passes the received weaponHp
		// in the same slot.
		m_myLocalController.StartCreateWeapon( row, column, weaponID, -1, ownerIndex );
	}

	[PunRPC]
	private void SummonSuspendWeapon( int row, int column, int weaponID, int weaponHp, PhotonMessageInfo info )
	{
		int ownerIndex = PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId );
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if ( m_myLocalController == null ) {
			return;
		}

		m_myLocalController.StartCreateWeapon( row, column, weaponID, weaponHp, ownerIndex );
	}

	[PunRPC]
	private void SummonEnemyWeapon(int row, int column, int weaponID, PhotonMessageInfo info)
	{
		int ownerIndex = PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId);
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		// Enemy-side spawns go to the EnemyCtrl controller instead of FriendCtrl.
		if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
		{
			m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
		}
		if ( m_enemyController == null ) {
			return;
		}

		m_enemyController.StartCreateWeapon( row, column, weaponID, -1, ownerIndex );
	}

	[PunRPC]
	private void SummonEnemyMajin(int row, int column, int majinID, bool isForceDrop, PhotonMessageInfo info)
	{
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
        if (m_enemyController == null)
        {
            return;
        }

		// -1 fills the owner-index slot, the same kind of negative index that SendSummonData uses
		// for enemy entries.
		m_enemyController.StartSummonIndex( row, column, majinID, -1, isForceDrop );
    }

	[PunRPC]
    private void MoveMajin(int[] row, int[] column, PhotonMessageInfo info)
    {
		for ( int i = 0; i < row.Length; i++ ) {
		}

		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
		{
			return;
		}

		// StartMove takes columns before rows, so the arrays go in the opposite order from this
		// RPC's parameters, with the sender's list index as owner.
		m_myLocalController.StartMove( column, row, PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId) );
    }
		
    [PunRPC]
	private void MoveEnemyMajin(int[] row, int[] column, PhotonMessageInfo info)
    {
		for ( int i = 0; i < row.Length; i++ ) {
		}

		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		// In coop play, enemy moves are ignored once the local battle has initialized.
		if ( GameStateManager.IsCoopPlay && PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize ) 
		{
			return;
		}
        if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
		m_enemyController.StartMove( column, row, PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId ) );
    }

    [PunRPC]
    private void PlayerReady(int ready, PhotonMessageInfo info)
    {
        // Fetches the user data here too, in case Start has not set it yet.
        if (m_userData == null)
        {
            m_userData = GetComponent<PhotonUserData>();
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        // Stores the sender's step on this copy, and GetStep then returns it.
        m_userData.Ready = ready;
    }

    [PunRPC]
	private void SendAttackDamage(int column, int row, int damage, int regcolumn, int regRow, bool isPassInit, int hitState, PhotonMessageInfo info)
    {
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        // With isPassInit set, the hit is dropped once the receiver's battle has initialized. With
        // it false, the hit is applied either way.
        if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize && isPassInit)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

		m_myLocalController.SendDamage( column, row, damage, regcolumn, regRow, PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId ), hitState );
    }

	/// <summary>
	/// 敵へｶｳﾝﾀｰﾀﾞﾒｰｼﾞを送信
	/// 
	/// add 2015/12/16
	/// </summary>
	[PunRPC]
	private void SendTrueDamage(int column, int row, int damage, int regcolumn, int regRow, bool isPassInit, PhotonMessageInfo info)
	{
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize && isPassInit)
		{
			return;
		}
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
		{
			return;
		}

		m_myLocalController.SendTrueDamage(column, row, damage, regcolumn, regRow, PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId));
	}

    /// <summary>
    /// 敵への突撃ダメージを送信
    /// 
    /// add 2015/9/8
    /// </summary>
    [PunRPC]
    private void SendRushAttackDamage(int column, int row, int damage, int regcolumn, int regRow, int hitState, PhotonMessageInfo info)
    {
        // Unlike the other damage handlers, this one has no isPassInit check, so rush damage is
        // still applied after initialization.
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
        {
            m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null)
        {
            return;
        }

        m_myLocalController.RegRushMajin(column, row, damage, regcolumn, regRow, PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId), hitState);
    }

    [PunRPC]
	private void SendEnemyAttackDamage(int column, int row, int damage, int regcolumn, int regRow, bool isPassInit, int hitState, PhotonMessageInfo info)
    {
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize && isPassInit)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

		// No sender index goes along with enemy damage, unlike SendAttackDamage.
		m_myLocalController.SendEnemyDamage( column, row, damage, regcolumn, regRow, hitState );
    }

	[PunRPC]
	private void SendEnemyMainAttacker(int column, int row, bool isPassInit, PhotonMessageInfo info)
	{
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize && isPassInit)
		{
			return;
		}
		if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
        if (m_enemyController == null)
        {
            return;
        }

		m_enemyController.SendEnemyMainAttacker( column, row );
	}

    /// <summary>
    /// ダメージ送信関数
    /// </summary>
    [PunRPC]
    private void SendSummonerAttackDamage(int column, int row, int damage, int regcolumn, int regRow, int hitState,
	                                PhotonMessageInfo info)
    {
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

		m_myLocalController.SendSummonerDamage( column, row, damage, regcolumn, regRow, PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId ), hitState );
    }

    /// <summary>
    /// バフデータ送信関数
    /// </summary>
	[PunRPC]
	private void SendBuffData(int column, int row, int id, bool isPassInit, PhotonMessageInfo info)
	{
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize && isPassInit)
		{
			return;
		}
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
		{
			return;
		}

		m_myLocalController.SendBuffData( column, row, id );
	}

    /// <summary>
    /// スキル演出表示同期
    /// </summary>
	[PunRPC]
	private void SendSkillEffect(int id, int playerIndex, int column, int row, PhotonMessageInfo info)
	{
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
		{
			return;
		}

		m_myLocalController.SendSkillEffect( id, playerIndex, column, row );
	}

	[PunRPC]
	private void RequestMajinData(PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }
        // Every client in the area runs this handler, but only the one whose local player is area
        // leader calls SendSummonData.
        if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
        {
            m_myLocalController.SendSummonData();
        }
    }

    [PunRPC]
    private void SendSummonData(int[] column, int[] row, int[] majinId, int[] majinHp, int[] userIndex, bool[] isDrop, int[] chargeTurn, PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }

        // The arrays are parallel, with one entry per unit, and a null in any of them drops the
        // message.
        if (column == null || row == null || majinId == null || majinHp == null || userIndex == null || isDrop == null || chargeTurn == null)
        {
            return;
        }
        // Shorter companion arrays also drop it: with 4 columns and only 3 rows, nothing is
        // applied. Longer arrays are accepted, and their extra entries are ignored.
        int summonCount = column.Length;
        if (row.Length < summonCount || majinId.Length < summonCount || majinHp.Length < summonCount ||
            userIndex.Length < summonCount || isDrop.Length < summonCount || chargeTurn.Length < summonCount)
        {
            return;
        }

		if ( BattleMain.GetInst() == null ) {
			return;
		}
		// Snapshots that arrive while the battle is still in its init step are ignored. The local
		// player must also have asked for a snapshot.
		if ( BattleMain.GetInst().m_mainStep == Battle.EMainStep.eInit ) {
			return;
		}

        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isSummonRequest))
        {
            return;
        }
        if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
        {
            m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
        }
        if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null || m_enemyController == null)
        {
            return;
        }

		// Applied at most once. The flags are flipped before the loop, so a later snapshot finds
		// m_isBattleSummoned set and is skipped.
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
            if (m_userData == null)
            {
                m_userData = GetComponent<PhotonUserData>();
            }

			PhotonDataBase.GetInst().GetMyBattleController().m_isSummonRequest = false;
            PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned = true;
            for (int i = 0; i < column.Length; i++)
            {
                // A non-negative user index marks a player's unit, which goes to the friend side
                // with its owner. A negative index marks an enemy unit. A living enemy is spawned,
                // while an entry with HP of 0 or less only updates HP: majinHp 0 with userIndex -1
                // calls UpdateMajinHp.
                if (userIndex[i] >= 0)
                {
                    m_myLocalController.StartSummon(row[i], column[i], majinId[i], majinHp[i], userIndex[i], chargeTurn[i]);
                }
                else
                {
                    if (majinHp[i] > 0)
                    {
                        m_enemyController.StartSummonIndex(row[i], column[i], majinId[i], majinHp[i], userIndex[i], chargeTurn[i], isDrop[i]);
                    }
                    else
                    {
                        m_enemyController.UpdateMajinHp(majinId[i], majinHp[i]);
                    }
                }
            }

			//マップ上に存在するマジンのエフェクトを強制的に表示
			BattleMajin []PlayerMajins = BattleMain.GetInst().GetPlayerMajins();
			// This runs only on the pass that applied the snapshot, after every unit above has
			// been started.
			foreach ( BattleMajin major in PlayerMajins ) {
				BattleMain.GetInst().SetFxOverlapActive( major );
			}

			BattleMajin []FriendMajins = BattleMain.GetInst().GetFriendMajins();
			foreach ( BattleMajin major in FriendMajins ) {
				BattleMain.GetInst().SetFxOverlapActive( major );
			}
		}
    }

    [PunRPC]
    private void UpdateBattleSituation(int battleAreaNo, float situationValue, PhotonMessageInfo info)
    {
        // No area check here. Area numbers start at 1 and are stored from 0, so area 3 writes slot
        // 2.
        PhotonDataBase.GetInst().SetBattleSituation(battleAreaNo - 1, situationValue);
    }

    [PunRPC]
    private void BattleEnd(bool isWin, PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }
        // The battle end is applied only while the local battle has not initialized.
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize))
        {
            m_myLocalController.BattleEnd(isWin);
        }
    }

    [PunRPC]
    private void InitEnemySummonerHp(int hp, PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }
        // The enemy summoner's HP is set only before the summon snapshot has been applied.
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            m_myLocalController.InitEnemySummonerHp(hp);
        }
    }

    [PunRPC]
    private void SendDeckData(int index,
        int[] majinId, string[] name, int[] lv, int[] maxHp, int[] speed, int[] attackId, int[] moveRange, int[] type, int[] element,
        int[] cost, int[] weight, int[] armor, string[] modelNum,
        int[] Immunity, int[] neuro, int[] sighting, int[] race, string[] weapon, string[] skill, string[] skillText,
        string[] majinText, string[] furigana, PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null || m_enemyController == null)
        {
            return;
        }

        {
            List<Majin> list = new List<Majin>();

            // Every array is read at index i up to majinId.Length, so each one must be at least
            // that long or the indexing throws.
            for (int i = 0; i < majinId.Length; i++)
            {
                Majin majin = new Majin();
                majin.MajinID = (EMajinID)majinId[i];
                majin.Name = name[i];
                majin.Lv = lv[i];
                majin.MaxHP = maxHp[i];
                majin.Speed = speed[i];
                majin.AttackID = (EAttackID)attackId[i];
                majin.MoveRange = moveRange[i];
                majin.Type = (GameDefine.EMajinType)type[i];
                majin.Elements = (GameDefine.EFiveElements)element[i];
                majin.Cost = cost[i];
                majin.Weight = weight[i];
                majin.Armor = armor[i];
                majin.ModelNumber = modelNum[i];
                majin.Immunity = Immunity[i];
                majin.Neurotransmission = neuro[i];
                majin.Sighting = sighting[i];
                majin.Race = (GameDefine.EMajinRace)race[i];
                majin.EquipWeapons = weapon[i];
                majin.Skill = skill[i];
                majin.SkillDetail = skillText[i];
                majin.MajinDetail = majinText[i];
                majin.Furigana = furigana[i];

                list.Add(majin);
            }

            // The built list is passed on only for a nonzero index, and then to the enemy
            // controller. With index 0, nothing is stored.
            if (index != 0)
            {
                m_enemyController.UpdateMajinList(list);//敵ユニットなら2つ目は敵にあげる
            }
        }
    }

    [PunRPC]
    private void SendChatMessage(string name, string message, int playerNum, PhotonMessageInfo info)
    {
		// No area check. The message goes to whichever chat view exists, and to both if both are
		// present.
		if ( Multiplay_Chat.GetInst() != null ) {
			Multiplay_Chat.GetInst().CreateChatLog( name, message, playerNum, true, string.Empty );
		}

		if (CoopPlayManager.GetInst() != null)
		{
			CoopPlayManager.GetInst().CreateChatLog( name, message, playerNum, string.Empty );
		}
    }

    [PunRPC]
    private void BattleInitialize(PhotonMessageInfo info)
    {
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }

		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
        {
            m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
        }
        if (m_myLocalController == null || m_enemyController == null)
        {
            return;
        }

        // The first BattleInitialize sets the flag and starts the turn, and later repeats are
        // ignored.
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize))
        {
            PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize = true;
			BattleMain.GetInst().TurnStartAction();
        }
    }

    [PunRPC]
	private void SetAreaLeader(int index, PhotonMessageInfo info)
    {
		// Only the client whose own list index matches marks itself leader, and this handler never
		// clears the flag.
		if ( index == PhotonDataBase.GetListIndexByOwnerId( PhotonDataBase.GetInst().GetMyPhotonView().ownerId ) )
		{
			PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader = true;
        }
    }

    [PunRPC]
	private void DestroyMajinsOfIndex( PhotonMessageInfo info )
    {
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

        // No area or summon check; the sender's majins are removed from the friend side.
        m_myLocalController.DestroyAllMajinOfPlayerIndex(PhotonDataBase.GetListIndexByOwnerId(info.photonView.ownerId));
    }

    [PunRPC]
	private void SetActIcon( int column, int row, PhotonMessageInfo info )
	{
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

		m_myLocalController.SetActIcon( column, row, PhotonDataBase.GetListIndexByOwnerId( info.photonView.ownerId ) );
    }

    [PunRPC]
	private void SendDamageDemon( int damage, int row, int column, int playerIndex, PhotonMessageInfo info )
	{
		// IsEnableExec and IsMyLocalController run the same summon, area and FriendCtrl checks
		// that the other handlers write out inline.
		if (!this.IsEnableExec()) {
        	return;
        }
		if (!this.IsMyLocalController()) {
			return;
		}

		m_myLocalController.SetDamageDemon( damage, row, column, playerIndex );
    }

    [PunRPC]
	private void SendDamageWeapon( int damage, int row, int column, int playerIndex, PhotonMessageInfo info )
	{
		if (!this.IsEnableExec()) {
			return;
		}
		if (!this.IsMyLocalController()) {
			return;
		}
		m_myLocalController.SetDamageWeapon( damage, row, column, playerIndex );
    }

	[PunRPC]
	private void SendWeaponState( int status, int column, int row, PhotonMessageInfo info )
	{
        if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
        {
            return;
        }
        if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
        {
            return;
        }
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null)
        {
            return;
        }

		m_myLocalController.SendWeaponState( column, row, status );
	}

	/// <summary>
	/// 共闘側でマップ上に発生するランダムブースト生成用のシードを生成
	/// </summary>
	[PunRPC]
	private void CreateCoopRand(int seed, int index, PhotonMessageInfo info)
	{
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}

		//受け取ったシードから乱数キューを生成
		if ( PhotonDataBase.GetInst() != null ) {
			PhotonDataBase.GetInst().CreateCoopRandomQueue( seed, index );
		}
	}

    /// <summary>
    /// バトルを許可されたとき( 5v5で3人、3v3で2人が入った時の処理 )
    /// </summary>
    [PunRPC]
    private void AllowBattle( int playerNum, bool bLeader )
    {
        // This handler takes no PhotonMessageInfo and has no area check. Every receiver compares
        // playerNum with its own player slot, and only the matching client acts.
        PhotonDataBase pdb = PhotonDataBase.GetInst();

        if ( pdb == null ) {
            return;
        }

        PhotonSerializeView pSend = pdb.GetMyPhotonSerializeView();

        if ( pSend == null ) {
            return;
        }

        if ( pSend.PlayerNum != (PhotonDataBase.ePlayerNum)playerNum ) {
            return;
        }

        NW_BattleController nPlayer = pdb.GetMyBattleController();

        if ( nPlayer == null ) {
            return;
        }

        // Ends the wait and takes the leader setting from the message, which can also set it to
        // false.
        nPlayer.IsWaitBattleAllow = false;
        nPlayer.m_isBattleAreaLeader = bLeader;
    }

	[PunRPC]
	private void AddChargeTurn(PhotonMessageInfo info)
	{
		//スロー同期。ターンを更新した人と同時に更新を行うため、
		//残りターンが0になる寸前に消費コストがリセットされる問題が発生していたがこれで解消できるはず(２人同時に確認できないため、暫定対処)
		if (PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo)
		{
			return;
		}
		// Unlike BattleInitialize, there is no once-only flag here, so every message that passes
		// the checks starts another turn.
		if (m_myLocalController == null && GameObject.Find("FriendCtrl") != null)
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}
		if (m_enemyController == null && GameObject.Find("EnemyCtrl") != null)
		{
			m_enemyController = GameObject.Find("EnemyCtrl").GetComponent<BattleController>();
		}
		if (m_myLocalController == null || m_enemyController == null)
		{
			return;
		}

		//戦闘エリア進入開始していない場合は抜ける
		if (!(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned))
		{
			return;
		}

		//ターンスタート処理を呼び出し
		BattleMain.GetInst().TurnStartAction();
	}

	/// <summary>
	/// バトル終了時にステップを初期化します
	/// </summary>
	public void BattleEnd()
	{
		// Resets the step that GetStep reports to 0, fetching the user data first if Start has
		// not.
		if ( m_userData == null ) {
			m_userData = GetComponent< PhotonUserData >();
		}
		m_userData.Ready = 0;
	}

	/// <summary>
	/// True only when the local player has had its summon snapshot and is in this copy's area.
	/// </summary>
	private bool IsEnableExec()
	{
		if (!( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned )) {
			return false;
		}

		if ( PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo != this.m_battleAreaNo ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Looks up FriendCtrl once and caches it, then reports whether a controller is now available.
	/// </summary>
	private bool IsMyLocalController()
	{
		if ( m_myLocalController == null && GameObject.Find("FriendCtrl") != null )
		{
			m_myLocalController = GameObject.Find("FriendCtrl").GetComponent<BattleController>();
		}

		return m_myLocalController != null;
	}
}
//---------------//
