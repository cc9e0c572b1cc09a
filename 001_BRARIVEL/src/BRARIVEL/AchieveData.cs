/*
 * Wraps one achievement record for display, pairing its master definition with the player's
 * progress entry from the cached server response. The master table used depends on how the object
 * is built: a general achievement, a quest story entry or a quest chapter entry, each found by CN.
 * Every display property checks the general master field first, then chapter, then story, and
 * falls back to 0, an empty string or null when none is set. Progress comes from the response
 * entry, which Init looks up by CN in the cached response whenever that cache is present.
 */
using System;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

namespace BRARIVEL
{
	public class AchieveData : IEquatable<AchieveData>
	{
		/// <summary>
		/// Collected means a response entry exists and carries a non-empty REWARD_DATE; with no
		/// entry the achievement counts as not collected.
		/// </summary>
		public bool IsCollected
		{
			get
			{
				return (m_resData != null)
					&& (string.IsNullOrEmpty(m_resData.REWARD_DATE) == false);
			}
		}

		/// <summary>
		/// Cleared is judged the same way from CLEAR_DATE, independently of PROGRESS.
		/// </summary>
		public bool IsClear
		{
			get
			{
				return (m_resData != null)
					&& (string.IsNullOrEmpty(m_resData.CLEAR_DATE) == false);
			}
		}

		/// <summary>
		/// CN comes from whichever master record is set, in the order general, chapter, story; 0
		/// means no master data, so Equals treats any two unresolved objects as equal.
		/// </summary>
		public int CN
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.CN;
				}
				if (m_mstChapterData != null)
				{
					return m_mstChapterData.CN;
				}
				if (m_mstStoryData != null)
				{
					return m_mstStoryData.CN;
				}
			
