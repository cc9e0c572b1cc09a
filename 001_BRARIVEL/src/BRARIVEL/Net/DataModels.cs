/*
 * Holds positional row types for several master-data tables. Each class turns one unpacked
 * MessagePack row, given as an object array, into typed fields. Integers go through
 * Convert.ToInt32, and strings arrive as raw bytes decoded as UTF-8, so the field order in each
 * Parse must match the column order in the packed data exactly. A wrapper class parses a whole
 * table by handing each row to its row type through MsgPackHelper.ParseArrayList.
 */
using System;
namespace BRARIVEL.Net
{
#region Masterdatas

#region ◯tm_coop_mission

	public class tm_coop_mission_list : IMsgPack
	{
		public int    template_id;
		public string title;
		public int    rank;
		public int    majin_id_01;
		public int    majin_id_02;
		public int    majin_id_03;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			// A row shorter than six elements throws IndexOutOfRangeException. A null integer
			// column becomes 0 through Convert.ToInt32, while a string column that is not a byte
			// array fails the cast.
			template_id = Convert.ToInt32(obj[0]);
			title = System.Text.Encoding.UTF8.GetString((byte[])obj[1]);
			rank = Convert.ToInt32(obj[2]);
			majin_id_01 = Convert.ToInt32(obj[3]);
			majin_id_02 = Convert.ToInt32(obj[4]);
			majin_id_03 = Convert.ToInt32(obj[5]);
		}

		#endregion
	}
#endregion
#region ◯tm_coop_mission_location

	public class tm_coop_mission_location : IMsgPack
	{
		/// <summary>
		/// Filled only by Parse, so it stays null until then.
		/// </summary>
		public tm_coop_mission_location_list[] items;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_coop_mission_location_list>(obj);
		}

		#endregion
	}

	public class tm_coop_mission_location_list : IMsgPack
	{
		public int    template_id;
		public string name;
		public string detail;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			template_id = Convert.ToInt32(obj[0]);
			name = System.Text.Encoding.UTF8.GetString((byte[])obj[1]);
			detail = System.Text.Encoding.UTF8.GetString((byte[])obj[2]);
		}

		#endregion
	}
#endregion
#region ◯tm_gacha_info

	public class tm_gacha_info_list : IMsgPack
	{
		public int    item_template_id;
		public string gacha_name;
		public string gacha_info;
		public int    rank;
		public int    payment_price;
		public int    game_price;
		public int    friend_price;
		public string banner;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			// The banner at position 7 is the last column read, so rows need at least eight
			// elements; any extra trailing elements are ignored.
			item_template_id = Convert.ToInt32(obj[0]);
			gacha_name = System.Text.Encoding.UTF8.GetString((byte[])obj[1]);
			gacha_info = System.Text.Encoding.UTF8.GetString((byte[])obj[2]);
			rank = Convert.ToInt32(obj[3]);
			payment_price = Convert.ToInt32(obj[4]);
			game_price = Convert.ToInt32(obj[5]);
			friend_price = Convert.ToInt32(obj[6]);
			banner = System.Text.Encoding.UTF8.GetString((byte[])obj[7]);
		}

		#endregion
	}
#endregion
#region ◯tm_gacha_lineup_info

	public class tm_gacha_lineup_info_list : IMsgPack
	{
		public int gacha_template_id;
		public int majin_template_id;
		public int rate;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			gacha_template_id = Convert.ToInt32(obj[0]);
			majin_template_id = Convert.ToInt32(obj[1]);
			// Here rate is a relative weight: tm_gacha_lineup_info.GetLot sums it over all rows
			// that share a gacha_template_id and draws in proportion to it.
			rate = Convert.ToInt32(obj[2]);
		}

		#endregion
	}
#endregion
#region ◯tm_item_info

	public class tm_item_info_list : IMsgPack
	{
		public int    item_template_id;
		public string item_name;
		public int    price;
		public int    type;
		public string description;
		public string icon_name;
		public int    item_value0;
		public int    item_value1;
		public int    rarity;
		public string item_furigana;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			// Ten columns are read, with strings at positions 1, 4, 5 and 9 and integers
			// everywhere else, so changing a column type means changing both the field and its
			// conversion here.
			item_template_id = Convert.ToInt32(obj[0]);
			item_name = System.Text.Encoding.UTF8.GetString((byte[])obj[1]);
			price = Convert.ToInt32(obj[2]);
			type = Convert.ToInt32(obj[3]);
			description = System.Text.Encoding.UTF8.GetString((byte[])obj[4]);
			icon_name = System.Text.Encoding.UTF8.GetString((byte[])obj[5]);
			item_value0 = Convert.ToInt32(obj[6]);
			item_value1 = Convert.ToInt32(obj[7]);
			rarity = Convert.ToInt32(obj[8]);
			item_furigana = System.Text.Encoding.UTF8.GetString((byte[])obj[9]);
		}

		#endregion
	}
#endregion

#endregion
}
