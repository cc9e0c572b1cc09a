/*
 * Request for "tactics/QuestResult" carrying one integer, TACTICS_ID, the same shape as the
 * tactics give-up request.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsQuestResult : ReqBase{

		//============================================================
		public ReqTacticsQuestResult() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/QuestResult";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No check is made on TACTICS_ID; the base verdict is returned unchanged.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
