/*
 * Collision event object: an AdvEvent that uses a BoxCollider, adding one at Start when none was
 * assigned in the inspector.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvHitEvent
	 *			衝突イベント用オブジェクト
	 */
	//=============================================================================
	public class AdvHitEvent : AdvEvent
	{
		[SerializeField]
		private BoxCollider		m_collider;

		// プロパティ
		public BoxCollider	Colleder { get { return m_collider; } }

		// MonoBehaviour::::::::::::::::::::::::::::::::::::::::::::::::::::::::
		
		// 初期化
		void Start()
		{
			// コライダーが空だったら追加
			if( m_collider == null ) {
				m_collider = this.gameObject.AddComponent< BoxCollider >();
			}
		}

		// ::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
	}
}
