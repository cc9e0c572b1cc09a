/*
 * Player rank table: each Rank row gives an EXP figure plus the deck capacity, battle LIFE,
 * friend, demon and weapon limits and AP maximum for that rank.
 */
namespace BRARIVEL.Net.Master
{
	using System;


	public class MstUser : MasterDataMember
	{
		public string VER { get; set; }

		public MstUser.Rank[] RANK { get; set; }

		/// <summary>
		/// Returns the first row whose RANK equals iRank, or null when none does; Array.Find throws
		/// if RANK is null.
		/// </summary>
		public MstUser.Rank GetRankInfoFromRank(int iRank)
		{
			return Array.Find<MstUser.Rank>(RANK, (MstUser.Rank data) => {
				return data.RANK == iRank;
			});
		}

		public class Rank
		{
			public int RANK { get; set; }

			public int EXP { get; set; }

			public MstUser.Deck DECK { get; set; }

			public MstUser.Battle BATTLE { get; set; }

			public MstUser.Limit FRIEND { get; set; }

			public MstUser.Limit DEMON { get; set; }

			public MstUser.Limit WEAPON { get; set; }

			public MstUser.Ap AP { get; set; }
		}

		public class Deck
		{
			public int CAPACITY { get; set; }
		}

		public class Battle
		{
			public int LIFE { get; set; }
		}

		public class Limit
		{
			public int LIMIT { get; set; }
		}

		public class Ap
		{
			public int MAX { get; set; }
		}
	}
}
