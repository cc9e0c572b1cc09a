/*
 * Request for "tactics/QuestFinish" holding an integer TACTICS_ID and a Tactics.Cont array in
 * CONT, the same element type used by the tactics battle finish request.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsQuestFinish : ReqBase{

		//============================================================
		public ReqTacticsQuestFinish() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/QuestFinish";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// Stays null if never assigned.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Cont[] CONT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check runs.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
