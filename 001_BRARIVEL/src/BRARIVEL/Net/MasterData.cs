/*
 * Turns rows of game master data, received as MessagePack arrays, into plain objects with public
 * fields. Each row class implements IMsgPack and fills its fields in Parse from fixed positions in
 * an object array. Numbers go through Convert.ToInt32, and text arrives as byte arrays that are
 * decoded as UTF-8. The wrapper classes that hold an items array take a whole table and pass it to
 * MsgPackHelper.ParseArrayList, typed by the matching row class. Because every read is by index, a
 * field's position in Parse must match the column order the server sends.
 */
using MsgPack;
using System;
using System.Text;


namespace BRARIVEL.Net
{
	/// <summary>
	/// One row of 71 columns, indexes 0 to 70, the widest row here. The stats, their _limit
	/// counterparts, the skill ids and the sell and evol item ids are ints. name, desc, the fifteen
	/// part offsets and the three habitats are text.
	/// </summary>
	public class tm_majin_info_list : IMsgPack
	{
		public int majin_template_id;
		public int book_id;
		public string name;
		public string desc;
		public int type;
		public int part01;
		public int part02;
		public int part03;
		public int part04;
		public int part05;
		public int rarity;
		public int waight;
		public int cost;
		public int tribe;
		public int hp;
		public int attack_attr;
		public int attack;
		public int range;
		public int aim;
		public int aimRevise;
		public int defend_attr;
		public int armor;
		public int nerve;
		public int move;
		public int Immunity;
		public int agility;
		public int counter;
		public int hp_limit;
		public int attack_limit;
		public int range_limit;
		public int aim_limit;
		public int aimRevise_limit;
		public int armor_limit;
		public int nerve_limit;
		public int move_limit;
		public int Immunity_limit;
		public int agility_limit;
		public int counter_limit;
		public int weapon_template_id;
		public string part01_offset_x;
		public string part01_offset_y;
		public string part01_offset_z;
		public string part02_offset_x;
		public string part02_offset_y;
		public string part02_offset_z;
		public string part03_offset_x;
		public string part03_offset_y;
		public string part03_offset_z;
		public string part04_offset_x;
		public string part04_offset_y;
		public string part04_offset_z;
		public string part05_offset_x;
		public string part05_offset_y;
		public string part05_offset_z;
		public int skill_id01;
		public int skill_id02;
		public int skill_id03;
		public int lv_limmit;
		public int sell_item_01;
		public int sell_item_02;
		public int sell_item_03;
		public int sell_item_04;
		public int sell_item_05;
		public int evol_item_01;
		public int evol_item_02;
		public int evol_item_03;
		public int evol_item_04;
		public int evol_item_05;
		public string habitat_01;
		public string habitat_02;
		public string habitat_03;


