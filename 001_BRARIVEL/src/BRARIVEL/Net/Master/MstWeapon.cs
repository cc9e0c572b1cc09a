/*
 * Weapon master data: LIST holds per-weapon stats, costs, elemental attack and defence values, air
 * and ground enemy and ally values, range and asset paths; RECIPE maps a weapon to an advanced
 * weapon and the materials it needs; SKILL, FAMILY and CATEGORY use shared BRARIVEL.Net.Classes
 * types. Only GetListDataFromCN has behaviour, a linear Array.Find on CN returning the first match
 * or null.
 */
namespace BRARIVEL.Net.Master
{
	using BRARIVEL.Net.Classes;
	using System;


	public class MstWeapon : MasterDataMember
	{
		public string VER { get; set; }

		public MstWeapon.List[] LIST { get; set; }

		public MstWeapon.Recipe[] RECIPE { get; set; }

		public BRARIVEL.Net.Classes.Skill[] SKILL { get; set; }

		public BRARIVEL.Net.Classes.Family[] FAMILY { get; set; }

		/// <summary>
		/// CATEGORY uses Family as its element type, the same as FAMILY, though List.CATEGORY and
		/// List.FAMILY are separate integers.
		/// </summary>
		public BRARIVEL.Net.Classes.Family[] CATEGORY { get; set; }

		public MstWeapon.List GetListDataFromCN(int cn)
		{
			MstWeapon.List list = Array.Find<MstWeapon.List>(this.LIST, (MstWeapon.List i) => {
				return i.CN == cn;
			});
			if (list == null) {
				return null;
			}
			return list;
		}

		public class List
		{
			public int CN { get; set; }

			public int CATEGORY { get; set; }

			public string NAME { get; set; }

			public string KANA { get; set; }

			public string DETAIL { get; set; }

			public int RARITY { get; set; }

			public int COST { get; set; }

			public int DEV_GRADE { get; set; }

			public int REPAIR { get; set; }

			public int PRICE_CN { get; set; }

			public int REPAIR_PRICE_CN { get; set; }

			public int FAMILY { get; set; }

			public int VEND { get; set; }

			public string ATK_EFFECT_PATH { get; set; }

			public int ATK_ELEMENTAL { get; set; }

			public int ATK_ELEMENTAL_POWER { get; set; }

			public int DEF_ELEMENTAL { get; set; }

			public int DEF_ELEMENTAL_POWER { get; set; }

			public int HP { get; set; }

			public int ATK { get; set; }

			public int DEF { get; set; }

			public int AIR_ENEMY { get; set; }

			public int AIR_ALLY { get; set; }

			public int GRO_ENEMY { get; set; }

			public int GRO_ALLY { get; set; }

			public int MAX_RANGE { get; set; }

			public int AIM { get; set; }

			public string ATK_RANGE_PATH { get; set; }

			public string ICON_PATH { get; set; }

			/// <summary>
			/// Each weapon stores only skill CN values; no method here resolves them against the
			/// top-level SKILL array.
			/// </summary>
			public MstWeapon.SkillList[] SKILL { get; set; }
		}

		public class Recipe
		{
			public int WEAPON_CN { get; set; }

			public int ADV_WEAPON_CN { get; set; }

			public MstWeapon.Material[] NEED { get; set; }
		}

		public class SkillList
		{
			public int CN { get; set; }
		}

		public class Material
		{
			public int ITEM_CN { get; set; }

			public int ITEM_COUNT { get; set; }
		}
	}
}
