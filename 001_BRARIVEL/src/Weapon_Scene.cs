/*
 * Enters the weapon scene and sets up its screen in list or catalogue mode. GoList and
 * GoDictionary change scene with one flag set, and Init reads the flags back, creates the screen,
 * starts the weapon music and fades in.
 */
using BRARIVEL.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon_Scene : SceneBase
{
	private GameObject screen;

	public static List<IEnumerator> GetRequestList()
	{
		var list = new List<IEnumerator>();
		list.Add( APIHelper.ReqCommon<ReqLibraryList>() );
		
		return list;
	}

	public static void GoList()
	{
		Hashtable param = new Hashtable();
		param["WeaponList"] = true;
		
		Scenes.Change(ESceneID.eWEAPON, param);
	}

	public static void GoDictionary()
	{
		Hashtable param = new Hashtable();
		param["WeaponDictionary"] = true;
		
		Scenes.Change(ESceneID.eWEAPON, param);
	}

	public override void Init(Hashtable option = null)
	{
		bool isList = false;
		// A null option or missing key leaves the flag false; a value that is present must be a
		// bool, or the cast throws.
		if ( option != null && option.ContainsKey("WeaponList") ) {
			isList = (bool)option["WeaponList"];
		}
				
		bool isDictionary = false;
		if ( option != null && option.ContainsKey("WeaponDictionary") ) {
			isDictionary = (bool)option["WeaponDictionary"];
		}

		UpdateScreenTop();
		Sound_Manager.BGM.Play(EBGMKind.eWEAPON, 0.5f, true);
        // screen is only assigned in UpdateScreenTop, so that call has to come first.
        screen.GetComponent<Weapon_Screen>().Init(isDictionary,isList);
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}
	
	public void UpdateScreenTop()
	{
		screen = UpdateScreen("Weapon_Screen");
	}
}
