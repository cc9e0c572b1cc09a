namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Battle master table: each battle's talk script and what is shown of its enemy force.
	/// </summary>
	public class MstBattle : MasterDataMember
	{
		public string VER { get; set; }

		public MstBattle.List[] LIST { get; set; }

		public MstBattle.List GetBattleInfo(int cn)
		{
			return Array.Find<MstBattle.List>(this.LIST, (MstBattle.List i) => {
				return i.CN == cn;
			});
		}

		public class List
		{
			public int CN { get; set; }

			/// <summary>
			/// File name under Battle/Scripts/; empty when the battle has no talk.
			/// </summary>
			public string SCENE_SCRIPT { get; set; }

			public MstBattle.Enemy ENEMY { get; set; }

			public MstBattle.Com COM { get; set; }
		}

		public class Enemy
		{
			/// <summary>
			/// Ends in "_" and the element number, e.g. "element_03".
			/// </summary>
			public string ICON_PATH { get; set; }

			public int RANK { get; set; }
		}

		public class Com
		{
			public int DEMON_COUNT { get; set; }
		}
	}
}
