/*
 * Shakes the object sideways. After Play, Update moves it alternately 10 units right and left of
 * the position captured in Start, once per interval, and Stop returns it to that position.
 */
using UnityEngine;

public class BattleSwingObj : MonoBehaviour
{

	Vector3 m_basePos;

	bool m_isSwing = false;
	int m_count = 0;
	float m_time = 0f;
	float m_interval = 0.1f;

	void Start()
	{
		m_basePos = gameObject.transform.localPosition;
	}

	void Update()
	{
		if ( !m_isSwing ) return;
		m_time += Time.deltaTime;
		if ( m_time > m_interval ) {
			m_time = 0f;
			Vector3 pos = m_basePos;
			pos.x += ( ( m_count % 2 != 0 ) ? -10 : 10 );
			gameObject.transform.localPosition = pos;
			m_count++;
		}
	}

	public void Play( float interval )
	{
		m_isSwing = true;
		m_interval = interval;
		m_time = 0f;
		m_count = 0;
    }

	public void Stop()
	{
		m_isSwing = false;
		gameObject.transform.localPosition = m_basePos;
	}
}
