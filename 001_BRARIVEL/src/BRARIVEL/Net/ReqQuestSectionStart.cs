/*
 * Request for "quest/SectionStart" carrying QUEST_CN and SECTION_NO. It adds nothing beyond naming
 * the call and holding these values.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqQuestSectionStart : ReqBase{

		//============================================================
		public ReqQuestSectionStart() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/SectionStart";
		}
		//------------------------------------------------------------
		public int QUEST_CN{ get ; set ; }
		/// <summary>
		/// Left at zero if the caller never sets it.
		/// </summary>
		public int SECTION_NO{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity comes from ReqBase alone.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
