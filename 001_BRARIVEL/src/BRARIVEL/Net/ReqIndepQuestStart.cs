/*
 * Request for "indep/QuestStart" that carries a single integer QUEST_CN. Besides ApiName and
 * IsValid, it adds nothing to ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqIndepQuestStart : ReqBase{

		//============================================================
		public ReqIndepQuestStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "indep/QuestStart";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only ReqBase's verdict matters here. QUEST_CN is not checked, so negative or zero
			// values are accepted.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
