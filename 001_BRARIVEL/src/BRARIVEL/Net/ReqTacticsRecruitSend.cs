/*
 * Request for "tactics/RecruitSend" holding an integer TACTICS_ID and RECRUIT, an array of
 * Tactics.Recruit entries.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsRecruitSend : ReqBase{

		//============================================================
		public ReqTacticsRecruitSend() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/RecruitSend";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// An array here, whereas ReqReqruitSend holds one Recruit object.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Recruit[] RECRUIT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// RECRUIT may be null or empty and still pass.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
