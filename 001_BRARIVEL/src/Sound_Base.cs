/*
 * Base for the sound players. It holds one volume and mute pair, saves each change to PlayerPrefs
 * under keys built from the object's name, and calls the virtual UpdateVolume and UpdateMute so
 * subclasses apply the values.
 */
using UnityEngine;

[System.Serializable]
public class stVolumeInfo {
	public float	fValue;
	public	bool	bMute;

	public stVolumeInfo(){
		fValue = 1.0f;
		bMute = false;
	}
}

public class Sound_Base : MonoBehaviour {
	private	const string	c_sKEY_VOLUME		= "VOLUME";
	private	const string	c_sKEY_MUTE			= "MUTE";
	
	protected	stVolumeInfo	m_sVolume			= new stVolumeInfo();

	protected	string	VolumeKey{
		get{
			// An object named "SE" stores its volume under "VOLUMESE", so a renamed object starts
			// from defaults.
			return c_sKEY_VOLUME + gameObject.name;
		}
	}
	protected	string	MuteKey{
		get{
			return c_sKEY_MUTE + gameObject.name;
		}
	}

	public	virtual	float	Volume{
		get{
			return m_sVolume.fValue;
		}
		set{
			m_sVolume.fValue = Mathf.Clamp01( value );
			PlayerPrefs.SetFloat( VolumeKey, m_sVolume.fValue );

			UpdateVolume();
		}
	}

	public	virtual	bool	Mute{
		get{
			return m_sVolume.bMute;
		}
		set{
			m_sVolume.bMute = value;
			PlayerPrefs.SetInt( MuteKey, m_sVolume.bMute ? 1 : 0 );
			
			UpdateMute();
		}
	}

	protected virtual void	Awake(){
		// Sets the fields directly rather than through the properties, so loading writes nothing
		// back. Missing keys give volume 1, unmuted.
		m_sVolume.fValue = PlayerPrefs.GetFloat( VolumeKey, 1.0f );
		m_sVolume.bMute = 0 < PlayerPrefs.GetInt( MuteKey, 0 ) ? true : false ;

		UpdateVolume();
		UpdateMute();
	}

	protected virtual void	UpdateVolume(){

	}

	protected virtual void	UpdateMute(){

	}
}
