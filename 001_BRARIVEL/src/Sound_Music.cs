/*
 * Plays one music track on the required AudioSource, with optional fades run as named coroutines.
 * The source volume is only ever set to a fade percentage times the saved master volume, clamped
 * to 0..1, so fades and volume changes don't overwrite each other. The last requested path is
 * remembered so that a repeat request is ignored while that track plays.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Sound_Music : Sound_Base {
	//----------------------------------------------------------------
	private	string		m_sPlayMusicPath	= string.Empty;
	public	bool	IsPlayingSameAudio(string path){
		if( IsPlay() && m_sPlayMusicPath.CompareTo( path ) == 0 ){
			Dbg.Log(EDbgTag.eSound, "Already play music -> " +path);
			return true;
		}
		return false;
	}
	//----------------------------------------------------------------
	public	bool	IsPlayingSameAudio(AudioClip aclip){
		if( IsPlay() && aclip.name.CompareTo( GetComponent<AudioSource>().name ) == 0 ){
			Dbg.Log(EDbgTag.eSound, "Already play music -> " +aclip.name);
			return true;
		}
		return false;
	}
	//----------------------------------------------------------------
	//////////////////////////////////////////////////////////////////
	
	//----------------------------------------------------------------
	public	bool						IsPlay(){ return GetComponent<AudioSource>().isPlaying && !m_bFadeout; }
	private	float						m_fFadeSec_Max		= 0.5f;
	private	float						m_fFadeSec_Now;

	private	float						m_fVolume_Master	= 1.0f;
	private	float						m_fVolume_Percent;

	private	bool						m_bSuspend;
	public	bool	IsSuspended{
		get{
			// True only while paused by Suspend. Play and Stop clear the flag, so a newly started
			// track is not treated as suspended.
			return m_bSuspend && !GetComponent<AudioSource>().isPlaying;
		}
	}

	private	bool	m_bFadeout;

	public void Play( EBGMKind kind ,float fFade = 0.0f, bool bLoop = true ){
		string str = kind.ToString();
		// The value plus one becomes a two-digit prefix: a member with value 2 named "MTitle"
		// gives "Sound/BGM/03_title".
		str = str.Substring(1);		// 先頭の M/C を省く
		str = str.ToLower();
		string path = "Sound/BGM/";
		path += ((int)kind+1).ToString("D2") + "_" + str;
		Play( path,fFade,bLoop );
	}

	public void Play( string path ,float fFade = 0.0f, bool bLoop = true ){
		if( IsPlayingSameAudio( path ) ){
			Dbg.Log(EDbgTag.eSound, "Already play music -> " +path);
			return;
		}

		// The clip is played from inside the load callback; a load error leaves playback
		// untouched.
		AssetBundleManager.GetAssetSync (path, delegate(UnityEngine.Object asset, bool isError) {
			if(isError){
				return;
			}

			AudioSource source_x = (asset as GameObject).GetComponent<AudioSource>();
			Play(source_x.clip,fFade,bLoop);

		}, false);
		m_sPlayMusicPath = path;
		Dbg.Log(EDbgTag.eSound, "Play music -> " +path +" " +fFade +" sec" );
	}

	public void Play( AudioClip acClip ,float fFade = 0.0f, bool bLoop = true ){
		if( IsPlayingSameAudio( acClip ) ){
			Dbg.Log(EDbgTag.eSound, "Already play music -> " +acClip.name);
			return;
		}

		if( GetComponent<AudioSource>().isPlaying ){
			Stop();
		}
		GetComponent<AudioSource>().loop = bLoop;
		
		GetComponent<AudioSource>().clip = null;
		GetComponent<AudioSource>().clip = acClip;
		
		Dbg.Log(EDbgTag.eSound, "Play music -> " +acClip.name +" " +fFade +" sec" );
		
		m_bSuspend = false;
		// Fadein reads m_fFadeSec_Max, so it must be set first. The percentage then rises from 0
		// to 1 over fFade seconds.
		if( 0.0f < fFade ){
			m_fFadeSec_Max = fFade;

			StartCoroutine("Fadein");
			GetComponent<AudioSource>().Play();
		}else{
			SetVolume_Percent(1.0f);
			GetComponent<AudioSource>().Play();
		}
	}

	public void Stop(float fSec = 0.0f){
		Dbg.Log(EDbgTag.eSound, "Stop music. " +fSec +" fadeout");
		// Fades are started by string name, so they are stopped by the same names. Cancelling both
		// lets a new fade-out start from the current percentage.
		StopCoroutine("Fadein");
		StopCoroutine("Fadeout");
		m_bFadeout = false;
		m_fFadeSec_Max = fSec;

		if( 0.0f < fSec ){
			StartCoroutine("Fadeout");
		}else{
			GetComponent<AudioSource>().Stop();
		}

		m_bSuspend	= false;
	}

	public void Resume(){
		Dbg.Log(EDbgTag.eSound, "Suspend music.");
		GetComponent<AudioSource>().Play();
		m_bSuspend = false;
	}

	public void Suspend(){
		Dbg.Log(EDbgTag.eSound, "Suspend music.");
		GetComponent<AudioSource>().Pause();
		m_bSuspend = true;
	}
	//----------------------------------------------------------------

	private	IEnumerator Fadeout(){
		m_bFadeout = true;
		float rate = m_fVolume_Percent;
		m_fFadeSec_Now = m_fFadeSec_Max;
		do{
			// If the source stopped elsewhere, the fade ends and the flag is cleared so IsPlay
			// works again.
			if( !GetComponent<AudioSource>().isPlaying ){
				m_bFadeout = false;
				yield break;
			}
			m_fFadeSec_Now -= Time.deltaTime;
			m_fFadeSec_Now = Mathf.Clamp( m_fFadeSec_Now,0,m_fFadeSec_Max );

			// Scales down from the percentage held when the fade began: with rate 0.8 over 0.5 s,
			// 0.25 s in gives 0.4.
			SetVolume_Percent( m_fFadeSec_Now/m_fFadeSec_Max*rate );

			yield return true;
		}while( 0 < m_fFadeSec_Now );

		GetComponent<AudioSource>().Stop();

		m_bFadeout = false;
	}

	private IEnumerator Fadein(){
		m_fFadeSec_Now = 0.0f;
		do{
			if( !GetComponent<AudioSource>().isPlaying ){
				yield return true;
			}
			m_fFadeSec_Now += Time.deltaTime;
			m_fFadeSec_Now = Mathf.Clamp( m_fFadeSec_Now,0,m_fFadeSec_Max );

			SetVolume_Percent( m_fFadeSec_Now/m_fFadeSec_Max );
			
			yield return true;
		}while( m_fFadeSec_Now < m_fFadeSec_Max );
	}

	private void	SetVolume_Master( float fVal ){
		m_fVolume_Master = fVal;
		// With master 0.8 and fade percentage 0.5, the source volume is 0.4.
		GetComponent<AudioSource>().volume = Mathf.Clamp01( m_fVolume_Percent * m_fVolume_Master );
	}

	private void	SetVolume_Percent( float fVal ){
		m_fVolume_Percent = fVal;
		GetComponent<AudioSource>().volume = Mathf.Clamp01( m_fVolume_Percent * m_fVolume_Master );
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 音量を更新する.
	/// </summary>
	protected override void	UpdateVolume(){
		base.UpdateVolume();
		SetVolume_Master( Volume );
	}

	protected override void	UpdateMute(){
		base.UpdateMute();
		// Mute goes straight to the source, independent of the volume product.
		GetComponent<AudioSource>().mute = Mute;
	}
}
