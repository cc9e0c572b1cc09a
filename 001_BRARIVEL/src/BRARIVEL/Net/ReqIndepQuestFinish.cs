/*
 * Request for the "indep/QuestFinish" call, holding one integer, QUEST_CN, which the caller sets
 * through its public setter.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqIndepQuestFinish : ReqBase{

		//============================================================
		public ReqIndepQuestFinish() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "indep/QuestFinish";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity is whatever the base check returns. This override adds no condition, so any
			// QUEST_CN value, zero included, passes.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
