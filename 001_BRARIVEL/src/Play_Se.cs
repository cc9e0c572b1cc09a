/*
 * On an NGUI click, plays the assigned clip through the shared SE player.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Play_Se : MonoBehaviour {

	public AudioClip m_sAudioClip;

	void OnClick(){
		if( null != m_sAudioClip ){
			Sound_Manager.SE.Play (m_sAudioClip);
		}
	}
}
