/*
 * Maps the bonus block of a server response onto typed objects. DROP and REWARD each split gained
 * entries into six category arrays, and EXP carries rank and tactics experience figures. Parse
 * only deserializes through LitJson, and this class does not override ApplyToLocal.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のBONUS情報
	/// </summary>
	public class ResBonus : ResponseBase
	{
		
		public BonusItem DROP { get; set; }
		public BonusItem REWARD { get; set; }
		public Exp EXP { get; set; }


        public ResBonus() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResBonus>( json );
		}
		#endregion


		#region Class Define
		public class Exp
        {
			public ExpInfo RANK { get; set; }
			public ExpInfo TACTICS { get; set; }

			public class ExpInfo
	        {
				public int EXP { get; set; }
				public int POWER { get; set; }
				public int BEFORE { get; set; }
			}
		}

		public class BonusCatarogItem
        {
			public int CN { get; set; }
			public int COUNT { get; set; }
			public BonusInfo BONUS { get; set; }

			public class BonusInfo
	        {
				public int POWER { get; set; }
				public int BEFORE { get; set; }
			}
		}

		/// <summary>
		/// A category whose key is absent from the JSON leaves its array null, so readers must
		/// null-check before iterating.
		/// </summary>
		public class BonusItem
        {
			public BonusCatarogItem[] ITEM { get; set; }
			public BonusCatarogItem[] DEMON { get; set; }
			public BonusCatarogItem[] PARTS { get; set; }
			public BonusCatarogItem[] WEAPONS { get; set; }
			public BonusCatarogItem[] JUNK { get; set; }
			public BonusCatarogItem[] MATERIAL { get; set; }
		}

		#endregion

	}
}}
