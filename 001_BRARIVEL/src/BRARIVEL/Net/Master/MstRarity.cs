namespace BRARIVEL.Net.Master
{
	using BRARIVEL.Net.Classes;
	using System;


	/// <summary>
	/// Rarity master data: each LIST entry holds display text, STAR and PLUS counts, and a Demon
	/// block with a LEVEL table and forge gradients. The entry methods search that LEVEL table
	/// either for an exact level or for the highest level a given experience total reaches.
	/// </summary>
	public class MstRarity : MasterDataMember
	{
		public string VER { get; set; }

		public MstRarity.List[] LIST { get; set; }

		public MstRarity.List GetListDataFromCN(int cn)
		{
			MstRarity.List list = Array.Find<MstRarity.List>(this.LIST, (MstRarity.List i) => {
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

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public string CAPTION { get; set; }

			public int STAR { get; set; }

			public int PLUS { get; set; }

			public MstRarity.Demon DEMON { get; set; }

			public MstRarity.Level GetDemonDataFromLevel(int level)
			{
				MstRarity.Level level2 = Array.Find<MstRarity.Level>(this.DEMON.LEVEL, (MstRarity.Level i) => {
					return i.LEVEL == level;
				});
				if (level2 == null) {
					return null;
				}
				return level2;
			}

			/// <summary>
			/// Walks LEVEL in stored order, keeping the last entry whose EXP is at most exp and
			/// stopping at the first larger one, so EXP must ascend. With EXP 0, 100, 250, exp 180
			/// gives the second level; exp below the first EXP gives null.
			/// </summary>
			public MstRarity.Level GetDemonDataFromExp(int exp)
			{
				MstRarity.Level level = null;
				foreach (MstRarity.Level level2 in this.DEMON.LEVEL) {
					if (exp < level2.EXP) {
						break;
					}
					level = level2;
				}
				return level;
			}
		}

		public class Demon
		{
			public MstRarity.Level[] LEVEL { get; set; }

			public MstRarity.Forge FORGE { get; set; }
		}

		public class Level
		{
			public int LEVEL { get; set; }

			public int EXP { get; set; }
		}

		public class Forge
		{
			public int LEV_GRAD { get; set; }

			public int MAT_GRAD { get; set; }
		}
	}
}
