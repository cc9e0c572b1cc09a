/*
 * Plays a chosen span of one animation clip, using the clip's animation events, indexed by EState
 * value, as section boundaries. Play is refused while IsPlay is true. Otherwise it activates the
 * object and starts a coroutine that seeks to the start event's time. The coroutine stops once
 * playback passes the end event's time, then clears IsPlay.
 */
using UnityEngine;
using System.Collections;

namespace Adv2
{
	public class AdvDiveMovieCtrl : MonoBehaviour
	{
		// 各区間の設定
		public enum EState
		{
			Start=0,		// → 右手を伸ばす
			Equip,			// → 海男装着
			Dive,			// → 海中へ
			Return,			// → 海から戻る
			Remove,			// → 海男を外す
		}
		public Animation	m_animation;
		public EState		m_curState;
		
		private AnimationClip		m_animClip;
		private AnimationEvent[]	m_eventList;
		
		// 再生終了とするステート区間
		public EState	m_nextState	= EState.Remove;

		public bool		IsPlay		{ get; set; }

		public void	Awake()
		{
			m_animClip		= m_animation.clip;
			m_eventList	= m_animClip.events;
      IsPlay = false;
		}
		public bool	Play( EState	start, EState end )
		{
			if(IsPlay) {
				return false;
				}

			// 海男を表示
			if(!gameObject.activeSelf){
				gameObject.SetActive( true );
				}
			m_curState	= start;
			m_nextState	= end;
			// 第一引数から第二引数まで海男を動かす シーンの再生終了まで待機　終了後再生フラグを終了に
		  	StartCoroutine( PlayAnim() );

			return true;
		}

		IEnumerator	PlayAnim()
		{
			IsPlay = true;
			// The clip needs at least one event per EState member, in EState order.
			m_animation[m_animClip.name].time	= m_eventList[(int)m_curState].time;
			m_animation.Play();

			while(m_animation.isPlaying) {
				// The loop also ends if the clip finishes on its own before reaching the end
				// event.
				if(m_animation[m_animClip.name].time > m_eventList[(int)m_nextState].time) {
					m_animation.Stop();
					break;
					}
				yield return null;
				}
			IsPlay	= false;
		}
	}
}
