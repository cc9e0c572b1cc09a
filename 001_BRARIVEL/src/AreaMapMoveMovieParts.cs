/*
 * Shows the train and effect pair that matches the given line type, plays the train sound, and
 * calls the supplied callback and stops sound effects when the background's alpha tween finishes.
 */
using UnityEngine;

public class AreaMapMoveMovieParts: MonoBehaviour
{
	//路線ごとの電車の種類
	public enum ETrainType
	{
		eTeito,
		eMansyu,
	}

	/// <summary>
	/// 種類
	/// </summary>
	public GameObject[] m_trainParts;

	/// <summary>
	/// エフェクト
	/// </summary>
	public GameObject[] m_effParts;

	/// <summary>
	/// アニメーション用の背景
	/// </summary>
	public GameObject m_baseParts;


	/// <summary>
	/// 終了処理
	/// </summary>
	System.Action m_finish;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="type"></param>
	public void Init( ETrainType type, System.Action finish )
	{
		// Only the entry whose index equals the enum value is active. m_effParts is indexed by the
		// same counter, so it must be at least as long as m_trainParts.
		for( int i = 0; i < m_trainParts.Length; ++i )
		{
			m_trainParts[i].SetActive( i == (int)type );
			m_effParts[i].SetActive( i == (int)type );
		}

		TweenAlpha ta = m_baseParts.GetComponent<TweenAlpha>();
		EventDelegate.Add( ta.onFinished, OnAnimFinish );

		m_finish = finish;

		Sound_Manager.SE.PlaySE( ESEKind.eTRAIN_ASIA2 );
	}

	/// <summary>
	/// Runs from the TweenAlpha finish event registered in Init.
	/// </summary>
	void OnAnimFinish()
	{
		if( m_finish != null )
			m_finish();

		Sound_Manager.SE.Stop();
	}
}
