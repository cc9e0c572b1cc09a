/*
 * Request for "tactics/BattleStart" with the integer pair TACTICS_ID and LOCATION_NO, set by the
 * caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsBattleStart : ReqBase{

		//============================================================
		public ReqTacticsBattleStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/BattleStart";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// Defaults to zero, like TACTICS_ID.
		/// </summary>
		public int LOCATION_NO{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Neither integer is checked; only ReqBase decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
