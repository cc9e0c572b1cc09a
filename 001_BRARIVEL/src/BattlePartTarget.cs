/*
 * Shows a targeting marker on an attack part through three states: idle, view and decision.
 * PlayViewTarget and PlayViewAttackEnable enter view, with and without the hit-probability label,
 * and PlayDecisonAnim enters decision and shows the target icon; Update returns decision to idle
 * on its next frame. Awake starts every child hidden, and two inspector flags trigger the view and
 * decision calls for debugging.
 */
using UnityEngine;

//=============================================================================
/*!
 *	@brief	攻撃部位指定アクター
*/
//=============================================================================
public class BattlePartTarget : MonoBehaviour {
	public GameObject		m_objIconFrame		= null;
	public GameObject		m_objIconTarget		= null;
	public GameObject		m_objHitProb		= null;
	public UILabel			m_labHitProb		= null;
	public GameObject		m_objEffFrame		= null;
	public Vector3			m_scaleFrom			= new Vector3(1.1f,1.1f,1.1f);
	public Vector3			m_scaleTo			= new Vector3(1.0f,1.0f,1.0f);
	/// <summary>
	/// Taken from the frame object in Awake.
	/// </summary>
	protected TweenScale	m_twFrameScale		= null;
	public bool				m_dbgSetTarget		= false;	//!< デバッグ用
	public bool				m_dbgDecTarget		= false;	//!< デバッグ用

	protected enum ETargetState : int
	{
		eIdle = 0,		//!< 出現前
		eView,			//!< 機能表示
		eDecision,		//!< 決定演出
	}
	/// <summary>
	/// State guard: repeated view or decision calls while already in that state do nothing, and a
	/// false argument only resets to idle without hiding any objects.
	/// </summary>
	protected ETargetState	m_state		= ETargetState.eIdle;


	//=========================================================================
	/*!
	 *	@path	初期設定
	*/
	//=========================================================================
    private void Awake()
	{
		// コンポーネント取得
		m_twFrameScale		= m_objIconFrame.GetComponent<TweenScale>();

		// 非表示で初期化
		m_objIconFrame		.SetActive(false);
		m_objIconTarget		.SetActive(false);
		m_objHitProb		.SetActive(false);
		m_objEffFrame		.SetActive(false);
	}

	//=========================================================================
	/*!
	 *	@path	machine
	*/
	//=========================================================================
	private void Update()
	{
		////////////////////////////////
		// debug

		if(m_dbgSetTarget)
		{
			PlayViewTarget(true);
			m_dbgSetTarget		= false;
		}
		if(m_dbgDecTarget)
		{
			PlayDecisonAnim();
			m_dbgDecTarget		= false;
		}

		// Decision lasts one Update; the objects it showed stay visible after the return to idle.
		switch(m_state)
		{
		case ETargetState.eDecision:
			m_state				= ETargetState.eIdle;
			break;
		default:
			// なにもすしない
			break;
		}
	}

	//=========================================================================
	/*!
	 *	@path	ターゲット見やすく演出
	*/
	//=========================================================================
	public void PlayViewTarget(bool isActive)
	{
		if(isActive == false)
		{
			m_state			= ETargetState.eIdle;
			return;
		}

		if(m_state == ETargetState.eView)
		{
			return;
		}
		m_state				= ETargetState.eView;
		m_objIconTarget		.SetActive( false );
		m_objHitProb		.SetActive( true );
		m_objEffFrame		.SetActive(true);
		// The label text is fixed at 100.
		m_labHitProb		.text	= "100";
	}

	public void PlayViewAttackEnable(bool isActive)
	{
		if(isActive == false)
		{
			m_state			= ETargetState.eIdle;
			return;
		}
		
		if(m_state == ETargetState.eView)
		{
			return;
		}
		m_state				= ETargetState.eView;
		m_objIconTarget		.SetActive( false );
		m_objHitProb		.SetActive( false );
		m_objEffFrame		.SetActive(true);
		m_labHitProb		.text	= "100";
	}

	//=========================================================================
	/*!
	 *	@path	攻撃決定演出開始
	*/
	//=========================================================================
	public void PlayDecisonAnim()
	{
		if(m_state == ETargetState.eDecision)
		{
			return;
		}
		// Reactivates this object so the decision shows even if the object was hidden.
		gameObject.SetActive(true);

		m_state				= ETargetState.eDecision;
		m_objIconTarget		.SetActive( true );
		m_objHitProb		.SetActive( false );
		m_objEffFrame		.SetActive(true);
	}
	//=========================================================================
	/*!
	 *	@path	攻撃決定演出が終わったかの判定
	*/
	//=========================================================================
	public bool IsEndDecisionAnim()
	{
		return true;
	}
}