		/// <summary>
		/// Reads obj[0] through obj[70] in order and keeps no state besides the fields, so a second
		/// call overwrites every field. A shorter array throws IndexOutOfRangeException partway,
		/// leaving the earlier fields already set, and extra elements are ignored. Convert.ToInt32
		/// turns a null cell into 0, rounds a floating value to the nearest even integer (2.5
		/// becomes 2) and throws OverflowException for numbers outside the int range.
		/// </summary>
		public void Parse(object[] obj)
		{
			majin_template_id = Convert.ToInt32(obj[0]);
			book_id = Convert.ToInt32(obj[1]);
			// The as cast yields null for a cell that is not a byte array, including a plain
			// string or nil, and Encoding.UTF8.GetString then throws ArgumentNullException. An
			// empty byte array gives an empty string.
			name = System.Text.Encoding.UTF8.GetString(obj[2] as byte[]);
			desc = System.Text.Encoding.UTF8.GetString(obj[3] as byte[]);
			type = Convert.ToInt32(obj[4]);
			part01 = Convert.ToInt32(obj[5]);
			part02 = Convert.ToInt32(obj[6]);
			part03 = Convert.ToInt32(obj[7]);
			part04 = Convert.ToInt32(obj[8]);
			part05 = Convert.ToInt32(obj[9]);
			rarity = Convert.ToInt32(obj[10]);
			waight = Convert.ToInt32(obj[11]);
			cost = Convert.ToInt32(obj[12]);
			tribe = Convert.ToInt32(obj[13]);
			hp = Convert.ToInt32(obj[14]);
			attack_attr = Convert.ToInt32(obj[15]);
			attack = Convert.ToInt32(obj[16]);
			range = Convert.ToInt32(obj[17]);
			aim = Convert.ToInt32(obj[18]);
			aimRevise = Convert.ToInt32(obj[19]);
			defend_attr = Convert.ToInt32(obj[20]);
			armor = Convert.ToInt32(obj[21]);
			nerve = Convert.ToInt32(obj[22]);
			move = Convert.ToInt32(obj[23]);
			Immunity = Convert.ToInt32(obj[24]);
			agility = Convert.ToInt32(obj[25]);
			counter = Convert.ToInt32(obj[26]);
			hp_limit = Convert.ToInt32(obj[27]);
			attack_limit = Convert.ToInt32(obj[28]);
			range_limit = Convert.ToInt32(obj[29]);
			aim_limit = Convert.ToInt32(obj[30]);
			aimRevise_limit = Convert.ToInt32(obj[31]);
			armor_limit = Convert.ToInt32(obj[32]);
			nerve_limit = Convert.ToInt32(obj[33]);
			move_limit = Convert.ToInt32(obj[34]);
			Immunity_limit = Convert.ToInt32(obj[35]);
			agility_limit = Convert.ToInt32(obj[36]);
			counter_limit = Convert.ToInt32(obj[37]);
			weapon_template_id = Convert.ToInt32(obj[38]);
			// The fifteen offset cells, three per part from part01 to part05 in x, y, z order
			// across columns 39 to 53, stay as decoded text and are not converted to numbers here.
			part01_offset_x = System.Text.Encoding.UTF8.GetString(obj[39] as byte[]);
			part01_offset_y = System.Text.Encoding.UTF8.GetString(obj[40] as byte[]);
			part01_offset_z = System.Text.Encoding.UTF8.GetString(obj[41] as byte[]);
			part02_offset_x = System.Text.Encoding.UTF8.GetString(obj[42] as byte[]);
			part02_offset_y = System.Text.Encoding.UTF8.GetString(obj[43] as byte[]);
			part02_offset_z = System.Text.Encoding.UTF8.GetString(obj[44] as byte[]);
			part03_offset_x = System.Text.Encoding.UTF8.GetString(obj[45] as byte[]);
			part03_offset_y = System.Text.Encoding.UTF8.GetString(obj[46] as byte[]);
			part03_offset_z = System.Text.Encoding.UTF8.GetString(obj[47] as byte[]);
			part04_offset_x = System.Text.Encoding.UTF8.GetString(obj[48] as byte[]);
			part04_offset_y = System.Text.Encoding.UTF8.GetString(obj[49] as byte[]);
			part04_offset_z = System.Text.Encoding.UTF8.GetString(obj[50] as byte[]);
			part05_offset_x = System.Text.Encoding.UTF8.GetString(obj[51] as byte[]);
			part05_offset_y = System.Text.Encoding.UTF8.GetString(obj[52] as byte[]);
			part05_offset_z = System.Text.Encoding.UTF8.GetString(obj[53] as byte[]);
			// Columns 54 to 67 go back to ints: three skill ids, the level limit, then five sell
			// item ids and five evol item ids, in that order.
			skill_id01 = Convert.ToInt32(obj[54]);
			skill_id02 = Convert.ToInt32(obj[55]);
			skill_id03 = Convert.ToInt32(obj[56]);
			lv_limmit = Convert.ToInt32(obj[57]);
			sell_item_01 = Convert.ToInt32(obj[58]);
			sell_item_02 = Convert.ToInt32(obj[59]);
			sell_item_03 = Convert.ToInt32(obj[60]);
			sell_item_04 = Convert.ToInt32(obj[61]);
			sell_item_05 = Convert.ToInt32(obj[62]);
			evol_item_01 = Convert.ToInt32(obj[63]);
			evol_item_02 = Convert.ToInt32(obj[64]);
			evol_item_03 = Convert.ToInt32(obj[65]);
			evol_item_04 = Convert.ToInt32(obj[66]);
			evol_item_05 = Convert.ToInt32(obj[67]);
			// The last three columns, 68 to 70, are text again, so the row needs at least 71
			// elements to parse completely.
			habitat_01 = System.Text.Encoding.UTF8.GetString(obj[68] as byte[]);
			habitat_02 = System.Text.Encoding.UTF8.GetString(obj[69] as byte[]);
			habitat_03 = System.Text.Encoding.UTF8.GetString(obj[70] as byte[]);
		}
	}

