/*
 * Presents the achievements attached to one quest, joining each master achievement definition with
 * the player's progress on it from the cached quest response. Create builds one instance per
 * master entry of a quest and passes the quest CN, so the constructor can find that quest in the
 * response cache and then the progress record whose CN matches the achievement. Condition,
 * IsSingle and IsRound resolve the achievement's master list entry by CN and follow its REPEAT and
 * TYPE codes into the repeat and type tables of the master cache.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using static BRARIVEL.Net.ResQuest;

public class EventAchieveData
{
	// ResQuestから実績を抽出して格納したリストを持っているクエストのCNを使用する。
	// cnがResクエストのCNと合致しているかはチェックしていない。
	public EventAchieveData(MstQuest.Achieve a, int cn)
	{
		m_mstData = a;
		
		
		if (NetworkManager.ResponseCache.QUEST != null && NetworkManager.ResponseCache.QUEST.LIST != null)
		{
			Quest QuestData = Array.Find(
				NetworkManager.ResponseCache.QUEST.LIST,
				delegate(Quest q) { return q.CN == cn; });
			
			
			// Progress is looked up only once, here; if the quest or its achievement array is
			// missing from the cache, m_resData stays null and progress reads 0.
			if (QuestData != null && QuestData.ACHIEVE != null)
			{
				m_resData = Array.Find(
					QuestData.ACHIEVE,
					delegate(BRARIVEL.Net.ResQuest.Achieve ac) { return (ac.CN == CN); });
			}	
		}
	}

	public int CN
	{
		get {
			if (m_mstData != null)
			{
				return m_mstData.CN;
			}
			return 0;
		}
	}

	/// <summary>
	/// Joins repeat detail, threshold and type detail; for example, "A", 10 and "B" give "A10B". A
	/// null detail adds nothing, because C# concatenates null as empty.
	/// </summary>
	public string Condition
	{
		get { return (Repeat.DETAIL + Threshold + AchieveDataType.DETAIL); }
	}

	public int Threshold
	{
		get {
			if (m_mstData != null)
			{
				return m_mstData.THRESHOLD;
			}
			return 0;
		}
	}

	public RewardData Reward
	{
		get {
			if (m_mstData != null)
			{
				return new RewardData(m_mstData.REWARD);
			}
			return null;	
		}
	}

	public int Progress
	{
		get{
			if (m_resData != null)
			{
				return m_resData.PROGRESS;
			}
			return 0;
		}
	}

	/// <summary>
	/// Progress over Threshold; for example, 3 of 5 gives 0.6. It is 0 when there is no progress
	/// record or the threshold is 0, which avoids dividing by zero.
	/// </summary>
	public float ProgressBarValue
	{
		get
		{
			if (m_resData != null && Threshold != 0)
			{
				return (float)m_resData.PROGRESS / (float)Threshold;
			}
			return 0.0f;
		}
	}

	/// <summary>
	/// Completion uses equality, so only PROGRESS equal to THRESHOLD counts.
	/// </summary>
	public bool IsCompleted
	{
		get { 
			if (m_resData != null && m_mstData != null)
			{
				return m_resData.PROGRESS == m_mstData.THRESHOLD;
			}
			return false;	
		}
	}

	/// <summary>
	/// Maps this CN to its master list entry, then that entry's REPEAT code to a Repeat row by
	/// TYPE. A blank Repeat comes back when master data or the cache is missing or the CN is not
	/// listed, while an unmatched repeat code gives null from Array.Find.
	/// </summary>
	public BRARIVEL.Net.Master.MstQuest.Repeat Repeat
	{
		get {
			if (m_mstData != null
				&& MasterDataManager.SharedInstance.Cache != null
				&& MasterDataManager.SharedInstance.Cache.QUEST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT != null)
			{
				BRARIVEL.Net.Master.MstQuest.AchieveDataList achieveType;
				achieveType =  Array.Find(
					MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.Master.MstQuest.AchieveDataList a) { return (a.CN == CN); });

				if (achieveType != null)
                {
                    int repeat = achieveType.REPEAT;
                    return Array.Find(
                        MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT,
                        delegate(BRARIVEL.Net.Master.MstQuest.Repeat r) { return (r.TYPE == repeat); });
                }
                return new BRARIVEL.Net.Master.MstQuest.Repeat();
			}
			return new BRARIVEL.Net.Master.MstQuest.Repeat();
		}
	}
	
	/// <summary>
	/// Same chain as Repeat, but follows the entry's TYPE code into the ACHIEVE.TYPE table.
	/// </summary>
	public BRARIVEL.Net.Master.MstQuest.AchieveDataType AchieveDataType
	{
		get {
			if (m_mstData != null
				&& MasterDataManager.SharedInstance.Cache != null
				&& MasterDataManager.SharedInstance.Cache.QUEST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT != null)
			{
				BRARIVEL.Net.Master.MstQuest.AchieveDataList achieveType;
				achieveType =  Array.Find(
					MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.Master.MstQuest.AchieveDataList a) { return (a.CN == CN); });

				if (achieveType != null)
				{
					int aType = achieveType.TYPE;
					return Array.Find(
						MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.TYPE,
						delegate(BRARIVEL.Net.Master.MstQuest.AchieveDataType r) { return (r.TYPE == aType); });
				}
				return new BRARIVEL.Net.Master.MstQuest.AchieveDataType();
			}
			return new BRARIVEL.Net.Master.MstQuest.AchieveDataType();
		}
	}

	/// <summary>
	/// True only when the entry's repeat code has a matching Repeat row whose TYPE is 0; any
	/// missing data gives false, including an unmatched row, which falls through to the final
	/// return.
	/// </summary>
	public bool IsSingle
	{
		get {
			if (m_mstData != null
				&& MasterDataManager.SharedInstance.Cache != null 
				&& MasterDataManager.SharedInstance.Cache.QUEST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT != null)
			{
				BRARIVEL.Net.Master.MstQuest.AchieveDataList find;
				find = Array.Find(
					MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.Master.MstQuest.AchieveDataList a) { return (a.CN == CN); });
				
				if (find != null)
				{
					int repeat = find.REPEAT;
					BRARIVEL.Net.Master.MstQuest.Repeat res = 
						Array.Find(MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT,
							delegate(BRARIVEL.Net.Master.MstQuest.Repeat r) { return (r.TYPE == repeat); });
					if (res != null)
					{
						return (0 == res.TYPE);
					}
				}
				else
				{
					return false;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Same lookup as IsSingle, true for repeat TYPE 1.
	/// </summary>
	public bool IsRound
	{
		get {
			if (m_mstData != null
				&& MasterDataManager.SharedInstance.Cache != null 
				&& MasterDataManager.SharedInstance.Cache.QUEST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST != null
				&& MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT != null)
			{
				BRARIVEL.Net.Master.MstQuest.AchieveDataList find;
				find = Array.Find(
					MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.Master.MstQuest.AchieveDataList a) { return (a.CN == CN); });
				
				if (find != null)
				{
					int repeat = find.REPEAT;
					BRARIVEL.Net.Master.MstQuest.Repeat res = 
						Array.Find(MasterDataManager.SharedInstance.Cache.QUEST.ACHIEVE.REPEAT,
							delegate(BRARIVEL.Net.Master.MstQuest.Repeat r) { return (r.TYPE == repeat); });
					if (res != null)
					{
						return (1 == res.TYPE);
					}
				}
				else
				{
					return false;
				}
			}
			return false;
		}
	}

	public static List<EventAchieveData> Create(MstQuest.List mq)
	{
		var achieveData = new List<EventAchieveData>();
		// An absent ACHIEVE array gives an empty list, not null.
		if (mq.ACHIEVE == null)
		{
			return achieveData;
		}
		
		for (int a = 0; a < mq.ACHIEVE.Length; ++a)
		{
			// Every entry gets the quest's CN, which the constructor uses to find this quest's
			// progress in the response cache.
			achieveData.Add(new EventAchieveData(mq.ACHIEVE[a], mq.CN));
		}
		return achieveData;
	}

	private BRARIVEL.Net.ResQuest.Achieve m_resData;
	private BRARIVEL.Net.Master.MstQuest.Achieve m_mstData;
}
