namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Gacha master table: the basic draws and the step-up draws.
	/// </summary>
	public class MstGacha : MasterDataMember
	{
		public string VER { get; set; }

		public MstGacha.Basic[] BASIC { get; set; }

		public MstGacha.Stepup[] STEPUP { get; set; }

		public MstGacha.Stepup GetStepupDataFromCN(int cn)
		{
			return Array.Find<MstGacha.Stepup>(this.STEPUP, (MstGacha.Stepup i) => {
				return i.CN == cn;
			});
		}

		public class Basic
		{
			public int CN { get; set; }

			public int TYPE { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public string URL { get; set; }

			public string BANNER { get; set; }

			public MstGacha.BasicPrice PRICE { get; set; }
		}

		/// <summary>
		/// CNs for MstPrice lookups, for one draw and for ten.
		/// </summary>
		public class BasicPrice
		{
			public int PRICE_1 { get; set; }

			public int PRICE_10 { get; set; }
		}

		public class Stepup
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public string URL { get; set; }

			public string BANNER { get; set; }

			public MstGacha.StepupPrice PRICE { get; set; }

			/// <summary>
			/// The step's progress ID in the step-up lot, and the demon the step shows.
			/// </summary>
			public int Progress { get; set; }

			public int MajinID { get; set; }
		}

		/// <summary>
		/// CNs for MstPrice lookups, for the first draw and for each redraw.
		/// </summary>
		public class StepupPrice
		{
			public int FIRST { get; set; }

			public int CONTINUE { get; set; }
		}
	}
}
