/*
 * Represents one board cell. It holds the pieces standing on it, its four neighbours, and the
 * highlight shown by its UISprite. Colors are requested through SetNodeState or SetFlashingState
 * and applied in LateUpdate, where a pending state change comes before flashing, and the steady
 * color is restored once flashing ends. A majin can wait in PreMajin until ReplaceOnMajin moves it
 * into the main slot.
 */
using UnityEngine;
using System.Collections;

public class BattleGridNode : MonoBehaviour {

	protected BattleMagicGate	m_onGate;          // この上に乗っている魔神器のインスタンス
	protected BattleMajin		m_onPreMajin;          // この上に乗っているマジンのインスタンス *召喚用
	protected BattleMajin		m_onMajin;          // この上に乗っているマジンのインスタンス
	public static readonly int sc_iFriendMaxNum = 4;// 婚召喚最大数
	/// <summary>
	/// Majins summoned as friends, one slot for each user index from 0 to sc_iFriendMaxNum - 1.
	/// </summary>
	protected BattleMajin[]		m_onFriendMajin = new BattleMajin[sc_iFriendMaxNum];   // この上に乗っているマジンのインスタンス
	protected BattleWeapons		m_onWeapons;       // この上に乗っている武器のインスタンス

	protected BattleSummoner	m_onSummoner;       // 召喚師駒

	protected SNodePos	m_nodePos;					// Node情報

	protected Battle.ESummonerType m_enableSummoner;

	protected Color		m_curColor;			// 状態色
	protected Color		m_flashingColor;	// 点滅色
	protected float		m_flashingTime	= 0f;	// 点滅カウンタ
	protected bool		m_isFlashed	= false;	// 点滅処理を行ったかフラグ
	/// <summary>
	/// Transparent grey that replaces the steady color while an attack cell flashes.
	/// </summary>
	protected readonly Color32 cFlashingColor = new Color32(188,188,188,00);

	/// <summary>
	/// 状態
	/// </summary>
	public Battle.ENodeState	State
	{
		get; private set;
	}

	/// <summary>
	/// 点滅中状態か
	/// </summary>
	public bool IsFlashing
	{
		get; set;
	}


	#region インターフェイス
	// 召喚可能
	public Battle.ESummonerType EnableSummoner
	{
		get { return m_enableSummoner; }
		set { m_enableSummoner = value; }
	}

	// Node情報
	public SNodePos NodePos
	{
		get { return m_nodePos; }
		set { m_nodePos = value; }
	}

	// 魔神器
	public BattleMagicGate Gate
	{
		get { return m_onGate; }
		set { m_onGate = value; }
	}

	// マジン
	public BattleMajin PreMajin
	{
		get { return m_onPreMajin; }
		set { m_onPreMajin = value; }
	}

	// マジン
	public BattleMajin Majin
	{
		get { return m_onMajin; }
		set { m_onMajin = value; }
	}

	// 婚がし召喚マジン
	public BattleMajin FriendMajin
	{
		// Returns the first occupied friend slot, or null when every slot is empty. The setter
		// writes only slot 0.
		get
		{
			for( int i=0; i<sc_iFriendMaxNum; i++ )
			{
				if( m_onFriendMajin[i] != null )
					return m_onFriendMajin[i];
			}
			return m_onFriendMajin[0];
		}
		set { m_onFriendMajin[0] = value; }
	}
	public BattleMajin GetFriendMajin( int userIndex )
	{
		if( userIndex < 0 || userIndex >= sc_iFriendMaxNum ) return null;
		return m_onFriendMajin[userIndex];
	}
	public void SetFriendMajin( BattleMajin majin, int userIndex )
	{
		if( userIndex < 0 || userIndex >= sc_iFriendMaxNum ) return;
		m_onFriendMajin[userIndex] = majin;
	}

	// 武器
	public BattleWeapons Weapons
	{
		get { return m_onWeapons; }
		set { m_onWeapons = value; }
	}

	// 召喚師
	public BattleSummoner Summoner
	{
		get { return m_onSummoner; }
		set { m_onSummoner = value; }
	}

	// 隣接Node
	private BattleGridNode[]	m_neighborNodes = new BattleGridNode[ (int)Battle.EDirection.cNum ];

	public BattleGridNode[]	NeighborNodes
	{
		get { return m_neighborNodes; }
	}

	public void SetNeighborNode( Battle.EDirection side, BattleGridNode node )
	{
		m_neighborNodes[(int)side] = node;
	}
	#endregion


