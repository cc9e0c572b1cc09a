/*
 * Animates ether objects toward a player-side or enemy-side destination and spawns one-shot
 * particle effects for cost changes. PlayEffect spawns an ether at the source, records its start
 * position and restarts a three-stage sequence in Update: wait m_waitTime, move every recorded
 * ether in a straight line to that side's destination over m_moveTime, then show that side's flash
 * for m_flushTime. CreateEffectDifference does not touch that sequence; it places increase or
 * decrease effects at the slots between two costs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEtherFxMng : MonoBehaviour
{
		public GameObject m_prfFxEther;
		public GameObject[] m_objGainFlush;
		public Transform[] m_DstPos;
		public GameObject m_prfFxEtherInc;
	    public GameObject m_prfFxEtherDec;

		public float m_waitTime = 1f;
		public float m_moveTime = 1f;
		public float m_flushTime = 1f;

		private enum EEtherType {
			ePlayer = 0,
			eEnemy
		};

		protected enum EState {
			eWait = 0,
			eMove,
			eFlush,
		}
		/// <summary>
		/// Parallel lists: entry i of m_etherSrcPosList is the start position of m_etherList[i].
		/// Entries are only ever appended, and destroyed ethers become null entries that the move
		/// loop skips.
		/// </summary>
		protected List<GameObject> m_etherList = new List<GameObject>();
		protected List<Vector3> m_etherSrcPosList = new List<Vector3>();
		protected GameObject	m_fxEther;
		protected bool			m_isPlay;				//再生中
		protected bool			m_isMove;				//移動中
		protected Vector3		m_srcPos;				//開始位置

		protected float			m_time;
		protected EState		m_state;

		public bool 			m_dbgCreate;

		public Transform		m_dbgSrcPos;

		private EEtherType		m_EtherType;

		public bool	IsPlaying {
				get { return m_isPlay; }
		}

		void Update ()
		{
				if ( m_isPlay ) {
						switch( m_state ) {
						case EState.eWait:
								m_time += Time.deltaTime;
								if ( m_time > m_waitTime ) {
										m_state = EState.eMove;
										m_time = 0f;
								}
								break;

						case EState.eMove:
								// Progress runs from 0 to 1. For example, with m_moveTime 1 and a
								// 0.25 s frame, m_time gains 0.25.
								m_time += Time.deltaTime / m_moveTime;
								m_time = Mathf.Min (1f, m_time);
								
								for (int i = 0; i < m_etherList.Count; i++) {
										if (m_etherList [i] == null) {
												continue;
										}
										
										
										// Interpolates from each ether's own start to the
										// destination shared by the current side: m_DstPos[0] for
										// the player and m_DstPos[1] for the enemy.
										Vector3 tempPos = m_time * m_DstPos [ ( int )m_EtherType ].position + (1f - m_time) * m_etherSrcPosList [i];
										m_etherList [i].transform.position = tempPos;
										
										if (m_time >= 1f) {
												Destroy (m_etherList [i],0.1f);
										}
								}
								if( m_time >= 1f ) {
										m_state = EState.eFlush;
										m_time = 0f;
										m_objGainFlush[ ( int )m_EtherType].SetActive(true);
								}
								
								break;

						case EState.eFlush:
								m_time += Time.deltaTime;
								if ( m_time > m_flushTime ) {
										m_objGainFlush[ ( int )m_EtherType].SetActive (false);
										m_isPlay = false;
								}
								break;
						}
			
				}

		}

		public void PlayEffect( Transform src, bool isEnemy )
		{
				m_srcPos = src.position;

				//エーテル生成
				m_fxEther = GameObject.Instantiate(m_prfFxEther) as GameObject;
				m_fxEther.transform.position = m_srcPos;
				m_etherList.Add (m_fxEther);
				m_etherSrcPosList.Add (m_srcPos);

				m_isPlay = true;
				m_isMove = true;
				m_time = 0f;
				m_state = EState.eWait;
				// A new call mid-sequence restarts the wait for every recorded ether and switches
				// the side for all of them.
				m_EtherType = (isEnemy == true) ? EEtherType.eEnemy : EEtherType.ePlayer;




		}

	    //curCost newCost の差分だけエフェクトを決められた場所に出す
		public void CreateEffectDifference(int curCost, int newCost, MonoBehaviour[] posObjects)
		{
			// Example: curCost 2 and newCost 5 spawn increase effects at posObjects[2], [3] and
			// [4]. Swapping the costs spawns decrease effects at the same slots, and equal costs
			// spawn nothing. posObjects needs at least the larger cost's number of entries.
			bool isInc = curCost < newCost;

			GameObject posObj = null;
			GameObject efc;
			if (isInc)//true増えた
			{
				for (int i = curCost; i < newCost; ++i)
				{
					posObj =posObjects[i].gameObject;
					efc = (GameObject)GameObject.Instantiate(m_prfFxEtherInc);
					efc.transform.position = posObj.transform.position;
					OneShotEffect oneShotEffect = efc.AddComponent<OneShotEffect>();
					oneShotEffect.m_ParticleEffect = efc.GetComponent<ParticleSystem>();
				}
			}
			else//falseは減った
			{
				for (int i = newCost; i < curCost; ++i)
				{
					posObj = posObjects[i].gameObject;
					efc = (GameObject)GameObject.Instantiate(m_prfFxEtherDec);
					efc.transform.position = posObj.transform.position;
					OneShotEffect oneShotEffect = efc.AddComponent<OneShotEffect>();
					oneShotEffect.m_ParticleEffect = efc.GetComponent<ParticleSystem>();
				}
			}
		}
}