				return 0;
			}
		}

		public string Name
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.NAME;
				}
                if (m_mstChapterData != null)
                {
                    return m_mstChapterData.NAME;
                }
                if (m_mstStoryData != null)
                {
                    return m_mstStoryData.NAME;
                }
				return string.Empty;
			}
		}

		public string Detail
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.DETAIL;
				}
                if (m_mstChapterData != null)
                {
                    return m_mstChapterData.DETAIL;
                }
                if (m_mstStoryData != null)
                {
                    return m_mstStoryData.DETAIL;
                }
				return string.Empty;
			}
		}

		/// <summary>
		/// Fraction of progress toward Target; for example, Current 3 and Target 4 give 0.75.
		/// Current is 0 when there is no response entry.
		/// </summary>
		public float Rate
		{
			get
			{
				return ((float)Current / (float)Target);
			}
		}

		public int Current
		{
			get
			{
				if (m_resData == null)
				{
					return 0;
				}
				return m_resData.PROGRESS;
			}
		}

		/// <summary>
		/// The goal is GOAL_COUNT for general achievements and PROG_MAX for chapter and story ones;
		/// a story PROG_MAX of 0 is reported as 1.
		/// </summary>
		public int Target
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.GOAL_COUNT;
				}
                if (m_mstChapterData != null)
                {
                    return m_mstChapterData.PROG_MAX;
                }
                if (m_mstStoryData != null)
                {
                    return m_mstStoryData.PROG_MAX == 0 ? 1 : m_mstStoryData.PROG_MAX;
                }
                return 0;
			}
		}

		public string AssetIconPath
		{
			get
			{
				return "Icon/Medal/";
			}
		}

		/// <summary>
		/// Face and base icon names both come from the ICON block of the active master record, in
		/// the usual general, chapter, story order.
		/// </summary>
		public string AssetCharaName
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.ICON.FACE;
				}
                if (m_mstChapterData != null)
                {
                    return m_mstChapterData.ICON.FACE;
                }
                if (m_mstStoryData != null)
                {
                    return m_mstStoryData.ICON.FACE;
                }
                return string.Empty;
			}
		}

		public string AssetBaseName
		{
			get
			{
				if (m_mstData != null)
				{
					return m_mstData.ICON.BASE;
				}
				if (m_mstChapterData != null)
				{
					return m_mstChapterData.ICON.BASE;
				}
				if (m_mstStoryData != null)
				{
					return m_mstStoryData.ICON.BASE;
				}
				return string.Empty;
			}
		}

        /// <summary>
        /// Compares PROGRESS with the raw goal, so unlike Target a story PROG_MAX of 0 makes any
        /// progress of 0 or more count as complete; always false without a response entry.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if (m_resData != null && m_mstData != null)
                {
                    return (m_resData.PROGRESS >= m_mstData.GOAL_COUNT);
                }
                if (m_resData != null && m_mstChapterData != null)
                {
                    return (m_resData.PROGRESS >= m_mstChapterData.PROG_MAX);
                }
                if (m_resData != null && m_mstStoryData != null)
                {
                    return (m_resData.PROGRESS >= m_mstStoryData.PROG_MAX);
                }
                return false;
            }
        }

		/// <summary>
		/// Returns GGL_ID from the first master record, in the usual order, whose COOP block is
		/// set; empty when none is.
		/// </summary>
		public string GameServiceId
		{
			get
			{
				if (m_mstData != null && m_mstData.COOP != null)
					return m_mstData.COOP.GGL_ID;
				if (m_mstChapterData != null && m_mstChapterData.COOP != null)
					return m_mstChapterData.COOP.GGL_ID;
				if (m_mstStoryData != null && m_mstStoryData.COOP != null)
					return m_mstStoryData.COOP.GGL_ID;
				return string.Empty;
			}
		}

		/// <summary>
		/// Builds the prerequisite named by PREC, where 0 means none. A general prerequisite is
		/// rebuilt through Init(int), so an object comes back even if no master entry matches;
		/// chapter and story prerequisites are searched in their own quest arrays and give null
		/// when no CN matches.
		/// </summary>
		public AchieveData PreAchieveData
		{
			get
			{
				if (m_mstData != null)
				{
					if (m_mstData.PREC == 0)
					{
						return null;
					}
					return new AchieveData(m_mstData.PREC);
				}
				if (m_mstChapterData != null)
				{
					if (m_mstChapterData.PREC == 0)
					{
						return null;
					}
					var chapter = Array.Find(
						MasterDataManager.SharedInstance.Cache.ACHIEVE.QUEST.CHAPTER,
						c => c.CN == m_mstChapterData.PREC);
					if (chapter != null)
					{
						return new AchieveData(chapter);
					}
					return null;

				}
				if (m_mstStoryData != null)
				{
					if (m_mstStoryData.PREC == 0)
					{
						return null;
					}
					var story = Array.Find(
						MasterDataManager.SharedInstance.Cache.ACHIEVE.QUEST.STORY,
						c => c.CN == m_mstStoryData.PREC);
					if (story != null)
					{
						return new AchieveData(story);
					}
					return null;
				
				}
				return null;
			}
		}

		public AchieveData(BRARIVEL.Net.Master.MstAchieve.List data)
		{
			Init(data);
		}

		public AchieveData(BRARIVEL.Net.Master.MstAchieve.Story data)
		{
			Init(data);
		}

		public AchieveData(BRARIVEL.Net.Master.MstAchieve.Chapter data)
		{
			Init(data);
		}

		/// <summary>
		/// kind picks the master table: 0 general, 1 story, 2 chapter.
		/// </summary>
		public AchieveData(BRARIVEL.Net.ResAchieve.List data,int kind)
		{
			Init(data, kind);
		}

		public AchieveData(int cn)
		{
			Init(cn);
		}

		public	void Init(BRARIVEL.Net.ResAchieve.List res,int kind)
		{
			// The passed entry is kept unless a master match is found and the cached response
			// array exists; then it is replaced by the cached entry with the same CN, which is
			// null if the cache lacks that CN. Any other kind leaves every master field null, so
			// CN reads 0 and the names read empty.
			this.m_resData = res;
			if (0 == kind)
			{
				m_mstData = System.Array.Find(
					MasterDataManager.SharedInstance.Cache.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.Master.MstAchieve.List i) { return (i.CN == res.CN); });
				if (m_mstData != null && NetworkManager.ResponseCache.ACHIEVE != null && NetworkManager.ResponseCache.ACHIEVE.LIST != null)
				{
					m_resData = System.Array.Find(
						NetworkManager.ResponseCache.ACHIEVE.LIST,
						delegate(BRARIVEL.Net.ResAchieve.List i) { return (i.CN == res.CN); });
				}
			}
			else if (1 == kind)
			{
				m_mstStoryData = System.Array.Find(
					MasterDataManager.SharedInstance.Cache.ACHIEVE.QUEST.STORY,
					i => i.CN == res.CN);
				if (m_mstStoryData != null && null != NetworkManager.ResponseCache.ACHIEVE
					&& null != NetworkManager.ResponseCache.ACHIEVE.QUEST
					&& null != NetworkManager.ResponseCache.ACHIEVE.QUEST.STORY)
				{
					m_resData = System.Array.Find(
						NetworkManager.ResponseCache.ACHIEVE.QUEST.STORY,
						i => (i.CN == res.CN));	
				}
			}
			else if (2 == kind)
			{
				m_mstChapterData = System.Array.Find(
					MasterDataManager.SharedInstance.Cache.ACHIEVE.QUEST.CHAPTER,
					i => i.CN == res.CN);
				if (m_mstChapterData != null && NetworkManager.ResponseCache.ACHIEVE != null
					&& NetworkManager.ResponseCache.ACHIEVE.QUEST != null
					&& NetworkManager.ResponseCache.ACHIEVE.QUEST.CHAPTER != null)
				{
					m_resData = System.Array.Find(
						NetworkManager.ResponseCache.ACHIEVE.QUEST.CHAPTER,
						i => (i.CN == res.CN));	
				}
			}
		}

		/// <summary>
		/// Looks up both the general master entry and the cached response entry by cn; either can
		/// end up null, and the response lookup is skipped when the cache is absent.
		/// </summary>
		public void Init(int cn)
		{
			BRARIVEL.Net.Master.MstAchieve.List find = System.Array.Find(
				MasterDataManager.SharedInstance.Cache.ACHIEVE.LIST,
				delegate(BRARIVEL.Net.Master.MstAchieve.List i) { return (i.CN == cn); });
			m_mstData = find;

			if (NetworkManager.ResponseCache.ACHIEVE != null && NetworkManager.ResponseCache.ACHIEVE.LIST != null)
			{
				m_resData = System.Array.Find(
					NetworkManager.ResponseCache.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.ResAchieve.List i) { return (i.CN == cn); });
			}
		}

		/// <summary>
		/// Keeps the given master record and takes progress from the general response list, matched
		/// by CN.
		/// </summary>
		public void Init(BRARIVEL.Net.Master.MstAchieve.List data)
		{
			m_mstData = data;
			
			if(NetworkManager.ResponseCache.ACHIEVE != null && NetworkManager.ResponseCache.ACHIEVE.LIST != null)
			{
				m_resData = System.Array.Find(
					NetworkManager.ResponseCache.ACHIEVE.LIST,
					delegate(BRARIVEL.Net.ResAchieve.List i) { return (i.CN == data.CN); });
			}
		}

		/// <summary>
		/// Story achievements read progress from ACHIEVE.QUEST.STORY in the response cache.
		/// </summary>
		public void Init(BRARIVEL.Net.Master.MstAchieve.Story data)
		{
			m_mstStoryData = data;

			if (NetworkManager.ResponseCache.ACHIEVE != null 
				&& NetworkManager.ResponseCache.ACHIEVE.QUEST != null 
				&& NetworkManager.ResponseCache.ACHIEVE.QUEST.STORY != null)
			{
				m_resData = System.Array.Find(
					NetworkManager.ResponseCache.ACHIEVE.QUEST.STORY,
					delegate(BRARIVEL.Net.ResAchieve.List i) { return (i.CN == data.CN); });
			}
		}

		/// <summary>
		/// Chapter achievements read progress from ACHIEVE.QUEST.CHAPTER in the response cache.
		/// </summary>
		public void Init(BRARIVEL.Net.Master.MstAchieve.Chapter data)
		{
			m_mstChapterData = data;

			if (NetworkManager.ResponseCache.ACHIEVE != null 
				&& NetworkManager.ResponseCache.ACHIEVE.QUEST != null 
				&& NetworkManager.ResponseCache.ACHIEVE.QUEST.CHAPTER != null)
			{
				m_resData = System.Array.Find(
					NetworkManager.ResponseCache.ACHIEVE.QUEST.CHAPTER,
					delegate(BRARIVEL.Net.ResAchieve.List i) { return (i.CN == data.CN); });
			}
		}

		/// <summary>
		/// Reward of the active master record through RewardData.Create; null without master data.
		/// </summary>
		public RewardData GetReward()
		{
			if (m_mstData != null)
			{
				return RewardData.Create(m_mstData.REWARD);
			}
			if (m_mstChapterData != null)
			{
				return RewardData.Create(m_mstChapterData.REWARD);
			}
			if (m_mstStoryData != null)
			{
				return RewardData.Create(m_mstStoryData.REWARD);
			}
			return null;
		}

		/// <summary>
		/// Equality is by resolved CN and requires the same runtime type, so an instance of a
		/// derived type never equals a base instance.
		/// </summary>
		public bool Equals(AchieveData other)
		{
			// check for null
			if (null == other || GetType() != other.GetType())
				return false;

			// Treat as object
			var otherObj = other as AchieveData;
			return (otherObj.CN == CN);
		}

		/// <summary>
		/// The hash comes from Name rather than CN; every object without master data has the empty
		/// Name and so shares one hash.
		/// </summary>
		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		// ------------------------------ Data -------------------------------
		private MstAchieve.Chapter m_mstChapterData = null;
		private MstAchieve.Story m_mstStoryData = null;
		private BRARIVEL.Net.Master.MstAchieve.List m_mstData;
		/// <summary>
		/// Progress record; when null, progress reads 0 and the achievement is neither cleared,
		/// collected nor complete.
		/// </summary>
		private BRARIVEL.Net.ResAchieve.List m_resData;
	}
}
