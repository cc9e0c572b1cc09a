/*
 * Disp activates and plays an animation, and Update deactivates its object once playback has
 * finished.
 */
using UnityEngine;

public class BattleUIDirAnim : MonoBehaviour {
	
	public Animation		m_anim = null;
	private bool			m_played = false;

	void Update()
	{
		if( m_played ){
			if( !IsPlaying() ){
				m_anim.gameObject.SetActive(false);
				m_played = false;
			}
		}
	}
	
	public void Disp()
	{
		m_anim.gameObject.SetActive(true);
		m_anim.Play();
		m_played = true;
	}
	
	public bool IsPlaying()
	{
		return m_anim.isPlaying;
	}
	
}
