/*
 * Declares table wrappers and row types in the Net namespace, following the master-data pattern in
 * which each wrapper turns every unpacked row into one row object. The row types' Parse methods
 * read nothing, so items ends up with one empty object per row. Because the namespace is Net
 * rather than BRARIVEL.Net, ParamManager's name-based type lookup does not resolve these classes.
 */
namespace Net
{
	public class Tm_battle_drop_treasure : IMsgPack
	{
		public Tm_battle_drop_treasure_list[] items;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<Tm_battle_drop_treasure_list>(obj);
		}

		#endregion
	}

	public class Tm_battle_drop_treasure_list : IMsgPack
	{
		#region IMsgPack メンバ

		/// <summary>
		/// Leaves the row untouched, so any field added here stays at its default unless it is read
		/// by index.
		/// </summary>
		public void Parse(object[] obj)
		{
		}

		#endregion
	}

	public class Tm_battle_enemy_placement : IMsgPack
	{
		public Tm_battle_enemy_placement_list[] items;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<Tm_battle_enemy_placement_list>(obj);
		}

		#endregion
	}


	public class Tm_battle_enemy_placement_list : IMsgPack
	{
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
		}

		#endregion
	}

	public class Tm_battle_info : IMsgPack
	{
		public Tm_battle_info_list[] items;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<Tm_battle_info_list>(obj);
		}

		#endregion
	}


	public class Tm_battle_info_list : IMsgPack
	{
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
		}

		#endregion
	}

	public class Tm_battle_type_majin_parts : IMsgPack
	{
		public Tm_battle_type_majin_parts_list[] items;
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
			items = MsgPackHelper.ParseArrayList<Tm_battle_type_majin_parts_list>(obj);
		}

		#endregion
	}

	public class Tm_battle_type_majin_parts_list : IMsgPack
	{
		#region IMsgPack メンバ

		public void Parse(object[] obj)
		{
		}

		#endregion
	}
}
