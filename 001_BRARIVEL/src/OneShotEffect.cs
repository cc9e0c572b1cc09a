/*
 * Plays a particle effect, with an optional sound, when created. It destroys its object once
 * m_LifeTime seconds pass or the particles stop, whichever comes first.
 */
using UnityEngine;

public class OneShotEffect : MonoBehaviour {

	public ParticleSystem	m_ParticleEffect;
	public float			m_LifeTime = 1.0f;
	public ESEKind			m_SEKind;
	public bool				m_isPlaySE = false;

	/// <summary>
	/// Counts seconds since start by summing frame deltas.
	/// </summary>
	float m_time;

	public virtual void Start() 
	{
		m_ParticleEffect.Play();
		if (m_isPlaySE)
		{
			Sound_Manager.SE.PlaySE(m_SEKind);
		}
	}

	public virtual void Update() 
	{
		m_time += Time.deltaTime;

		if (m_time > m_LifeTime || m_ParticleEffect.isStopped)
		{
			Destroy(this.gameObject);
		}
	}
}
