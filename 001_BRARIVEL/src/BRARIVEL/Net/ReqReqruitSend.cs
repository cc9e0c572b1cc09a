/*
 * Request returning "ReqruitSend" from ApiName, with the same two fields as ReqReqruitList: an
 * integer TACTICS_ID and one Tactics.Recruit object.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqReqruitSend : ReqBase{

		//============================================================
		public ReqReqruitSend() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "ReqruitSend";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// A single object here, whereas the tactics/RecruitSend request holds a Recruit array.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Recruit RECRUIT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check decides validity.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
