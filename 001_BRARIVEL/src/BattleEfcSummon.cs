/*
 * Plays a summon effect in one of five colour variants. Init sets the variant before Start reads
 * it; without Init the enum default eBLUE (index 0) is used. Start shows the in and wait effects
 * and enters eEntry. After m_timeCompletion seconds, the in-particles stop looping and the state
 * waits in eCompletion for an outside SetStateExit call, or, if SetMajinAutoPut was called, it
 * exits at once. Exit shows the out effect and reveals the majin. After m_timeExit seconds it
 * marks the majin's summon as ended and destroys this object.
 */
using System;
using UnityEngine;

public class BattleEfcSummon : MonoBehaviour
{
		[Serializable]
		public class EffectObject
		{
				public GameObject		summonIn;
				public GameObject		summonWait;
				public GameObject		summonOut;
		}

		/// <summary>
		/// These values index m_efcObject, so the array needs an entry for each value used.
		/// </summary>
		public enum EEffectSummonType : int{
				eBLUE = 0,
				eYELLOW,
				ePURPLE,
				eGREEN,
				eENEMY,
		}
		public EffectObject[] m_efcObject;

		public float		m_timeCompletion;		//完了演出までにかかる時間
		public float		m_timeExit = 0.5f;		//退場演出にかかる時間
		private float		m_timeProgress;	

		public enum EState
		{
				eEntry = 0,
				eCompletion,
				eExit,
		}
		private EState		m_state;

		private bool		m_isAutoPut;
		private BattleMajin	m_btlMajin;

		public bool		m_dbgEndEntry;

		private EEffectSummonType		m_effectSummonType;


		public EState	State
		{
				get { return m_state; }
		}

		public void Init( EEffectSummonType type ) {
				m_effectSummonType = type;
		}
		
		void Start()
		{
				m_efcObject[ ( int )m_effectSummonType ].summonIn.SetActive( true );
				m_efcObject[ ( int )m_effectSummonType ].summonWait.SetActive( true );
				m_efcObject[ ( int )m_effectSummonType ].summonOut.SetActive( false );
				m_timeProgress = 0f;

				m_state = EState.eEntry;
				Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER);
		}

		void Update()
		{
				// Inspector switch: it runs the exit sequence once, then clears itself.
				if ( m_dbgEndEntry ) {
						this.SetStateExit();
						m_dbgEndEntry = false;
				}

				switch ( m_state ) {
				case EState.eEntry:
						m_timeProgress += Time.deltaTime;
						if ( m_timeProgress > m_timeCompletion ) {
								// No case below handles eCompletion, so the effect stays there
								// until SetStateExit is called.
								if ( m_isAutoPut == false ) {
										SetParticleLoopOff(m_efcObject[ ( int )m_effectSummonType ].summonIn);
										m_state = EState.eCompletion;
								}else {
										//自動配置待ちの場合は即退場処理を行う
										this.SetStateExit();
								}
						}
						break;
						
				case EState.eExit:
						m_timeProgress += Time.deltaTime;
						if ( m_timeProgress < m_timeExit ) {
								//退場演出の時間が経過するまで待つ
						}else {
								if ( m_btlMajin != null ) {
										m_btlMajin.IsEndSummon = true;
								}
								Destroy( this.gameObject );
						}
						break;

						default:
						break;
							
				}
		}

		/// <summary>
		/// 指定オブジェクト以下のパーティクルロセスをLoop無しに設定する
		/// </summary>
		/// <param name="particleObj">ルートオブジェクト</param>
		private void SetParticleLoopOff( GameObject particleObj )
		{
				var particle = particleObj.GetComponentsInChildren<ParticleSystem>();
				foreach( var p in particle )
				{
						p.loop = false;
				}
		}

		/// <summary>
		/// Returns true as soon as any child ParticleSystem is playing, and false when none is
		/// playing or there are none.
		/// </summary>
		private bool IsParticlePlaying( GameObject particleObj )
		{
				bool ret = false;
				var particle = particleObj.GetComponentsInChildren<ParticleSystem>();
				foreach( var p in particle )
				{
						if ( p.isPlaying ) {
								ret = true;
								break;
						}
				}
				return ret;
		}

		//MEMO:カードの演出が終わって、本当の配置イベント
		public void SetStateExit()
		{
				// The eExit case measures m_timeExit from this reset.
				m_timeProgress = 0f;
				
				m_efcObject[ ( int )m_effectSummonType ].summonIn.SetActive( false );
				m_efcObject[ ( int )m_effectSummonType ].summonWait.SetActive(false );
				m_efcObject[ ( int )m_effectSummonType ].summonOut.SetActive( true );

				if ( m_btlMajin != null ) {
						m_btlMajin.gameObject.SetActive( true );
				}


				Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_END);
				
				m_state = EState.eExit;
		}

		public void SetMajinAutoPut( BattleMajin majin )
		{
				m_btlMajin = majin;
				// The majin stays hidden until SetStateExit reactivates it.
				m_btlMajin.gameObject.SetActive( false );
				m_isAutoPut = true;
		}
}
