/*
 * Fills a co-op quest info panel from quest master data and opens a reward popup for that quest.
 * Start reads the quest number from the current Photon room's custom properties and hands it to
 * Init, unless Init has already been called directly. Init runs once: it looks up the quest,
 * writes its labels and sprites through the child paths in views, and wires the reward button. The
 * reward handler builds a popup under the panel's grandparent object, captured in Awake, and fills
 * it from the quest's reward lists.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using BRARIVEL;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;
using UnityEngine;

/// <summary>
/// Set up by calling Init once, either directly or through Start. Awake must run before the reward
/// button is tapped.
/// </summary>
public class CoopMissionInfo : UIBase
{
	protected enum ViewType
	{
		QuestName,
		Level,
		Majin0Name,
		Majin1Name,
		Majin2Name,
		Majin0Rarity,
		Majin1Rarity,
		Majin2Rarity,
		Rank,
		WinCondition,
		AP
	}

	/// <summary>
	/// Set at the start of Init, so repeat calls to Init and a later Start do nothing. It stays
	/// false if Start returns early.
	/// </summary>
	protected bool bInitialized;

	protected GameObject popupRootObj;

	/// <summary>
	/// Maps each view slot to a child path that GetScript resolves.
	/// </summary>
	protected Dictionary<ViewType, string> views = new Dictionary<ViewType, string>
	{
		{
			ViewType.QuestName,
			"Lab_title"
		},
		{
			ViewType.Level,
			"Lab_Rank/star"
		},
		{
			ViewType.Majin0Name,
			"Lab_jouhou/Lab_score_01"
		},
		{
			ViewType.Majin1Name,
			"Lab_jouhou/Lab_score_02"
		},
		{
			ViewType.Majin2Name,
			"Lab_jouhou/Lab_score_03"
		},
		{
			ViewType.Majin0Rarity,
			"Lab_score_01/rarity"
		},
		{
			ViewType.Majin1Rarity,
			"Lab_score_02/rarity"
		},
		{
			ViewType.Majin2Rarity,
			"Lab_score_03/rarity"
		},
		{
			ViewType.Rank,
			"Lab_play_Lv/Lab_score"
		},
		{
			ViewType.WinCondition,
			"Lab_jouken/Lab_score"
		},
		{
			ViewType.AP,
			"Label_set/Lab_AP"
		}
	};

	public int QuestCN
	{
		get;
		protected set;
	}

	public BRARIVEL.Net.Master.MstQuest.List Quest
	{
		get;
		protected set;
	}

	protected virtual void Awake()
	{
		popupRootObj = base.transform.parent.parent.gameObject;
	}

	private void Start()
	{
		if (bInitialized)
		{
			return;
		}
		// With no room joined, nothing is initialized here, so an external Init call can still set
		// up the panel.
		if (PhotonNetwork.room == null)
		{
			return;
		}
		Hashtable customProperties = PhotonNetwork.room.customProperties;
		// The property is parsed from its string form, so a value that is not an integer string
		// makes int.Parse throw.
		Init(int.Parse(customProperties[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString()));
	}

	public void Init(int questCN)
	{
		if (bInitialized)
		{
			return;
		}
		bInitialized = true;
		QuestCN = questCN;
		Quest = MasterDataManager.Master.QUEST.GetQuestDetailedInfo(QuestCN);
		if (Quest != null)
		{
			GetScript<UILabel>(views[ViewType.QuestName]).text = Quest.NAME;
			// Star fill is LEVEL out of 10, so LEVEL 7 gives 0.7.
			GetScript<UISprite>(views[ViewType.Level]).fillAmount = (float)Quest.LEVEL / 10f;
			if (GetScript<UILabel>(views[ViewType.Rank]) != null)
			{
				GetScript<UILabel>(views[ViewType.Rank]).text = Quest.RECOM_RANK.ToString();
			}
			if (GetScript<UILabel>(views[ViewType.WinCondition]) != null)
			{
				GetScript<UILabel>(views[ViewType.WinCondition]).text = GetWinCondition(Quest);
			}
			// Each of the three slots is either filled or cleared. With two demons, the third name
			// becomes empty and its rarity sprite is hidden.
			if (Quest.DEMON != null)
			{
				ViewType[] array = new ViewType[3]
				{
					ViewType.Majin0Name,
					ViewType.Majin1Name,
					ViewType.Majin2Name
				};
				ViewType[] array2 = new ViewType[3]
				{
					ViewType.Majin0Rarity,
					ViewType.Majin1Rarity,
					ViewType.Majin2Rarity
				};
				for (int i = 0; i < 3; i++)
				{
					if (i >= Quest.DEMON.Length)
					{
						GetScript<UILabel>(views[array[i]]).text = string.Empty;
						GetScript<UISprite>(views[array2[i]]).enabled = false;
					}
					else
					{
						GetScript<UILabel>(views[array[i]]).text = Quest.DEMON[i].NAME;
						// The d3 format pads the rarity to three digits, so RARITY 5 gives
						// "icon_rarity_txt_005".
						GetScript<UISprite>(views[array2[i]]).spriteName = "icon_rarity_txt_" + Quest.DEMON[i].RARITY.ToString("d3");
					}
				}
			}
			if (views.ContainsKey(ViewType.AP))
			{
				UILabel apLabel = GetScript<UILabel>(views[ViewType.AP]);
				if (apLabel != null)
				{
					apLabel.text = Quest.AP.ToString();
				}
			}
		}
		// The button is wired even when the quest lookup returned null.
		EventDelegate.Set(GetScript<UIButton>("btn_reward").onClick, DidTapListItem_Reward);
	}

	public void DidTapListItem_Reward()
	{
		GameObject val = InstantiatePrefab(popupRootObj, "Multiplay_Popup_reward");
		val.transform.position = Vector3.zero;
		Multiplay_Reward_Popup component = val.GetComponent<Multiplay_Reward_Popup>();
		if ((bool)component)
		{
			List<Multiplay_RewardData> list = new List<Multiplay_RewardData>();
			// With no quest, the popup is still initialized, but with an empty list.
			if (Quest != null)
			{
				// Entries are appended by category: items, materials, demons, demon parts,
				// weapons, then junk.
				CollectCount[] iTEM = Quest.REWARD.ITEM;
				foreach (CollectCount collectCount in iTEM)
				{
					list.Add(new Multiplay_RewardData(new ItemData(collectCount.CN, 1), collectCount.COUNT));
				}
				CollectCount[] mATERIAL = Quest.REWARD.MATERIAL;
				foreach (CollectCount collectCount2 in mATERIAL)
				{
					list.Add(new Multiplay_RewardData(new MaterialData(collectCount2.CN), collectCount2.COUNT));
				}
				CollectCount[] dEMON = Quest.REWARD.DEMON;
				foreach (CollectCount collectCount3 in dEMON)
				{
					list.Add(new Multiplay_RewardData(new DemonData(collectCount3.CN, 1), collectCount3.COUNT));
				}
				CollectCount[] dEMON_PARTS = Quest.REWARD.DEMON_PARTS;
				foreach (CollectCount collectCount4 in dEMON_PARTS)
				{
					list.Add(new Multiplay_RewardData(new DemonPartsData(collectCount4.CN, 1, 40), collectCount4.COUNT));
				}
				CollectCount[] wEAPON = Quest.REWARD.WEAPON;
				foreach (CollectCount collectCount5 in wEAPON)
				{
					list.Add(new Multiplay_RewardData(new WeaponData(collectCount5.CN), collectCount5.COUNT));
				}
				CollectCount[] jUNK = Quest.REWARD.JUNK;
				foreach (CollectCount collectCount6 in jUNK)
				{
					list.Add(new Multiplay_RewardData(new JunkData(collectCount6.CN), collectCount6.COUNT));
				}
			}
			component.Init(list);
		}
	}

	private string GetWinCondition(BRARIVEL.Net.Master.MstQuest.List quest)
	{
		if (quest == null)
		{
			return string.Empty;
		}
		if (quest.MAP == null)
		{
			return string.Empty;
		}
		if (quest.MAP.LOCATION == null)
		{
			return string.Empty;
		}
		// Only the first location whose TYPE is 1 decides the text.
		BRARIVEL.Net.Classes.Quest.Location location = Array.Find(quest.MAP.LOCATION, (BRARIVEL.Net.Classes.Quest.Location p) => p.TYPE == 1);
		if (location == null)
		{
			return string.Empty;
		}
		// An EXT._1 of 1 takes precedence over any EXT._2 value.
		if (location.EXT._1 == 1)
		{
			return Localization.Get("COOP_WIN_CONDITION_000");
		}
		switch (location.EXT._2)
		{
		case 1:
			return Localization.Get("COOP_WIN_CONDITION_001");
		case 2:
			return Localization.Get("COOP_WIN_CONDITION_002");
		case 3:
			return Localization.Get("COOP_WIN_CONDITION_003");
		// An EXT._2 outside 1 to 3 yields no text.
		default:
			return string.Empty;
		}
	}
}
