/*
 * Serializable settings for one script set: the progress window in which it plays, flags for
 * encounter, forced, important and checkpoint use, its script, enemy data and split lines, plus a
 * done flag set at runtime.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvEventData
	 *			1セットのスクリプトを保持するデータ
	 */
	//=============================================================================
	[System.Serializable]
	public class AdvEventData
	{
		public int			m_unlockProgress;	///< このIDまで到達したらプレイ可能になるイベント
		/// <summary>
		/// If this is not above m_unlockProgress, AdvEvent.GetEventData matches the entry only at
		/// exactly m_unlockProgress.
		/// </summary>
		public int			m_lockProgress;		///< このIDを過ぎたらプレイ不可能にするイベント

		public bool			m_isEnemy;			///< 会敵用のイベントか
		public bool			m_isForce;			///< 強制表示用のイベントか
		public bool			m_isImportant;		///< 未再生の重要イベントがある事を通知する際に反応するイベントか
		public bool			m_isCheckPoint;		///< チェックポイントとして記録され、Re会敵ができるようにする

		public TextAsset	m_script;			///< プレイ対象のスクリプト

		public AdvEnemyData	m_enemyData;		///< 会敵情報

		public string[]			m_scriptTextList;	///< スクリプトの内容

		public bool	IsDone	{ get; set; }
	}
}
