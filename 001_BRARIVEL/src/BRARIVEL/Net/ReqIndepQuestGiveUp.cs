/*
 * Request for "indep/QuestGiveUp", with the same shape as the indep finish and start requests: one
 * settable integer QUEST_CN and no extra logic.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqIndepQuestGiveUp : ReqBase{

		//============================================================
		public ReqIndepQuestGiveUp() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "indep/QuestGiveUp";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Returns the base result unchanged. QUEST_CN is never range-checked, so an unset
			// property simply stays at its default of zero and still passes.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
