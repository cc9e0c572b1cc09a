/*
 * Walks the player character toward a given XZ point, using a state machine driven by Update with
 * idle and move states and switching between the run and idle motions. It also remembers the first
 * trigger it touches that has an event for the current mission progress. Start adds the motion
 * component, so Init must be called after Start.
 */
using UnityEngine;
using System.Collections;

namespace Adv2{
	public class AdvPlayer : MonoBehaviour {
		public enum EState{
			eIdle,
			eMove,
		}
		
		public float	m_MoveValue;
		
		AdvCharaMotion m_motionCtrl;
		
		EState			m_state;
		AdvEvent		m_hitEvent;
		
		Vector3			m_targetPos;
		Vector3			m_moveVec;
		
		
		public EState State{get{return m_state;}}
		
		public AdvEvent HitEvent{get{return m_hitEvent;}set{m_hitEvent = value;}}
		
		void Start () {
			m_motionCtrl = gameObject.AddComponent<AdvCharaMotion>();
		}
		
		public void Init(){
			StartCoroutine(InitMotion());
		}
		
		IEnumerator InitMotion()
		{
			var coroutine = m_motionCtrl.Init("man");
			yield return StartCoroutine(coroutine);
			if(!(bool)coroutine.Current)
			{
				yield break;
			}
			
			m_motionCtrl.PlayAnim(GameDefine.cIdleMotionIdx,true);
		}
		
		void Update () {
			switch(m_state){
			case	EState.eIdle:	//処理なし
				break;
			case	EState.eMove:	//目的地に向かう
				Move();
				break;
			}
		}
		
		public void StartMove(float x,float z){
			m_targetPos = new Vector3(x,0.0f,z);
			// Direction and speed are fixed here. For example, moving from the origin to (3, 0, 4)
			// with m_MoveValue 2 gives a step of (1.2, 0, 1.6) units per second.
			m_moveVec = (m_targetPos - gameObject.transform.localPosition).normalized;
			m_moveVec *= m_MoveValue;
			gameObject.transform.LookAt(m_targetPos);
			m_motionCtrl.PlayAnim(GameDefine.cRunMotionIdx,true);
			m_state = EState.eMove;
		}
		
		void Move(){
			Vector3 diff = m_targetPos - gameObject.transform.localPosition;
			// Within 1 unit the state returns to idle, but the step below is still applied on that
			// frame.
			if(Mathf.Abs(diff.magnitude) < 1.0){
				m_motionCtrl.PlayAnim(GameDefine.cIdleMotionIdx,true);
				m_state = EState.eIdle;
			}
			Vector3 pos = m_moveVec * Time.deltaTime;
			pos += gameObject.transform.localPosition;
			gameObject.transform.localPosition = pos;
		}
		
		
		void OnTriggerEnter(Collider other){
			// Keeps the first recorded event until a caller clears HitEvent; later triggers are
			// ignored until then.
			if(m_hitEvent != null)
				return;
			AdvHitEvent hit = other.gameObject.GetComponent<AdvHitEvent>();
			if(hit == null)
				return;
			AdvEventData data = hit.GetEventData(GameStateManager.Mission.GetMissionProgress(),false);
			if(data != null){
				m_hitEvent = hit;
			}
		}
	}
}
