/*
 * Moves its GameObject in a straight line from one point to another. SetData stores both points
 * and starts a one-second wait. After the wait, Update interpolates over m_moveTime seconds and
 * destroys the object 0.1 s after it arrives.
 */
using UnityEngine;
using System.Collections;

public class BattleDropItemEff : MonoBehaviour {

	private Vector3	m_basePos;
	private Vector3 m_destPos;
	private bool	m_check;

	private float	m_moveTime = 0.2f;
	private float	m_time;
	

	void Update () {
		if ( m_check ) {
			m_time += Time.deltaTime / m_moveTime;
			m_time = Mathf.Min (1f, m_time);
			
			Vector3 tempPos = m_time * m_destPos + (1f - m_time) * m_basePos;
			transform.position = tempPos;
			
			if (m_time >= 1f) {
				Destroy (gameObject,0.1f);
			}
		}
	}

	public void SetData( Vector3 basePos, Vector3 dstPos ) {
		m_basePos = basePos;
		m_destPos = dstPos;

		StartCoroutine (EffectStart ());
	}

	IEnumerator EffectStart () {
		yield return new WaitForSeconds (1f);
		m_check = true;
	}

}
