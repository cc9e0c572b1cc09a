/*
 * Request for "pvp/BattleFinish" whose only payload is USER, an array of PvP.UserResult entries
 * set by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqPvpBattleFinish : ReqBase{

		//============================================================
		public ReqPvpBattleFinish() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "pvp/BattleFinish";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.PvP.UserResult[] USER{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// USER is not inspected, so a null or empty array passes whenever the base check does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
