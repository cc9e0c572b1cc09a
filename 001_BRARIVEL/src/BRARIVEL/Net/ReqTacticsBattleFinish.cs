/*
 * Request for "tactics/BattleFinish" with the integers TACTICS_ID and LOCATION_NO, the arrays USE,
 * CONT and BROKEN of Tactics types, and a single Quest.DropInfo in DROP.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsBattleFinish : ReqBase{

		//============================================================
		public ReqTacticsBattleFinish() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/BattleFinish";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		public int LOCATION_NO{ get ; set ; }
		/// <summary>
		/// An array of Tactics.ItemUse, unlike the single Quest.ItemUse taken by the battle escape
		/// request.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.ItemUse[] USE{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.DropInfo DROP{ get ; set ; }
		public BRARIVEL.Net.Classes.Tactics.Cont[] CONT{ get ; set ; }
		/// <summary>
		/// An array of Tactics.Broken that stays null if unassigned.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Broken[] BROKEN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the six fields is inspected here.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
