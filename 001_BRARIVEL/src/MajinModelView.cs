/*
 * Holds two majin model controllers and can show, hide, load or clear each one. It spins the base
 * majin around y from drag input, with momentum that decays over time.
 */
using UnityEngine;

public class MajinModelView : MonoBehaviour
{
	public MajinModelCtrl m_baseMajin;
	public MajinModelCtrl m_buiMajin;
	
	private Vector3 m_delta;
	private Vector3 m_rotation = MajinModelView.DefaultRotation;

	public static Vector3 DefaultRotation {
		get {
			return new Vector3(0, -160, 0);
		}
	}

	public Vector3 Rotation {
		set{
			m_rotation = value;
		}
	}

	public bool IsDispBaseMajin {
		get {
			return m_baseMajin.gameObject.activeSelf;
		}
		set {
			m_baseMajin.gameObject.SetActive(value);
		}
	}

	public bool IsDispBuiMajin {
		get {
			return m_buiMajin.gameObject.activeSelf;
		}
		set {
			m_buiMajin.gameObject.SetActive(value);
		}
	}

	// 指定の魔神を設定
	public void PlayBaseMajin(Majin majin, string layerName = "2DUI")
	{
		m_baseMajin.PlayMajinParts(majin, layerName);
	}
	
	// 魔神を解除
	public void ReleaseBaseMajin()
	{
		m_baseMajin.InitParts();
	}
	
	// 指定の魔神を設定
	public void PlayBuiMajin(Majin majin, string layerName = "2DUI")
	{
		m_buiMajin.PlayMajinParts(majin, layerName);
	}
	
	// 魔神を解除
	public void ReleaseBuiMajin()
	{
		m_buiMajin.InitParts();
	}

	void Update()
	{
		// Momentum decays by 10% each frame before it is applied. A drag of 10 sets -10, which
		// then applies -9, -8.1 and so on, about -90 degrees in all.
		m_delta *= 0.9f;
		m_rotation = m_rotation + m_delta;
		m_baseMajin.transform.localRotation = Quaternion.Euler(m_rotation);
	}
	
	private void OnDrag(Vector2 delta)
	{
		// Each drag event replaces the momentum; dragging horizontally turns the model the
		// opposite way around y.
		m_delta = new Vector3(0,-delta.x,0);
	}
}
