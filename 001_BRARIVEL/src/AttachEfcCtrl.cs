/*
 * Shows the attached effect object and starts every particle system under it, or stops them and
 * hides it; with no effect assigned, both calls do nothing.
 */
using UnityEngine;

public class AttachEfcCtrl : MonoBehaviour {

	public GameObject m_attachEffect;
	public void PlayEffect()
	{
		if(m_attachEffect == null){return;}
		
		m_attachEffect.SetActive(true);
		ParticleSystem[] ps = m_attachEffect.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in ps)
		{
			p.Play();
		}
	}
	
	public void StopEffect()
	{
		if(m_attachEffect == null){return;}
		
		ParticleSystem[] ps = m_attachEffect.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in ps)
		{
			p.Stop();
		}
		m_attachEffect.SetActive(false);
	}
}