	/// <summary>
	/// Two-column row with level at index 0 and exp at index 1.
	/// </summary>
	public class tm_majin_levelup_info_list : IMsgPack
	{
		public int level;
		public int exp;

		public void Parse(object[] obj)
		{
			// Each value is converted on its own, so an array with one element throws only after
			// level has already been set.
			level = Convert.ToInt32(obj[0]);
			exp = Convert.ToInt32(obj[1]);
		}
	}

	/// <summary>
	/// Row of 44 columns, indexes 0 to 43, with no text column, so every cell goes through
	/// Convert.ToInt32. The stat block matches tm_majin_info_list but starts at index 7 instead of
	/// 14, because type and book_id come first and name, desc and the part ids are absent. A single
	/// sell_item plus sell_item_num take the place of the five sell item columns.
	/// </summary>
	public class tm_majin_part_info_list : IMsgPack
	{
		public int part_template_id;
		public int type;
		public int book_id;
		public int rarity;
		public int waight;
		public int cost;
		public int tribe;
		public int hp;
		public int attack_attr;
		public int attack;
		public int range;
		public int aim;
		public int aimRevise;
		public int defend_attr;
		public int armor;
		public int nerve;
		public int move;
		public int Immunity;
		public int agility;
		public int counter;
		public int hp_limit;
		public int attack_limit;
		public int range_limit;
		public int aim_limit;
		public int aimRevise_limit;
		public int armor_limit;
		public int nerve_limit;
		public int move_limit;
		public int Immunity_limit;
		public int agility_limit;
		public int counter_limit;
		public int weapon_template_id;
		public int majin_type;
		public int skill_id01;
		public int skill_id02;
		public int skill_id03;
		public int lv_limmit;
		public int sell_item;
		public int sell_item_num;
		public int evol_item_01;
		public int evol_item_02;
		public int evol_item_03;
		public int evol_item_04;
		public int evol_item_05;

