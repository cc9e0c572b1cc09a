/*
 * Stores an event icon object and shows or hides it on request.
 */
using UnityEngine;

public class AreaMapEvnetIcon : MonoBehaviour {
	public GameObject m_evnetIcon;

	public void AreaMapEvnetIcon_Init( GameObject obj ){
		m_evnetIcon = obj;
	}

	public void SetActive(bool flg){
		m_evnetIcon.SetActive(flg);
	}
}
