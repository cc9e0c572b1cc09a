/*
 * Request for "quest/QuestStart" holding a single integer, QUEST_CN, that the caller sets. Nothing
 * else is added to ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestQuestStart : ReqBase{

		//============================================================
		public ReqQuestQuestStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/QuestStart";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Any QUEST_CN value, zero included, passes this override.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
