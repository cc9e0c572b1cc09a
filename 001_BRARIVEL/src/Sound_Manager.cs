/*
 * Exposes the music, effect and voice players through static properties backed by whichever
 * instance ran Awake last. BGM, SE and VO use that instance unchecked, so IsInstance guards calls
 * where it may be gone.
 */
using UnityEngine;

public class Sound_Manager : MonoBehaviour {
	//----------------------------------------------------------------
	public	Sound_Music_Manager	m_sMusic;
	public	Sound_Se			m_sSe;
	public	Sound_Vo			m_sVo;
	
	private	static	Sound_Manager		g_srcInst;
	public	static	bool				IsInstance{ get{ return null != g_srcInst; }}
	public	static	Sound_Music_Manager	BGM	{ get{ return g_srcInst.m_sMusic; } }
	public	static	Sound_Se			SE	{ get{ return g_srcInst.m_sSe; } }
	public	static	Sound_Vo			VO	{ get{ return g_srcInst.m_sVo; } }

	public void Awake(){
		g_srcInst = this;
	}
}