		/// <summary>
		/// A numeric string cell such as "12" still converts to 12 through Convert.ToInt32, while a
		/// byte array cell throws InvalidCastException.
		/// </summary>
		public void Parse(object[] obj)
		{
			part_template_id = Convert.ToInt32(obj[0]);
			type = Convert.ToInt32(obj[1]);
			book_id = Convert.ToInt32(obj[2]);
			rarity = Convert.ToInt32(obj[3]);
			waight = Convert.ToInt32(obj[4]);
			cost = Convert.ToInt32(obj[5]);
			tribe = Convert.ToInt32(obj[6]);
			hp = Convert.ToInt32(obj[7]);
			attack_attr = Convert.ToInt32(obj[8]);
			attack = Convert.ToInt32(obj[9]);
			range = Convert.ToInt32(obj[10]);
			aim = Convert.ToInt32(obj[11]);
			aimRevise = Convert.ToInt32(obj[12]);
			defend_attr = Convert.ToInt32(obj[13]);
			armor = Convert.ToInt32(obj[14]);
			nerve = Convert.ToInt32(obj[15]);
			move = Convert.ToInt32(obj[16]);
			Immunity = Convert.ToInt32(obj[17]);
			agility = Convert.ToInt32(obj[18]);
			counter = Convert.ToInt32(obj[19]);
			hp_limit = Convert.ToInt32(obj[20]);
			attack_limit = Convert.ToInt32(obj[21]);
			range_limit = Convert.ToInt32(obj[22]);
			aim_limit = Convert.ToInt32(obj[23]);
			aimRevise_limit = Convert.ToInt32(obj[24]);
			armor_limit = Convert.ToInt32(obj[25]);
			nerve_limit = Convert.ToInt32(obj[26]);
			move_limit = Convert.ToInt32(obj[27]);
			Immunity_limit = Convert.ToInt32(obj[28]);
			agility_limit = Convert.ToInt32(obj[29]);
			counter_limit = Convert.ToInt32(obj[30]);
			weapon_template_id = Convert.ToInt32(obj[31]);
			majin_type = Convert.ToInt32(obj[32]);
			skill_id01 = Convert.ToInt32(obj[33]);
			skill_id02 = Convert.ToInt32(obj[34]);
			skill_id03 = Convert.ToInt32(obj[35]);
			lv_limmit = Convert.ToInt32(obj[36]);
			sell_item = Convert.ToInt32(obj[37]);
			sell_item_num = Convert.ToInt32(obj[38]);
			evol_item_01 = Convert.ToInt32(obj[39]);
			evol_item_02 = Convert.ToInt32(obj[40]);
			evol_item_03 = Convert.ToInt32(obj[41]);
			evol_item_04 = Convert.ToInt32(obj[42]);
			evol_item_05 = Convert.ToInt32(obj[43]);
		}
	}
	/// <summary>
	/// Table wrapper: the whole outer array goes to MsgPackHelper.ParseArrayList and its result
	/// replaces items. Every other wrapper in this file follows the same one-line pattern with its
	/// own row type.
	/// </summary>
	public class tm_majin_weapon_info : IMsgPack
	{
		/// <summary>
		/// Null until Parse runs; each Parse call replaces the array rather than appending to it.
		/// </summary>
		public tm_majin_weapon_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_majin_weapon_info_list>(obj);
		}
	}

	/// <summary>
	/// Five columns. attack_id is read as an int here, unlike the text attack_id of
	/// tm_weapon_level_info_list.
	/// </summary>
	public class tm_majin_weapon_info_list : IMsgPack
	{
		public int weapon_template_id;
		public string name;
		public int attack_id;
		public int armor;
		public int armor_limit;

		public void Parse(object[] obj)
		{
			weapon_template_id = Convert.ToInt32(obj[0]);
			name = System.Text.Encoding.UTF8.GetString(obj[1] as byte[]);
			attack_id = Convert.ToInt32(obj[2]);
			armor = Convert.ToInt32(obj[3]);
			armor_limit = Convert.ToInt32(obj[4]);
		}
	}


	public class tm_medal_info : IMsgPack
	{
		public tm_medal_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_medal_info_list>(obj);
		}
	}

	/// <summary>
	/// Eight columns. icon and description, at indexes 1 and 5, are the only text cells, so the int
	/// and text reads interleave instead of being grouped.
	/// </summary>
	public class tm_medal_info_list : IMsgPack
	{
		public int medal_id;
		public string icon;
		public int reach;
		public int target;
		public int item_id;
		public string description;
		public int item_num;
		public int rarity;

		public void Parse(object[] obj)
		{
			medal_id = Convert.ToInt32(obj[0]);
			icon = System.Text.Encoding.UTF8.GetString(obj[1] as byte[]);
			reach = Convert.ToInt32(obj[2]);
			target = Convert.ToInt32(obj[3]);
			item_id = Convert.ToInt32(obj[4]);
			description = System.Text.Encoding.UTF8.GetString(obj[5] as byte[]);
			item_num = Convert.ToInt32(obj[6]);
			rarity = Convert.ToInt32(obj[7]);
		}
	}


	/// <summary>
	/// Row of 19 columns, indexes 0 to 18. name, detail and mission_script are text and the rest
	/// are ints, with is_free also stored as an int.
	/// </summary>
	public class tm_mission_info_list : IMsgPack
	{
		public int mission_template_id;
		public int type;
		public int chapter;
		public int section;
		public string name;
		public string detail;
		public int difficulty;
		public int fare;
		public int majin_id_01;
		public int majin_id_02;
		public int majin_id_03;
		public int reward_money;
		public int exp;
		public int reward_item_01;
		public int reward_item_02;
		public int reward_item_03;
		public string mission_script;
		public int spot_id;
		public int is_free;

		public void Parse(object[] obj)
		{
			// type, chapter and section come before the text name, which puts name at index 4.
			mission_template_id = Convert.ToInt32(obj[0]);
			type = Convert.ToInt32(obj[1]);
			chapter = Convert.ToInt32(obj[2]);
			section = Convert.ToInt32(obj[3]);
			name = System.Text.Encoding.UTF8.GetString(obj[4] as byte[]);
			detail = System.Text.Encoding.UTF8.GetString(obj[5] as byte[]);
			difficulty = Convert.ToInt32(obj[6]);
			fare = Convert.ToInt32(obj[7]);
			majin_id_01 = Convert.ToInt32(obj[8]);
			majin_id_02 = Convert.ToInt32(obj[9]);
			majin_id_03 = Convert.ToInt32(obj[10]);
			reward_money = Convert.ToInt32(obj[11]);
			exp = Convert.ToInt32(obj[12]);
			reward_item_01 = Convert.ToInt32(obj[13]);
			reward_item_02 = Convert.ToInt32(obj[14]);
			reward_item_03 = Convert.ToInt32(obj[15]);
			mission_script = System.Text.Encoding.UTF8.GetString(obj[16] as byte[]);
			spot_id = Convert.ToInt32(obj[17]);
			is_free = Convert.ToInt32(obj[18]);
		}
	}
	public class tm_player_info : IMsgPack
	{
		public tm_player_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_player_info_list>(obj);
		}
	}

	/// <summary>
	/// Row of 22 columns. The five text cells come first at indexes 0 to 4, and indexes 5 to 21 are
	/// ints, where counts such as majin_num sit directly before their _max columns.
	/// </summary>
	public class tm_player_info_list : IMsgPack
	{
		public string player_name;
		public string player_code;
		public string alias;
		public string search_code;
		public string one_word;
		public int rank;
		public int exp;
		public int exp_max;
		public int hp_max;
		public int cost_max;
		public int majin_num;
		public int majin_num_max;
		public int friend_num;
		public int friend_num_max;
		public int weapon_num;
		public int weapon_num_max;
		public int item_num;
		public int item_num_max;
		public int sephira;
		public int money;
		public int military_exploits;
		public int scrap_iron;

		public void Parse(object[] obj)
		{
			player_name = System.Text.Encoding.UTF8.GetString(obj[0] as byte[]);
			player_code = System.Text.Encoding.UTF8.GetString(obj[1] as byte[]);
			alias = System.Text.Encoding.UTF8.GetString(obj[2] as byte[]);
			search_code = System.Text.Encoding.UTF8.GetString(obj[3] as byte[]);
			one_word = System.Text.Encoding.UTF8.GetString(obj[4] as byte[]);
			rank = Convert.ToInt32(obj[5]);
			exp = Convert.ToInt32(obj[6]);
			exp_max = Convert.ToInt32(obj[7]);
			hp_max = Convert.ToInt32(obj[8]);
			cost_max = Convert.ToInt32(obj[9]);
			majin_num = Convert.ToInt32(obj[10]);
			majin_num_max = Convert.ToInt32(obj[11]);
			friend_num = Convert.ToInt32(obj[12]);
			friend_num_max = Convert.ToInt32(obj[13]);
			weapon_num = Convert.ToInt32(obj[14]);
			weapon_num_max = Convert.ToInt32(obj[15]);
			item_num = Convert.ToInt32(obj[16]);
			item_num_max = Convert.ToInt32(obj[17]);
			sephira = Convert.ToInt32(obj[18]);
			money = Convert.ToInt32(obj[19]);
			military_exploits = Convert.ToInt32(obj[20]);
			scrap_iron = Convert.ToInt32(obj[21]);
		}
	}
	public class tm_shop_info : IMsgPack
	{
		public tm_shop_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_shop_info_list>(obj);
		}
	}

	public class tm_shop_info_list : IMsgPack
	{
		public int item_template_id;
		public int category;
		public int stock;

		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToInt32(obj[0]);
			category = Convert.ToInt32(obj[1]);
			stock = Convert.ToInt32(obj[2]);
		}
	}
	/// <summary>
	/// Three columns: one int id, then description and cmd as UTF-8 text, so both of those cells
	/// must be byte arrays.
	/// </summary>
	public class tm_shop_uranai_info_list : IMsgPack
	{
		public int item_template_id;
		public string description;
		public string cmd;

		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToInt32(obj[0]);
			description = System.Text.Encoding.UTF8.GetString(obj[1] as byte[]);
			cmd = System.Text.Encoding.UTF8.GetString(obj[2] as byte[]);
		}
	}


	public class tm_weapon_buy_info : IMsgPack
	{
		public tm_weapon_buy_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_weapon_buy_info_list>(obj);
		}
	}

	/// <summary>
	/// Seven int columns. item and item_id are separate values read from indexes 3 and 4.
	/// </summary>
	public class tm_weapon_buy_info_list : IMsgPack
	{
		public int weapon_id;
		public int lv;
		public int price;
		public int item;
		public int item_id;
		public int stock;
		public int develop_flag;

		public void Parse(object[] obj)
		{
			weapon_id = Convert.ToInt32(obj[0]);
			lv = Convert.ToInt32(obj[1]);
			price = Convert.ToInt32(obj[2]);
			item = Convert.ToInt32(obj[3]);
			item_id = Convert.ToInt32(obj[4]);
			stock = Convert.ToInt32(obj[5]);
			develop_flag = Convert.ToInt32(obj[6]);
		}
	}

	public class tm_weapon_develop_info : IMsgPack
	{
		public tm_weapon_develop_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_weapon_develop_info_list>(obj);
		}
	}

	/// <summary>
	/// Nine columns with desc at index 3 as the only text. precondition_id comes last at index 8.
	/// </summary>
	public class tm_weapon_develop_info_list : IMsgPack
	{
		public int condition_id;
		public int weapon_id;
		public int lv;
		public string desc;
		public int price;
		public int item;
		public int item_id;
		public int sephira;
		public int precondition_id;

		public void Parse(object[] obj)
		{
			condition_id = Convert.ToInt32(obj[0]);
			weapon_id = Convert.ToInt32(obj[1]);
			lv = Convert.ToInt32(obj[2]);
			desc = System.Text.Encoding.UTF8.GetString(obj[3] as byte[]);
			price = Convert.ToInt32(obj[4]);
			item = Convert.ToInt32(obj[5]);
			item_id = Convert.ToInt32(obj[6]);
			sephira = Convert.ToInt32(obj[7]);
			precondition_id = Convert.ToInt32(obj[8]);
		}
	}
	public class tm_weapon_info : IMsgPack
	{
		public tm_weapon_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_weapon_info_list>(obj);
		}
	}

	/// <summary>
	/// Row of 11 columns mixing ints and text. name, desc, country, year and furigana are decoded
	/// strings, so year stays text rather than a number.
	/// </summary>
	public class tm_weapon_info_list : IMsgPack
	{
		public int weapon_id;
		public int book_id;
		public string name;
		public string desc;
		public int type;
		public string country;
		public string year;
		public int rarity;
		public string furigana;
		public int grand;
		public int sky;

		public void Parse(object[] obj)
		{
			weapon_id = Convert.ToInt32(obj[0]);
			book_id = Convert.ToInt32(obj[1]);
			name = System.Text.Encoding.UTF8.GetString(obj[2] as byte[]);
			desc = System.Text.Encoding.UTF8.GetString(obj[3] as byte[]);
			type = Convert.ToInt32(obj[4]);
			country = System.Text.Encoding.UTF8.GetString(obj[5] as byte[]);
			year = System.Text.Encoding.UTF8.GetString(obj[6] as byte[]);
			rarity = Convert.ToInt32(obj[7]);
			furigana = System.Text.Encoding.UTF8.GetString(obj[8] as byte[]);
			grand = Convert.ToInt32(obj[9]);
			sky = Convert.ToInt32(obj[10]);
		}
	}


	public class tm_weapon_level_info : IMsgPack
	{
		public tm_weapon_level_info_list[] items;

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<tm_weapon_level_info_list>(obj);
		}
	}

	/// <summary>
	/// Row of 11 columns. attack_id, repair_end_time and repair_time, at indexes 5 to 7, are kept
	/// as text, so each of those cells must be a byte array.
	/// </summary>
	public class tm_weapon_level_info_list : IMsgPack
	{
		public int weapon_id;
		public int lv;
		public int cost;
		public int hp;
		public int armor;
		public string attack_id;
		public string repair_end_time;
		public string repair_time;
		public int skill_id;
		public int sale_value;
		public int sale_item;

		public void Parse(object[] obj)
		{
			weapon_id = Convert.ToInt32(obj[0]);
			lv = Convert.ToInt32(obj[1]);
			cost = Convert.ToInt32(obj[2]);
			hp = Convert.ToInt32(obj[3]);
			armor = Convert.ToInt32(obj[4]);
			attack_id = System.Text.Encoding.UTF8.GetString(obj[5] as byte[]);
			repair_end_time = System.Text.Encoding.UTF8.GetString(obj[6] as byte[]);
			repair_time = System.Text.Encoding.UTF8.GetString(obj[7] as byte[]);
			skill_id = Convert.ToInt32(obj[8]);
			sale_value = Convert.ToInt32(obj[9]);
			sale_item = Convert.ToInt32(obj[10]);
		}
	}
}
