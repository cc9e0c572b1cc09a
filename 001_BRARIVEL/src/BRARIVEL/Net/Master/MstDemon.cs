namespace BRARIVEL.Net.Master
{
	using BRARIVEL.Net.Classes;
	using System;

	/// <summary>
	/// Demon master table: demons, the parts they are made of with their evolution recipes,
	/// families, skills and the daily activity cycle of the races.
	/// </summary>
	public class MstDemon : MasterDataMember
	{
		public string VER { get; set; }

		public MstDemon.List[] LIST { get; set; }

		public MstDemon.Parts[] PARTS { get; set; }

		public BRARIVEL.Net.Classes.Family[] FAMILY { get; set; }

		public BRARIVEL.Net.Classes.Skill[] SKILL { get; set; }

		public MstDemon.Cycle[] CYCLE { get; set; }

		public MstDemon.List GetListDataFromCN(int cn)
		{
			return Array.Find<MstDemon.List>(this.LIST, (MstDemon.List i) => {
				return i.CN == cn;
			});
		}

		public MstDemon.Parts GetPartsDataFromCN(int cn)
		{
			return Array.Find<MstDemon.Parts>(this.PARTS, (MstDemon.Parts i) => {
				return i.CN == cn;
			});
		}

		public Family GetFamilyDataFromCN(int cn)
		{
			return Array.Find<Family>(this.FAMILY, (Family i) => {
				return i.CN == cn;
			});
		}

		public Skill GetSkillDataFromCN(int cn)
		{
			return Array.Find<Skill>(this.SKILL, (Skill i) => {
				return i.SKILL_CN == cn;
			});
		}

		public MstDemon.List[] GetDemonListFromFamily(int family)
		{
			return Array.FindAll<MstDemon.List>(this.LIST, (MstDemon.List i) => {
				return i.FAMILY == family;
			});
		}

		/// <summary>
		/// The part whose recipe evolves into cn; null when no recipe leads to cn.
		/// </summary>
		public MstDemon.Parts GetBasePartsDataFromCN(int cn)
		{
			return Array.Find<MstDemon.Parts>(this.PARTS, (MstDemon.Parts i) => {
				return i.RECIPE != null && Array.Exists<MstDemon.Recipe>(i.RECIPE, (MstDemon.Recipe r) => r.ADV_PARTS_CN == cn);
			});
		}

		/// <summary>
		/// The first part of the evolution chain cn belongs to; cn's own part when it has no base.
		/// </summary>
		public MstDemon.Parts GetRootPartsDataFromCN(int cn)
		{
			MstDemon.Parts parts = this.GetPartsDataFromCN(cn);
			for (MstDemon.Parts b = this.GetBasePartsDataFromCN(cn); b != null; b = this.GetBasePartsDataFromCN(b.CN)) {
				parts = b;
			}
			return parts;
		}

		/// <summary>
		/// True when advCN is cn itself or a part that cn has evolved from.
		/// </summary>
		public bool IsEvolution(int cn, int advCN)
		{
			for (MstDemon.Parts b = null; cn != advCN; cn = b.CN) {
				b = this.GetBasePartsDataFromCN(cn);
				if (b == null) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The activity of every race on the day of date; empty when the day is not listed or the
		/// table has no CYCLE.
		/// </summary>
		public MstDemon.Race[] GetCycleListFromDate(DateTime date)
		{
			MstDemon.Cycle cycle = this.CYCLE == null ? null : Array.Find<MstDemon.Cycle>(this.CYCLE, (MstDemon.Cycle i) => {
				return DateTime.Parse(i.DATE).Date == date.Date;
			});
			return cycle == null ? new MstDemon.Race[0] : cycle.RACE;
		}

		/// <summary>
		/// The race's activity on the day of date, 0 to GameDefine.cMaxMoonPower; 0 when not listed.
		/// </summary>
		public int GetCyclePower(int race, DateTime date)
		{
			MstDemon.Race data = Array.Find<MstDemon.Race>(this.GetCycleListFromDate(date), (MstDemon.Race i) => {
				return i.CN == race;
			});
			return data == null ? 0 : data.POWER;
		}

		/// <summary>
		/// The race's rank by activity on the day of date, 0 for the most active; -1 when not listed.
		/// </summary>
		public int GetCyclePowerOrderFromCN(int race, DateTime date)
		{
			MstDemon.Race[] list = this.GetCycleListFromDate(date);
			MstDemon.Race data = Array.Find<MstDemon.Race>(list, (MstDemon.Race i) => {
				return i.CN == race;
			});
			if (data == null) {
				return -1;
			}
			return Array.FindAll<MstDemon.Race>(list, (MstDemon.Race i) => i.POWER > data.POWER).Length;
		}

		public class List
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public int RARITY { get; set; }

			public int COST { get; set; }

			public int FAMILY { get; set; }

			public int FORM { get; set; }

			public int MODEL { get; set; }

			public string ICON_PATH { get; set; }

			/// <summary>
			/// Compared with MstVend CNs, not a count.
			/// </summary>
			public int VEND { get; set; }

			public int AROUSE_COUNT { get; set; }

			public int AROUSE_LEVEL { get; set; }

			/// <summary>
			/// CN for MstPrice lookups.
			/// </summary>
			public int AROUSE_PRICE { get; set; }

			public MstDemon.Level LEVEL { get; set; }

			/// <summary>
			/// The parts the demon is made of when created from its CN alone.
			/// </summary>
			public MstDemon.Mass[] MASS { get; set; }

			/// <summary>
			/// Quests in which the demon is met.
			/// </summary>
			public MstDemon.Quest[] QUEST { get; set; }
		}

		public class Level
		{
			public int CAP_DEF { get; set; }
		}

		public class Mass
		{
			public int PARTS_CN { get; set; }
		}

		public class Quest
		{
			public int CN { get; set; }
		}

		public class Parts
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public int CATEGORY { get; set; }

			public int RARITY { get; set; }

			public int COST { get; set; }

			public int FAMILY { get; set; }

			public int ATTR { get; set; }

			public int SKILL_CN { get; set; }

			public string ICON_PATH { get; set; }

			public string MODEL_PATH { get; set; }

			public string ATK_RANGE_PATH { get; set; }

			public int VEND { get; set; }

			/// <summary>
			/// EVOLVE_PRICE is a CN for MstPrice lookups.
			/// </summary>
			public int EVOLVE { get; set; }

			public int EVOLVE_PRICE { get; set; }

			public int CNT_RATE { get; set; }

			public int AIM_MIN { get; set; }

			public int AIM_MAX { get; set; }

			public MstDemon.Range HP { get; set; }

			public MstDemon.Range IMM { get; set; }

			public MstDemon.Range DEF { get; set; }

			public MstDemon.Range ATK { get; set; }

			public MstDemon.Range AGI { get; set; }

			public MstDemon.MoveRange MOV { get; set; }

			public MstDemon.Chg CHG { get; set; }

			public MstDemon.Elemental ELEMENTAL { get; set; }

			/// <summary>
			/// The parts this part can evolve into.
			/// </summary>
			public MstDemon.Recipe[] RECIPE { get; set; }
		}

		/// <summary>
		/// A value from MIN at level 1 to MAX at the level cap, along the curve GCURVE.
		/// </summary>
		public class Range
		{
			public int MIN { get; set; }

			public int MAX { get; set; }

			public int GCURVE { get; set; }
		}

		public class MoveRange
		{
			public int MIN { get; set; }

			public int MAX { get; set; }

			public int GUMMA { get; set; }
		}

		public class Chg
		{
			public int LIMIT { get; set; }

			public int ATK_RATE { get; set; }
		}

		public class Elemental
		{
			public int WOOD { get; set; }

			public int FIRE { get; set; }

			public int EARTH { get; set; }

			public int METAL { get; set; }

			public int WATER { get; set; }
		}

		public class Recipe
		{
			public int ADV_PARTS_CN { get; set; }

			public MstDemon.Need[] NEED { get; set; }
		}

		public class Need
		{
			public int PARTS_CN { get; set; }

			public int PARTS_COUNT { get; set; }
		}

		/// <summary>
		/// The activity of the races on one day, DATE as "yyyy/MM/dd".
		/// </summary>
		public class Cycle
		{
			public string DATE { get; set; }

			public MstDemon.Race[] RACE { get; set; }
		}

		public class Race
		{
			public int CN { get; set; }

			public int POWER { get; set; }
		}
	}
}
