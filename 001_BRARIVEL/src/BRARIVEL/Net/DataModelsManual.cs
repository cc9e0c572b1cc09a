/*
 * Wraps whole master-data tables in lookup classes: Parse fills the items array from unpacked
 * rows, and the getters then search that array in order. Lookups use Array.Find, so they return
 * the first matching row, return null when nothing matches, and throw if called before Parse has
 * set items. tm_gacha_lineup_info adds a weighted random draw, and tm_majin_levelup_info adds a
 * threshold search by experience.
 */
using BradeRel;
using System;
using UnityEngine;



namespace BRARIVEL.Net
{
#region Masterdatas

	public class tm_coop_mission : IMsgPack
	{
		public tm_coop_mission_list[] items;


		public tm_coop_mission_list GetDataFromID(int template_id)
		{
			var item = Array.Find(items, i => i.template_id == template_id);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_coop_mission_list>(obj);
		}

		#endregion
	}

	public class tm_gacha_info : IMsgPack
	{
		public tm_gacha_info_list[] items;


		public tm_gacha_info_list GetDataFromID(int item_template_id)
		{
			var item = Array.Find(items, i => i.item_template_id == item_template_id);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_gacha_info_list>(obj);
		}

		#endregion
	}

	public class tm_gacha_lineup_info : IMsgPack
	{
		public tm_gacha_lineup_info_list[] items;


		public tm_gacha_lineup_info_list GetDataFromID(int gacha_template_id)
		{
			var item = Array.Find(items, i => i.gacha_template_id == gacha_template_id);
			return (item);
		}

		/// <summary>
		/// Draws one row of the given gacha weighted by rate, in two passes over items. The first
		/// pass sums the rates of matching rows, and the second subtracts each matching rate from a
		/// random value until it goes negative. With rates 10, 30 and 60 the total is 100, and a
		/// roll of 25 becomes 15 and then -15, so the second row wins. With no matching rows, or
		/// with all rates zero, the roll is 0, never goes negative, and null is returned.
		/// </summary>
		public tm_gacha_lineup_info_list GetLot(int gacha_template_id)
		{
			var total = 0;

			foreach (var e in items)
			{
				if (gacha_template_id != e.gacha_template_id) continue;

				total += e.rate;
			}


			// Unity's integer Random.Range excludes its upper bound, so the roll lies in 0 to
			// total-1 and each row's share is exactly rate out of total.
			var rnd = UnityEngine.Random.Range(0, total);
			foreach (var e in items)
			{
				if (gacha_template_id != e.gacha_template_id) continue;

				rnd -= e.rate;

				if (rnd < 0) return e;
			}

			return null;
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_gacha_lineup_info_list>(obj);
		}

		#endregion
	}

	public class tm_item_info : IMsgPack
	{
		public tm_item_info_list[] items;


		public tm_item_info_list GetDataFromID(int item_template_id)
		{
			var item = Array.Find(items, i => i.item_template_id == item_template_id);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_item_info_list>(obj);
		}

		#endregion
	}

	public class tm_majin_info : IMsgPack
	{
		public tm_majin_info_list[] items;

		public tm_majin_info_list GetDataFromID(int majin_template_id)
		{
			var item = Array.Find(items, i => i.majin_template_id == majin_template_id);
			return (item);
		}

		public tm_majin_info_list GetDataFromBookID(int book_id)
		{
			var item = Array.Find(items, i => i.book_id == book_id);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_majin_info_list>(obj);
		}

		#endregion
	}

	public class tm_majin_levelup_info : IMsgPack
	{
		public tm_majin_levelup_info_list[] items;


		public tm_majin_levelup_info_list GetDataFromLevel(int level)
		{
			tm_majin_levelup_info_list item = Array.Find(items, i => i.level == level);
			return (item);
		}

		/// <summary>
		/// Returns the last row whose exp is not above the given value and stops at the first row
		/// with a higher threshold, so it relies on items being ordered by ascending exp. With
		/// thresholds 0, 100 and 250, exp 180 yields the 100 row; an exp below the first threshold
		/// yields null.
		/// </summary>
		public tm_majin_levelup_info_list GetDataFromEXP(int exp)
		{
			tm_majin_levelup_info_list prev = null;

			foreach (var item in items)
			{
				if (exp < item.exp) break;

				prev = item;
			}

			return (prev);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_majin_levelup_info_list>(obj);
		}

		#endregion
	}

	public class tm_majin_part_info : IMsgPack
	{
		public tm_majin_part_info_list[] items;


		public tm_majin_part_info_list GetDataFromID(int part_template_id)
		{
			var item = Array.Find(items, i => i.part_template_id == part_template_id);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_majin_part_info_list>(obj);
		}

		#endregion
	}

	public class tm_mission_info : IMsgPack
	{
		public tm_mission_info_list[] items;


		public tm_mission_info_list GetDataFromMissionScript(string mission)
		{
			// Uses string ==, so the match is ordinal and case-sensitive.
			var item = Array.Find(items, i => i.mission_script == mission);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_mission_info_list>(obj);
		}

		#endregion
	}

	public class tm_shop_uranai_info : IMsgPack
	{
		public tm_shop_uranai_info_list[] items;

		public tm_shop_uranai_info_list GetData(int itemTemplateID)
		{
			var item = Array.Find(items, i => i.item_template_id == itemTemplateID);
			return (item);
		}

		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_shop_uranai_info_list>(obj);
		}

		#endregion
	}

#endregion

}
