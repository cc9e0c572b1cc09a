namespace BRARIVEL.Net.Master
{
	using LitJson;
	using System;
	using System.Reflection;

	/// <summary>
	/// The master tables in memory. Each table is the property named like its ID, filled from the
	/// table's JSON.
	/// </summary>
	public class MasterData
	{
		/// <summary>
		/// The tables master/List sends; the value also names the cache file.
		/// </summary>
		public enum ID
		{
			USER = 0,
			ITEM = 1,
			DEMON = 2,
			QUEST = 3,
			UNLOCK = 4,
			PRICE = 5,
			GACHA = 6,
			MATERIAL = 7,
			JUNK = 8,
			VEND = 9,
			RARITY = 10,
			ACHIEVE = 11,
			SHOP = 12,
			WEAPON = 13,
			LOCATION = 14,
			BATTLE = 15,
			BENEDICTION = 16,
			ACTION = 17,
			NGWORD = 18,
			TERMINOLOGY = 19,
			CONFIG = 20,
		}

		public MstUser USER { get; private set; }
		public MstItem ITEM { get; private set; }
		public MstDemon DEMON { get; private set; }
		public MstQuest QUEST { get; private set; }
		public MstUnlock UNLOCK { get; private set; }
		public MstPrice PRICE { get; private set; }
		public MstGacha GACHA { get; private set; }
		public MstMaterial MATERIAL { get; private set; }
		public MstJunk JUNK { get; private set; }
		public MstVend VEND { get; private set; }
		public MstRarity RARITY { get; private set; }
		public MstAchieve ACHIEVE { get; private set; }
		public MstShop SHOP { get; private set; }
		public MstWeapon WEAPON { get; private set; }
		public MstLocation LOCATION { get; private set; }
		public MstBattle BATTLE { get; private set; }
		public MstBenediction BENEDICTION { get; private set; }
		public MstAction ACTION { get; private set; }
		public MstNgword NGWORD { get; private set; }
		public MstTerminology TERMINOLOGY { get; private set; }
		public MstConfig CONFIG { get; private set; }

		/// <summary>
		/// The ID value of a table name such as "DEMON"; an unknown name throws.
		/// </summary>
		public static int GetID(string name)
		{
			return (int)Enum.Parse(typeof(ID), name);
		}

		/// <summary>
		/// Replaces the table of the ID with one read from its JSON object.
		/// </summary>
		public void SetValueFromJson(ID id, char[] json)
		{
			PropertyInfo property = GetType().GetProperty(id.ToString());
			property.SetValue(this, JsonMapper.ToObject(new string(json), property.PropertyType), null);
		}
	}
}
