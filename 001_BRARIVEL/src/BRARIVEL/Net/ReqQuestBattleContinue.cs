/*
 * Request for "quest/BattleContinue" carrying four integers: QUEST_CN, SECTION_NO, BATTLE_NO and
 * CONTINUE_ITEM_CN. The first three match fields of the quest battle start, finish and give-up
 * requests.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestBattleContinue : ReqBase{

		//============================================================
		public ReqQuestBattleContinue() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/BattleContinue";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }
		public int SECTION_NO{ get ; set ; }
		public int BATTLE_NO{ get ; set ; }
		/// <summary>
		/// Defaults to zero when not set, like the other three integers.
		/// </summary>
		public int CONTINUE_ITEM_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No field is checked, so validity is the base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
