/*
 * A MonoBehaviour singleton that serves attack text assets from a TextAssets component on its own
 * GameObject. Awake makes the newest instance the shared one and destroys the GameObject of any
 * earlier instance.
 */
using UnityEngine;
using BRARIVEL;
#pragma warning disable
using BRARIVEL;
#pragma warning restore

public class AttackManager : MonoBehaviour
{
	public static AttackManager SharedInstance;
	TextAssets m_assets;
	
	void Awake()
	{
		if (SharedInstance != null)
		{
			Destroy(SharedInstance.gameObject);
		}
		
		SharedInstance = this;
		m_assets = gameObject.GetComponent<TextAssets>();
	}

	public static AttackData GetAttackDataFromName(string name)
	{
		if(SharedInstance == null)
		{
			return null;
		}
		
		if(SharedInstance.m_assets == null)
		{
			return null;
		}
		
		return new AttackData(SharedInstance.m_assets.GetAsset(name).text);
	}
	/// <summary>
	/// Unlike GetAttackDataFromName, this checks nothing, so an instance must have run Awake before
	/// it is called.
	/// </summary>
	public static TextAsset  GetData(string path)
	{
		return SharedInstance.m_assets.GetAsset(path);
	}
}
