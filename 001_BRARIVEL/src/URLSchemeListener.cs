/*
 * Handles a launch link stored in PlayerPrefs under URLScheme, checked from Awake and on every
 * resume. Check reads it as a co-op room invitation, honoured only once the co-op creation
 * tutorial is cleared, or as a serial campaign code sent by ReqCampaign. GameStateManager records
 * room ids and campaign pairs so each is acted on once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

public class URLSchemeListener : MonoBehaviour
{
	private bool bChecking = false;
	private bool bAwake = false;
	
	static URLSchemeListener instance = null;

	void Awake()
	{
		// Only the first instance survives and persists across scenes; later copies destroy
		// themselves.
		if(instance != null)
		{
            Destroy(gameObject);
			return;
		}
        instance = this;
        DontDestroyOnLoad(gameObject);

		// During this startup check a room id is only stored, with no scene change.
		bAwake = true;
		Check();
		bAwake = false;
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	void OnApplicationPause(bool pause)
	{
		if(pause == false)
		{
			Check();
		}
	}

	void Check()
	{
		if(bChecking == true)
		{
			return;
		}
		if(PlayerPrefs.HasKey("URLScheme") == false)
		{
			return;
		}
		bChecking = true;
		
		if(EnableCoop())
		{
			string coop_scheme = PlayerPrefs.GetString("URLScheme");
			int room_id;
			if(CheckCoop(coop_scheme, out room_id))
			{
				if(GameStateManager.MadeCoopRoomId.Contains(room_id) == false)
				{
					GameStateManager.MadeCoopRoomId.Add(room_id);
	
					GameStateManager.CoopRoomIdFromURLScheme = room_id;
					// On resume outside co-op and PvP, the network is reset, popups cleared and
					// the home scene loaded.
					if(bAwake == false)
					{
						if(GameStateManager.IsCoopPlay == false && GameStateManager.IsPvP == false)
						{
							BRARIVEL.Net.NetworkManager.Reset();
							PopupManager.RemoveAllPopup();
							
							Scenes.Change( ESceneID.eHOME , null , false );
						}
					}
				}
			}
		}

		string campaign_id, serialcode;
		if(CheckPresent(PlayerPrefs.GetString("URLScheme"), out campaign_id, out serialcode))
		{
			StartCoroutine(ReqCampaign(campaign_id, serialcode));
		}

		// The key is deleted whatever the outcome, so a link is handled at most once even if it
		// matched neither form.
		PlayerPrefs.DeleteKey("URLScheme");
		PlayerPrefs.Save();
		bChecking = false;
		return;
	}

	bool EnableCoop()
	{
		if(!TutorialController.IsClear(BRARIVEL.TutorialDefine.CoopCreate))
		{
			return false;
		}

		return true;
	}
	
	public static bool CheckCoop(string scheme, out int roomId)
	{
		roomId = 0;
		if(string.IsNullOrEmpty(scheme))
		{
			return false;
		}
		
		// The pattern is unanchored, so a match anywhere counts: host coop with query room_id=42
		// yields 42, while an id beyond int range fails TryParse.
		Regex r = new Regex(@"demonsgate://(?<host>\w+)/\?(?<query_name>\w+)=(?<room_id>\d+)");
		Match m = r.Match(scheme);
		if(m.Groups["host"].Success == false || m.Groups["host"].Value != "coop")
		{
			return false;
		}
		if(m.Groups["query_name"].Success == false || m.Groups["query_name"].Value != "room_id")
		{
			return false;
		}
		if(m.Groups["room_id"].Success == false || int.TryParse(m.Groups["room_id"].Value, out roomId) == false)
		{
			return false;
		}
		return true;
	}
	
	public static bool CheckPresent(string scheme, out string cid, out string scd)
	{
		cid = string.Empty;
		scd = string.Empty;
		
		if(string.IsNullOrEmpty(scheme))
		{
			return false;
		}

		if(scheme.StartsWith("demonsgate://serialcampaign/?") == false)
		{
			return false;
		}

		// Replace strips every copy of the prefix, and pairs without exactly one = are skipped; a
		// repeated key keeps its last value, so cid=7&scd=AB gives 7 and AB.
		scheme = scheme.Replace("demonsgate://serialcampaign/?", string.Empty);
		string[] splits = scheme.Split('&');
		
		foreach(var str in splits)
		{
			string[] split = str.Split('=');
			if(split.Length == 2)
			{
				if(split[0] == "cid")
				{
					cid = split[1];
				}
				else if(split[0] == "scd")
				{
					scd = split[1];
				}
			}
		}

		if(string.IsNullOrEmpty(cid) && string.IsNullOrEmpty(scd))
		{
			return false;
		}
		
		return true;
	}
	
	IEnumerator ReqCampaign(string cid, string scd)
	{
		// The pair is recorded before the request, so the same link never sends it twice.
		if(GameStateManager.ReceivedCampaignIds.Any(p => ((p.Key == cid)&&(p.Value == scd))) == true)
		{
			yield break;
		}
		GameStateManager.ReceivedCampaignIds.Add(new KeyValuePair<string, string>(cid, scd));

		BRARIVEL.Net.NetworkManager.ConnectBy( new BRARIVEL.Net.ReqCampaignSerialcodeInput{CID=cid, SERIAL=scd} );
		while(BRARIVEL.Net.NetworkManager.IsExec == true)
		{
			yield return null;
		}
		yield break;
	}
}
