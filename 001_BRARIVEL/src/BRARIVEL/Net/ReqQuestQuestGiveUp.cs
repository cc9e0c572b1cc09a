/*
 * Request for "quest/QuestGiveUp" carrying one integer, QUEST_CN, with the same shape as the indep
 * give-up request under a different call name.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestQuestGiveUp : ReqBase{

		//============================================================
		public ReqQuestQuestGiveUp() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/QuestGiveUp";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// QUEST_CN is not checked, so validity is the base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
