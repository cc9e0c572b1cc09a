/*
 * Fieldless request naming "tactics/RecruitList". Every other behaviour, validity included, comes
 * from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsRecruitList : ReqBase{

		//============================================================
		public ReqTacticsRecruitList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/RecruitList";
		}
		//============================================================
	}
}
