/*
 * Loads and plays Moani clips for a majin summon or attack through the Moani component on the same
 * object, and picks which of two cameras renders them. Start must run first: it finds the Moani,
 * gives it the base target and selects the normal camera. LoadMoaniFile builds a clip name from
 * body type and motion and skips reloading a clip that is already loaded. The play, stop and query
 * calls then act on that clip.
 */
using UnityEngine;

public class BattleCameraController : MonoBehaviour
{
	public Camera m_camera;
	public Camera m_RenderCamera;
	public GameObject m_BaseTargetObject;

	readonly bool[] cIsMoaniMotion = new bool[]{
		true,		//eSummon,
		true,		//eAttack,
		false,		//eOnWait,
		false,		//eOnDamage,
	};
	readonly string[] cMoaniTypeName = new string[]{
		"_hum",		//eBiped = 0,
		"_dog",		//e4Legged,
		"_flight",	//eWinged,
	};
	readonly string[] cDefaultMoaniName = new string[]{
		"majin_001_hum"  ,	//eBiped = 0,
		"majin_002_dog"  ,	//e4Legged,
		"majin_004_flight"   ,	//eWinged,
	};
	readonly string[] cMoaniMotionName = new string[]{
		"summon",	//eSummon,
		"attack",	//eAttack,
		string.Empty,//eOnWait,
		string.Empty,//eOnDamage,
	};
	
	Moani m_moani;

	int m_type;
	int m_majinID;
	int m_motion;
	bool m_isEnemy = false;

	Camera m_mainCamera;

	public Camera MainCamera{
		get{return m_mainCamera;}
	}
	void Start () {
		// -1 never matches a valid type, so the first load always goes through.
		m_type = -1;
		m_motion = -1;
		m_isEnemy = false;

		m_moani = this.gameObject.GetComponent<Moani>();
		m_moani.SetBasePostionTarget(m_BaseTargetObject);
		SetMainCamera(false);
	}

	public void Reset()
	{
		m_moani.Reset();
	}
	public bool LoadMoaniFile(BRARIVEL.DemonData demon, EMajinMotionType motion, bool isEnemy)
	{
		// FORM counts from one, so FORM 2 gives index 1, the four-legged entry in the name tables.
		// The majin id passed on is always 0.
		GameDefine.EMajinType type = (GameDefine.EMajinType)(demon.MstData.FORM - 1);
		return LoadMoaniFile(0, type, motion, isEnemy);
	}
	public bool LoadMoaniFile(int majinID, GameDefine.EMajinType majinType, EMajinMotionType motion, bool isEnemy)
	{
		if((int)majinType >= (int)GameDefine.EMajinType.cNum || (int)motion >= (int)EMajinMotionType.cNum){
			return false;
		}

		// An attack must also match the enemy flag, because enemy attacks load a separate file.
		// Other motions ignore the flag.
		if(m_type == (int)majinType && m_motion == (int)motion && m_majinID == majinID){
			if(motion == EMajinMotionType.eAttack){
				if(m_isEnemy == isEnemy){
					return true;
				}
			}else{
				return true;
			}
		}
		// Stored after the clip check, so the flag always matches the loaded clip.
		if(cIsMoaniMotion[(int)motion] == false){
			return false;
		}
		m_isEnemy = isEnemy;
		
		m_moani.Reset();
		m_type = (int)majinType;
		m_majinID = majinID;
		m_motion = (int)motion;
		// For type 1 and an enemy attack, this yields majin_002_dog_attack_enemy.
		string path = cDefaultMoaniName[m_type] + "_" + cMoaniMotionName[m_motion];

		if(motion == EMajinMotionType.eAttack && isEnemy){
			path += "_enemy";
		}
		if(m_moani.Load(path) == true){
			return true;
		}
		// Clearing the type makes the next call try again instead of treating the failed clip as
		// loaded.
		m_type = -1;
		return false;
	}


	public void PlayMoani()
	{
		m_moani.Play();
	}
	public void StopMoani()
	{
		m_moani.Stop();
	}
	public bool IsPlayMoani()
	{
		return m_moani.IsPlay();
	}
	public void SetMainCamera(bool isRenderCam)
	{
		m_camera.gameObject.SetActive(false);
		m_RenderCamera.gameObject.SetActive(false);
		
		m_mainCamera = (isRenderCam == false) ? m_camera : m_RenderCamera;
		m_mainCamera.gameObject.SetActive(true);
		m_moani.SetCamera(m_mainCamera);
	}

}
