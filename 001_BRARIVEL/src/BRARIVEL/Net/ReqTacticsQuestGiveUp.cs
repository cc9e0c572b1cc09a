/*
 * Request for "tactics/QuestGiveUp" whose only field is the integer TACTICS_ID, set by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsQuestGiveUp : ReqBase{

		//============================================================
		public ReqTacticsQuestGiveUp() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/QuestGiveUp";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// TACTICS_ID is not checked, so zero passes. Validity is exactly the base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
