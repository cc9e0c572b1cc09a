/*
 * Shows a player or enemy background during a charge attack. InitBG spawns the matching prefab
 * under this object, starts its particles, sets the majin camera to clear depth only so it draws
 * over the background, and enables one of two cameras. Finish undoes the clear setting and
 * destroys the background.
 */
using UnityEngine;

public class BattleChargeAttackBg : MonoBehaviour
{
	public static BattleChargeAttackBg SharedInstance;

	public GameObject[] m_prfBgList;
	public Camera[] m_cameraList;

	GameObject m_bg;
	Camera m_camera;

	enum EBgType
	{
		ePlayer,
		eEnemy,
	}

	void Awake()
	{
		// The last instance to wake replaces SharedInstance.
		SharedInstance = this;
	}

	public void InitBG(bool isEnemy, Camera majinCamera, bool isRenderTexture)
	{
		InitBG((isEnemy) ? EBgType.eEnemy : EBgType.ePlayer, majinCamera, isRenderTexture);
	}


	void InitBG(EBgType type, Camera majinCamera, bool isRenderTexture)
	{
		m_bg = (GameObject)Instantiate(m_prfBgList[(int)type]);
		m_bg.transform.parent = this.gameObject.transform;
		m_bg.transform.localPosition = Vector3.zero;

		ParticleSystem[] allParticles = m_bg.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem particles in allParticles)
		{
			particles.Play();
		}

		m_camera = majinCamera;
		m_camera.clearFlags = CameraClearFlags.Depth;

		// Index 0 is used without a render texture and index 1 with one.
		m_cameraList[0].gameObject.SetActive(!isRenderTexture);
		m_cameraList[1].gameObject.SetActive(isRenderTexture);
	}

	public void Finish()
	{

		if(m_camera != null)
		{
			m_camera.clearFlags = CameraClearFlags.SolidColor;

		}
		//カメラクリア設定を標準に戻したらオブジェクトは削除する
		if(m_bg != null)
		{
			Destroy(m_bg);
			m_bg = null;
		}
	}
}
