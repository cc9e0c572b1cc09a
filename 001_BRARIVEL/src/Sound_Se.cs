/*
 * Plays sound effects on throwaway objects. Each play creates a "OneShot SE" object with its own
 * AudioSource at the current volume and mute, keeps it across scene loads and tracks it in a list.
 * Update destroys tracked objects that have finished, and volume, mute, pause and stop act on
 * every object still listed. Clips are matched by name in AppInList first, otherwise loaded from
 * "Sound/SE/".
 */
using UnityEngine;
using System.Collections.Generic;

public class Sound_Se : Sound_Base {
	//----------------------------------------------------------------
	
	public	AudioClip[]	AppInList;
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
			
			// Also sets NGUI's global sound volume, so UI sounds follow the effect volume.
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

	public GameObject	PlaySE( ESEKind kind, bool bLoop = false, float fDelay = 0.0f ){
		// The enum value plus one is the key into the SeDefineManager table, so value 0 reads key
		// 1.
		int idx = ((int)kind+1);
		return PlaySEIdx( idx, bLoop, fDelay );
	}

	public GameObject PlaySEIdx( int kind, bool bLoop = false, float fDelay = 0.0f ){
		string path = string.Empty;
			path += SeDefineManager.GetSeName(kind);
		
		return PlaySE( path, bLoop, fDelay );
	}
	
	public GameObject	PlaySE( string path, bool bLoop = false, float fDelay = 0.0f ){
		// 一時的な再生オブジェクトを作成
		return Play( path, bLoop, fDelay );
	}

	/// <summary>
	/// Plays the sound effect and runs, one frame per step, until it has stopped.
	/// </summary>
	public System.Collections.IEnumerator PlaySESequenceWithWaiting( string path ){
		GameObject go = PlaySE( path );
		// A destroyed object compares equal to null, which ends the wait if Stop removed it.
		while( null != go && go.GetComponent<AudioSource>().isPlaying ){
			yield return null;
		}
	}

	public GameObject	PlayJingle( string path, bool bLoop = false, float fDelay = 0.0f ){

		// 一時的な再生オブジェクトを作成
		GameObject go = Play( path, bLoop, fDelay );

		// Background music stays paused while this object lives and resumes when Update or Stop
		// destroys it.
		go.AddComponent<Sound_Jingle>();

		return go;
	}

	public GameObject Play( AudioClip acClip, bool bLoop = false, float fDelay = 0.0f ){
		GameObject go = new GameObject("OneShot SE");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = acClip;
		source.volume	= Volume;
		source.mute		= Mute;
		source.loop		= bLoop;
		if( 0.0f < fDelay ){
			// The ulong overload takes a delay in samples at 44.1 kHz, so 0.5 s becomes 22050
			// samples.
			source.Play((ulong)(44100.0f*fDelay) );	// 44.1kHzで再生
		}else{
			source.Play();
		}
		GameObject.DontDestroyOnLoad( go );

		m_vgoList.Add( go );

		return go;
	}
	private GameObject	Play( string sFilePath, bool bLoop, float fDelay ){
		GameObject go = new GameObject("OneShot SE");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = GetClip( sFilePath );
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

	private AudioClip GetClip( string path ){
		foreach( AudioClip clip in AppInList ){
			if( clip.name.Equals( path ) ){
				return clip;
			}
		}
		
		// Stays null unless the load callback sets it before this return; a null clip yields a
		// silent object that Update removes.
		AudioClip ret = null;
		AssetBundleManager.GetAssetSync ("Sound/SE/" + path, delegate(UnityEngine.Object asset, bool isError) {
			if(isError){
				return;
			}
			
			AudioSource audioSE = (asset as GameObject).GetComponent<AudioSource>();
			ret = audioSE.clip;

		}, true);

		return ret;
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
			// Destroying a jingle object runs its Sound_Jingle, which resumes the music.
			GameObject.Destroy( go );
		}
		m_vgoList.Clear();
	}

	void Update(){
		// Paused sources report isPlaying as false, so cleanup is skipped while paused to keep
		// them for Resume.
		if( m_bPause ){
			return;
		}
		if( 0 >= m_vgoList.Count ){
			return;
		}
		// Removals are collected first because the list can't change while it is enumerated.
		// Looping effects never finish, so only Stop removes them.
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
