/*
 * Cross-fades music across a ring of Sound_Music players. Each Play fades out the current player,
 * moves the index to the next player and fades the new track in there. Stop, Resume, Suspend and
 * SetVolume apply to every player, while IsSuspended reads only the current one.
 */
using UnityEngine;

public class Sound_Music_Manager : MonoBehaviour {
	public	Sound_Music[] m_asPlayer;
	public	int	m_iCurrentPlayer;

	public Sound_Music	CurrentPlayer{
		get{ return m_asPlayer[m_iCurrentPlayer];}
	}

	void Awake(){
		// Players set in the inspector take precedence, and only an empty array is filled from
		// children. At least one player is needed, since the index is taken modulo the count.
		if( 0 == m_asPlayer.Length ){
			m_asPlayer = gameObject.GetComponentsInChildren<Sound_Music>();
		}
	}

	public bool	IsSuspended{
		get{
			return CurrentPlayer.IsSuspended;
		}
	}

	public void	Play( EBGMKind kind, float fFade = 0.5f, bool bLoop = true ){
		string str = kind.ToString();
		str = str.Substring(1);		// 先頭の M/C を省く
		str = str.ToLower();
		string path = "Sound/BGM/";
		path += ((int)kind+1).ToString("D2") + "_" + str;

		if( CurrentPlayer.IsPlayingSameAudio( path ) ){
			return;
		}

		CurrentPlayer.Stop( fFade );
		// With two players, index 1 becomes 0; with one player, the same source is stopped and
		// restarted.
		m_iCurrentPlayer = (m_iCurrentPlayer+1) % m_asPlayer.Length;
		CurrentPlayer.Play( path,fFade,bLoop );
	}

	public void	Play( string path, float fFade = 0.5f, bool bLoop = true ){
		CurrentPlayer.Stop( fFade );
		m_iCurrentPlayer = (m_iCurrentPlayer+1) % m_asPlayer.Length;
		CurrentPlayer.Play( path,fFade,bLoop );
	}

	public void	Play( AudioClip acClip, float fFade = 0.0f, bool bLoop = true ){
		CurrentPlayer.Stop( fFade );
		m_iCurrentPlayer = (m_iCurrentPlayer+1) % m_asPlayer.Length;
		CurrentPlayer.Play( acClip,fFade,bLoop );
	}
	
	public void	Stop( float fSec = 0.5f ){
		foreach( Sound_Music player in m_asPlayer ){
			player.Stop( fSec );
		}
	}

	public void	Resume(){
		foreach( Sound_Music player in m_asPlayer ){
			player.Resume();
		}
	}
	
	public void	Suspend(){
		foreach( Sound_Music player in m_asPlayer ){
			player.Suspend();
		}
	}

	public void	SetVolume(float vol){
		foreach( Sound_Music player in m_asPlayer ){
			player.Volume = vol;
		}
	}
}
