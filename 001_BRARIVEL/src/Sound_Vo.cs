/*
 * Plays character voice lines the way Sound_Se plays effects. Each line gets one tracked "OneShot
 * SE" object that is kept across scene loads, volume, mute, pause and stop act on the list, and
 * Update destroys finished objects. Clips are loaded from "Sound/VO/" by a formatted name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sound_Vo : Sound_Base {
	
	const string cCharaVoFormat = "vo_{0}_{1}";
	List<GameObject>	m_vgoList	= new List<GameObject>();
	private	bool		m_bPause;
	//----------------------------------------------------------------
	//----------------------------------------------------------------
	/// <summary>
	/// 再生中の効果音の音量を更新する.
	/// </summary>
	protected override void	UpdateVolume(){
		base.UpdateVolume();
		foreach( GameObject go in m_vgoList ){
			if( null != go ){
				go.GetComponent<AudioSource>().volume = Volume;
			}
		}
	}
	
	/// <summary>
	/// 再生中の効果音のミュートを更新する.
	/// </summary>
	protected override void	UpdateMute(){
		base.UpdateMute();
		foreach( GameObject go in m_vgoList ){
			if( null != go ){
				go.GetComponent<AudioSource>().mute = Mute;
			}
		}
	}
	public override float Volume{
		get{
			return m_sVolume.fValue;
		}
		set{
			m_sVolume.fValue = Mathf.Clamp01( value );
			PlayerPrefs.SetFloat( VolumeKey, m_sVolume.fValue );
			
			// Also drives NGUI's global sound volume, like the effect player.
			NGUITools.soundVolume = m_sVolume.fValue;
			
			UpdateVolume();
		}
	}
	
	public override bool Mute{
		get{
			return m_sVolume.bMute;
		}
		set{
			m_sVolume.bMute = value;
			PlayerPrefs.SetInt( MuteKey, m_sVolume.bMute ? 1 : 0 );
			
			NGUITools.soundVolume = m_sVolume.fValue;
			
			UpdateMute();
		}
	}
	//----------------------------------------------------------------
	//----------------------------------------------------------------
	public GameObject	PlayCharaVO( int charaID, int voID, bool bLoop = false, float fDelay = 0.0f ){
		// IDs are zero-padded to four and three digits, so chara 12 and voice 5 give
		// "vo_0012_005".
		string sPath = string.Format( cCharaVoFormat, charaID.ToString("D4"), voID.ToString("D3") );
		return Play( sPath, bLoop, fDelay );
	}
	/// <summary>
	/// Same setup as the path overload, but plays the given clip with no null check.
	/// </summary>
	public GameObject Play( AudioClip acClip, bool bLoop = false, float fDelay = 0.0f ){
		GameObject go = new GameObject("OneShot SE");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = acClip;
		source.volume	= Volume;
		source.mute		= Mute;
		source.loop		= bLoop;
		if( 0.0f < fDelay ){
			source.Play((ulong)(44100.0f*fDelay) );	// 44.1kHzで再生
		}else{
			source.Play();
		}
		GameObject.DontDestroyOnLoad( go );
		
		m_vgoList.Add( go );
		
		return go;
	}
	public GameObject	Play( string sFilePath, bool bLoop = false, float fDelay = 0.0f ){
		GameObject go = new GameObject("OneShot SE");
		AudioSource source = go.AddComponent<AudioSource>();

		// The clip is set inside the load callback, and the null check below decides whether
		// anything plays.
		AssetBundleManager.GetAssetSync ("Sound/VO/" + sFilePath, delegate(UnityEngine.Object asset, bool isError) {
			if(isError){
				return;
			}

			AudioSource audio = (asset as GameObject).GetComponent<AudioSource>();
			source.clip = audio.clip;

		}, true);

		source.volume	= Volume;
		source.mute		= Mute;
		source.loop		= bLoop;
		// With no clip, the object is destroyed before it is tracked and null is returned, so
		// callers must handle null.
		if( null == source.clip ){
			Destroy( go );
			return null;
		}
		if( 0.0f < fDelay ){
			// The delay here is in seconds, while the AudioClip overload passes it as samples at
			// 44.1 kHz.
			source.PlayDelayed( fDelay );
		}else{
			source.Play();
		}
		GameObject.DontDestroyOnLoad( go );
		
		m_vgoList.Add( go );
		
		return go;
	}
	//----------------------------------------------------------------
	
	public void	Resume(){
		foreach( GameObject go in m_vgoList ){
			go.GetComponent<AudioSource>().UnPause();
		}
		m_bPause = false;
	}
	public void	Suspend(){
		foreach( GameObject go in m_vgoList ){
			go.GetComponent<AudioSource>().Pause();
		}
		m_bPause = true;
	}
	
	public void	Stop(){
		// SE専用ソース群をすべて削除
		foreach( GameObject go in m_vgoList ){
			GameObject.Destroy( go );
		}
		m_vgoList.Clear();
	}
	
	void Update(){
		// Paused voices report isPlaying as false, so cleanup waits until Resume.
		if( m_bPause ){
			return;
		}
		if( 0 >= m_vgoList.Count ){
			return;
		}
		// Finished or destroyed objects are gathered first, then removed, since the list can't
		// change mid-enumeration.
		List<GameObject>	rem = new List<GameObject>();
		foreach( GameObject go in m_vgoList ){
			if( null == go || !go.GetComponent<AudioSource>().isPlaying ){
				rem.Add(go);
			}
		}
		foreach( GameObject go in rem ){
			m_vgoList.Remove( go );
			GameObject.Destroy( go );
		}
	}
}
