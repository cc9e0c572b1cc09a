/*
 * Request for "quest/BattleGiveUp" with the same three integers and the USE and BROKEN objects as
 * the quest battle finish request, but without DROP.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestBattleGiveUp : ReqBase{

		//============================================================
		public ReqQuestBattleGiveUp() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/BattleGiveUp";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }
		public int SECTION_NO{ get ; set ; }
		public int BATTLE_NO{ get ; set ; }
		/// <summary>
		/// A single Quest.ItemUse object, null until assigned.
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.ItemUse USE{ get ; set ; }
		public BRARIVEL.Net.Classes.Quest.Broken BROKEN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity is the base result, so USE and BROKEN may be null.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
