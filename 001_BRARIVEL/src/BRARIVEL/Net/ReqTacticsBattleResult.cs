/*
 * Request for "tactics/BattleResult" carrying two integers, TACTICS_ID and LOCATION_NO, and no
 * other data.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsBattleResult : ReqBase{

		//============================================================
		public ReqTacticsBattleResult() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/BattleResult";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// Zero when the caller leaves it unset. No range is enforced here.
		/// </summary>
		public int LOCATION_NO{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity equals the base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
