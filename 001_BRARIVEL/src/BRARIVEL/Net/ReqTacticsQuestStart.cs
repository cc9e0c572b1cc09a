/*
 * Request for "tactics/QuestStart" holding an integer TACTICS_ID and a Tactics.Member array in
 * MEMBER that the caller fills in.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsQuestStart : ReqBase{

		//============================================================
		public ReqTacticsQuestStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/QuestStart";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		/// <summary>
		/// Null unless assigned. No length rule is applied here.
		/// </summary>
		public BRARIVEL.Net.Classes.Tactics.Member[] MEMBER{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Neither field is inspected by this override.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
