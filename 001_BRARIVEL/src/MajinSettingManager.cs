/*
 * Holds per-family capture settings in a scene object and serves lookups by family number through
 * a static instance. When a second instance wakes, it destroys the earlier instance's GameObject
 * and takes its place.
 */
using UnityEngine;
using System;


[Serializable]
public class MajinSettingData
{
	/// <summary>
	/// The family ID.
	/// </summary>
	[SerializeField] public int FamilyCN;
	
	/// <summary>
	/// The name.
	/// </summary>
	[SerializeField] public string Name;

	// 位置情報
	[SerializeField] public Vector3 CapturePosition = Vector3.zero;
	/// <summary>
	/// The scale.
	/// </summary>
	[SerializeField] public Vector3 CaptureScale = Vector3.one;
}


public class MajinSettingManager : MonoBehaviour
{
	public static MajinSettingManager SharedInstance;
	
	[SerializeField] public MajinSettingData[] MajinSettings;
	
	private void Awake()
	{
		if (SharedInstance != null) {
			Destroy(SharedInstance.gameObject);
		}
		SharedInstance = this;
	}
	
	public static MajinSettingData GetSettingDataFromFamilyCN(int familyCN)
	{
		if (SharedInstance == null) {
			return null;
		}
		
		// Returns the first entry whose FamilyCN matches, or null when none does or no instance
		// exists.
		return System.Array.Find(SharedInstance.MajinSettings, (MajinSettingData a) => { return a.FamilyCN == familyCN; }); 
	}
}
