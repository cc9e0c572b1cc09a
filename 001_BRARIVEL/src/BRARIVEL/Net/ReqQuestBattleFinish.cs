/*
 * Request for "quest/BattleFinish" carrying three integers (QUEST_CN, SECTION_NO and BATTLE_NO)
 * plus three single objects from the Quest classes: USE, BROKEN and DROP.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestBattleFinish : ReqBase{

		//============================================================
		public ReqQuestBattleFinish() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/BattleFinish";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }
		public int SECTION_NO{ get ; set ; }
		public int BATTLE_NO{ get ; set ; }
		/// <summary>
		/// USE, BROKEN and DROP are single objects, not arrays, and each stays null unless
		/// assigned.
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.ItemUse USE{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.Broken BROKEN{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.DropInfo DROP{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the six fields is checked; the base result alone decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
