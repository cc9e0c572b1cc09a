/*
 * Forces the sibling UICamera's useMouse off every frame, undoing any re-enabling.
 */
using UnityEngine;

public class UICameraMouseDisabled : MonoBehaviour {
	UICamera m_camera;

	void Start()
	{
		m_camera = this.gameObject.GetComponent<UICamera>();
	}

	void Update () 
	{
		if( m_camera != null )
		{
			m_camera.useMouse = false;
		}
	}
}
