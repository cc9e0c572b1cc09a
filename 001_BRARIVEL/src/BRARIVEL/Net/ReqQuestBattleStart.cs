/*
 * Request for "quest/BattleStart" carrying four integers (QUEST_CN, SECTION_NO, BATTLE_NO and
 * DECK_NO) and no objects or arrays.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestBattleStart : ReqBase{

		//============================================================
		public ReqQuestBattleStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/BattleStart";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }
		public int SECTION_NO{ get ; set ; }
		public int BATTLE_NO{ get ; set ; }
		/// <summary>
		/// Defaults to zero, like the other integers, if left unset.
		/// </summary>
		public int DECK_NO{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the integers is range-checked here.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
