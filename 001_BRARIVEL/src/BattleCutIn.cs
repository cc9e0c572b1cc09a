/*
 * Runs a cut-in: PlayIn shows the hit window and one belt and starts the in animation, callers
 * poll IsInAnimEnd, then PlayOut and IsOutAnimEnd, and SetInactiveBelt hides everything.
 */
using UnityEngine;

public class BattleCutIn : MonoBehaviour
{
	public AnimationController	m_animCtrl;

	public GameObject			m_objBeltPlayer; 
	public GameObject			m_objBeltEnemy; 

	public GameObject			m_wndHit;


	/// <summary>
	/// Ins the play.
	/// </summary>
	/// <param name="isEnemy">If set to <c>true</c> is enemy.</param>
	public void PlayIn( bool isEnemy )
	{
		// ウィンドウ表示
		m_wndHit.SetActive(true);

		// プレイヤー、ムのアニメーションのいずれかを選択
		m_objBeltPlayer.SetActive( !isEnemy );
		// Exactly one belt is active after this.
		m_objBeltEnemy.SetActive( isEnemy );

		// インアニメーション開始
		m_animCtrl.PlayInAnimation();
	}

	public bool IsInAnimEnd()
	{
		return m_animCtrl.IsInAnimationEnd();
	}

	public void PlayOut( )
	{
		// アウトアニメーション開始
		m_animCtrl.PlayOutAnimation();
	}
	
	public bool IsOutAnimEnd()
	{
		return m_animCtrl.IsOutAnimationEnd();
	}

	public void SetInactiveBelt()
	{
		if (m_wndHit != null) {
			m_wndHit.SetActive(false);
		}

		m_objBeltPlayer.SetActive( false );
		m_objBeltEnemy.SetActive( false ); 

	}
}
