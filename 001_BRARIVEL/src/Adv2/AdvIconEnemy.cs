/*
 * Enemy variant of AdvIcon. It fills in rank, element and tribe from AdvEnemyData, and picks
 * between the "action_root" and "action_root_blue" children by importance.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvIconEnemy
	 *			敵専用アイコン処理
	 */
	//=============================================================================
	public class AdvIconEnemy : AdvIcon
	{
		private static readonly string cIconMajinTribeFormat = "icon_majin_tribe_{0}";

		public UnityEngine.GameObject[]	m_majinTypeList;
		public UnityEngine.GameObject[]	m_majinElementList;
		public UILabel				m_labMajinLv;
		public UISprite				m_majinTrive;
		public ESEKind				m_seKind;

		// エネミー情報をセット
		public void	SetEnemyData( AdvEnemyData enemyData )
		{
			if( enemyData == null )		return;

			// マジンレベル
			m_labMajinLv.text	= "RANK " + enemyData.m_majinLv.ToString();

			// 属性
			for( int i = 0; i < m_majinElementList.Length; ++i ) {
				// List index i is shown for element value i+1, so index 0 matches value 1 and no
				// entry shows for value 0.
				m_majinElementList[i].SetActive( i+1 == (int)enemyData.m_fiveElements );
			}

			// 種族
			m_majinTrive.spriteName = string.Format( cIconMajinTribeFormat, enemyData.m_majinType.ToString( "D2" ) );
		}

		// 種類の設定
		override public void	SetIconType( bool isImp, bool isDone )
		{
			// Important events show "action_root" and others "action_root_blue"; isDone is ignored
			// here.
			foreach( UnityEngine.Transform obj in this.gameObject.transform ) {
				if( obj.name == "action_root" ) {
					obj.gameObject.SetActive( isImp );
				} else if( obj.name == "action_root_blue" ) {
					obj.gameObject.SetActive( !isImp );
				}
			}
		}
	}
}
