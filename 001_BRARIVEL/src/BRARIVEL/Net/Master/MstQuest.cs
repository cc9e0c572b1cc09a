/*
 * Quest master data with two lookups by CN over LIST plus a separate ACHIEVE table.
 * GetListDataFromCN and GetQuestDetailedInfo both scan LIST in order and return the first entry
 * whose CN matches, or null; neither caches nor indexes, so each call is linear in the list
 * length. Each List entry nests its sections and battles, rewards, demon rarity lines, map
 * locations and roads, and per-quest achievement thresholds with their own rewards.
 */
namespace BRARIVEL.Net.Master
{
	using BRARIVEL.Net.Classes;
	using System;
	using System.Collections.Generic;


	public class MstQuest : MasterDataMember
	{
		public string VER { get; set; }

		public MstQuest.List[] LIST { get; set; }

		public MstQuest.List GetListDataFromCN(int cn)
		{
			// Array.Find throws ArgumentNullException when LIST is null, so LIST must be set
			// before this lookup.
			MstQuest.List list = Array.Find<MstQuest.List>(this.LIST, (MstQuest.List i) => {
				return i.CN == cn;
			});
			if (list == null) {
				return null;
			}
			return list;
		}

		/// <summary>
		/// This top-level ACHIEVE is an AchieveData table of lists, types and repeats, distinct
		/// from each quest's own ACHIEVE array of Achieve thresholds.
		/// </summary>
		public MstQuest.AchieveData ACHIEVE { get; set; }

		public MstQuest.List GetQuestDetailedInfo(int questNum)
		{
			// Same search as GetListDataFromCN, but a null LIST here raises NullReferenceException
			// from the foreach rather than ArgumentNullException.
			foreach (MstQuest.List list in this.LIST) {
				if (list.CN == questNum) {
					return list;
				}
			}
			return null;
		}

		public class List
		{
			public int CN { get; set; }

			public int TYPE { get; set; }

			public int CHAPTER_NO { get; set; }

			public int STORY_NO { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public int UNLOCK_CN { get; set; }

			public int PRICE_CN { get; set; }

			public int AP { get; set; }

			public int LOCATION_CN { get; set; }

			public int LEVEL { get; set; }

			public int DIFFICULTY { get; set; }

			public int RECOM_RANK { get; set; }

			public int RANK_EXP { get; set; }

			public string SCRIPT { get; set; }

			public int LIMIT_TIME { get; set; }

			public MstQuest.Section[] SECTION { get; set; }

			public MstQuest.Reward REWARD { get; set; }

			public MstQuest.Demon[] DEMON { get; set; }

			public MstQuest.Map MAP { get; set; }

			public MstQuest.Achieve[] ACHIEVE { get; set; }
		}

		public class AchieveData
		{
			public MstQuest.AchieveDataList[] LIST { get; set; }

			public MstQuest.AchieveDataType[] TYPE { get; set; }

			public MstQuest.Repeat[] REPEAT { get; set; }
		}

		public class Section
		{
			public int NO { get; set; }

			public string SCRIPT { get; set; }

			public MstQuest.Battle[] BATTLE { get; set; }
		}

		public class Reward
		{
			public CollectCount[] ITEM { get; set; }

			public CollectCount[] MATERIAL { get; set; }

			public CollectCount[] DEMON { get; set; }

			public CollectCount[] DEMON_PARTS { get; set; }

			public CollectCount[] WEAPON { get; set; }

			public CollectCount[] JUNK { get; set; }
		}

		public class Demon
		{
			public string NAME { get; set; }

			public int RARITY { get; set; }
		}

		public class Map
		{
			/// <summary>
			/// Map reuses the Location and Road types of BRARIVEL.Net.Classes.Quest rather than
			/// declaring its own.
			/// </summary>
			public BRARIVEL.Net.Classes.Quest.Location[] LOCATION { get; set; }

			public BRARIVEL.Net.Classes.Quest.Road[] ROAD { get; set; }
		}

		public class Achieve
		{
			public int CN { get; set; }

			/// <summary>
			/// Each per-quest achievement pairs a THRESHOLD with a Reward of the same shape as the
			/// quest's main REWARD.
			/// </summary>
			public int THRESHOLD { get; set; }

			public MstQuest.Reward REWARD { get; set; }
		}

		public class AchieveDataList
		{
			public int CN { get; set; }

			public int ACHIEVE { get; set; }

			public int REPEAT { get; set; }

			public int TYPE { get; set; }
		}

		public class AchieveDataType
		{
			public int TYPE { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }
		}

		public class Repeat
		{
			public int TYPE { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }
		}

		public class Battle
		{
			public int NO { get; set; }

			public int CN { get; set; }
		}
	}
}
