/*
 * Request with no fields that names "notice/List". Every other behaviour, including validity, is
 * inherited from ReqBase.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqNoticeList : ReqBase{

		//============================================================
		public ReqNoticeList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "notice/List";
		}
		//============================================================
	}
}
