/*
 * Deserializes friends' deck data as a tree: one entry per user ID, each with numbered decks, and
 * each deck listing its demons and weapons. A demon nests a level record and an array of mass
 * entries, and a weapon carries X and Y positions. Parse maps the JSON through LitJson, and
 * nothing is applied locally.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のFRIEND_DECK情報
	/// </summary>
	public class ResFriendDeck : ResponseBase
	{
		
		public List[] LIST { get; set; }


        public ResFriendDeck() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResFriendDeck>( json );
		}
		#endregion


		#region Class Define
		public class List
        {
			public int USER_ID { get; set; }
			public Deck[] DECK { get; set; }
		}

		public class Deck
        {
			public int NO { get; set; }
			public string NAME { get; set; }
			public Demon[] DEMON { get; set; }
			public Weapon[] WEAPON { get; set; }
		}

		public class Demon
        {
			/// <summary>
			/// ID is declared long, so a value above the int range deserializes here but would
			/// overflow if it were copied into an int.
			/// </summary>
			public long ID { get; set; }
			public int CN { get; set; }
			public Level LEVEL { get; set; }
			public Mass[] MASS { get; set; }
			public int EQUIP_JUNK { get; set; }
			public int DISP { get; set; }
		}

		public class Level
        {
			public int EXP { get; set; }
			public int LEVEL { get; set; }
			public int CAP { get; set; }
			public int CAP_BREAK { get; set; }
		}

		public class Mass
        {
			public int CATEGORY { get; set; }
			public int PARTS_CN { get; set; }
		}

		public class Weapon
        {
			public long ID { get; set; }
			public int CN { get; set; }
			public string REPAIR { get; set; }
			public int EQUIP_JUNK { get; set; }
			public int POSITION_X { get; set; }
			public int POSITION_Y { get; set; }
			public int DISP { get; set; }
		}

		#endregion

	}
}}