	/// <summary>
	/// A majin takes precedence over a weapon. The gate, friend majins and summoner are never
	/// returned.
	/// </summary>
	public BattleObjBase GetOnObject()
	{
		BattleObjBase objRet = m_onMajin;
		if( objRet == null )
			objRet = m_onWeapons;

		return objRet;
	}

	public void ReplaceOnMajin()
	{
		// Moves the majin waiting in PreMajin into the main slot, replacing any current majin, and
		// then empties PreMajin.
		m_onMajin		= m_onPreMajin;
		m_onPreMajin	= null;
	}

	protected Battle.ENodeState m_reqState;
	protected Color		m_reqColor;
	protected float		m_delayColorChange;

	public void SetNodeState( Battle.ENodeState state, Color color, float delay )
	{
		// 攻撃線が正しく繋がらない時があるので、攻撃線の場合はリセットするように変更(2/10)
		if( this.State == Battle.ENodeState.eAttack )
		{
			// An eAttack state is replaced by cNum, so LateUpdate sees a change and reapplies the
			// color even when eAttack is requested again.
			this.State = Battle.ENodeState.cNum;
		}

		// 分身召喚ハイライト表示とbipedエリア表示が被っているのでbipedエリア表示をリセット(5/20)
		if( this.Weapons != null )
		{
			// Every state request switches off the move-enabled animation of a weapon on this
			// cell.
			this.Weapons.SetMoveEnbaleAnim( false, Battle.ESummonerType.ePlayer, GameDefine.EMajinType.eBiped );
		}

		// Only the request is stored here; LateUpdate applies it. Any flashing stops at this
		// point.
		this.m_reqState		= state;
		this.m_reqColor		= color;
		this.m_delayColorChange	= delay;
		IsFlashing		= false;
	}

	public void SetFlashingState( Battle.ENodeState state, Color color )
	{
		// 通常状態が攻撃の場合 or カラー変更予約中が攻撃の場合
		if( this.State == Battle.ENodeState.eAttack
		 || this.m_reqState == Battle.ENodeState.eAttack )
		{
			// When the cell is in eAttack now, or has eAttack pending, the steady color becomes
			// cFlashingColor, so the flash fades toward a transparent grey.
			this.m_curColor = this.cFlashingColor;
		}

		this.m_flashingColor	= color;
		IsFlashing	= true;
		m_flashingTime	= 0f;
	}

	protected UISprite m_uiTexture;

	void Start()
	{
		m_uiTexture = this.gameObject.GetComponent<UISprite>();
	}


	private System.Collections.IEnumerator m_crtChangeColor;
	/** 毎フレーム行う処理 */
	void LateUpdate()
	{
		// A request that differs from the current state stops any delayed color change still
		// pending. The new color is then applied at once when the delay is negative, or after the
		// delay through ChangeColor.
		if( m_reqState != State )
		{
			if( m_crtChangeColor != null )
				StopCoroutine( m_crtChangeColor );
				
			State		= m_reqState;
			m_curColor	= m_reqColor;
			if( m_delayColorChange < 0 )
			{
				if( m_uiTexture )
				{
					m_uiTexture.color = m_reqColor;
				}

				m_curColor	= m_reqColor;
			}
			else
			{
				m_crtChangeColor = ChangeColor( m_reqColor, m_delayColorChange );
				StartCoroutine( m_crtChangeColor );
			}
		}
		else if( IsFlashing )
		{
			if( m_uiTexture )
			{
				// m_flashingTime runs from 0 to 1 and wraps, so each second the color sweeps from
				// m_flashingColor to m_curColor and then jumps back.
				m_flashingTime += Time.deltaTime;
				if( m_flashingTime > 1f )
				{
					m_flashingTime = 0f;
				}
				m_uiTexture.color = Color.Lerp( m_flashingColor, m_curColor, m_flashingTime );
			}
			m_isFlashed = true;
		}
		else if( m_isFlashed )
		{
			// Runs once after flashing stops with no state change pending, and puts the steady
			// color back.
			if( m_uiTexture )
			{
				m_uiTexture.color	= m_curColor;
			}
			m_isFlashed = false;
		}
	}

	private IEnumerator ChangeColor( Color color, float delay )
	{
		yield return new WaitForSeconds( delay );
		if( m_uiTexture )
		{
			m_uiTexture.color	= color;
		}

		m_curColor	= color;
	}

}
