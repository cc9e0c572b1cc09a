/*
 * Request for "tactics/QuestEscape" carrying TACTICS_ID, LOCATION_NO and single Quest.ItemUse and
 * Quest.Broken objects: the battle escape fields without ESCAPE.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsQuestEscape : ReqBase{

		//============================================================
		public ReqTacticsQuestEscape() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/QuestEscape";
		}
		//------------------------------------------------------------
		public int TACTICS_ID{ get ; set ; }
		public int LOCATION_NO{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.ItemUse USE{ get ; set ; }
		/// <summary>
		/// A single object, null until assigned.
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Broken BROKEN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity is the base result; no field is inspected.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
