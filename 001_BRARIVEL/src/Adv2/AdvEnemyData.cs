/*
 * Plain data for an encounter's enemy: its type number, element and level, which AdvIconEnemy
 * shows on the enemy icon.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvEnemyData
	 *			エネミー情報を格納する
	 */
	//=============================================================================
	public class AdvEnemyData
	{
		public int					m_majinType;		///< マジン種別 ※演出に影響するが意図的にマスターデータとの連動はしない
		public GameDefine.EFiveElements	m_fiveElements;		///< 属性
		public int					m_majinLv;			///< マジンのLv
	}
}
