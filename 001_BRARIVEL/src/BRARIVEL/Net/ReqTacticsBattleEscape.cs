/*
 * Request for "tactics/BattleEscape" holding the integers TACTICS_ID and LOCATION_NO plus three
 * single objects: USE and BROKEN from the Quest classes, and ESCAPE of type Tactics.Use.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsBattleEscape : ReqBase{

		//============================================================
		public ReqTacticsBattleEscape() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/BattleEscape";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		public int LOCATION_NO{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.ItemUse USE{ get ; set ; }
		/// <summary>
		/// Not an array. This Tactics type sits alongside the Quest types used by USE and BROKEN.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Use ESCAPE{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.Broken BROKEN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No field is checked; the base result decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
