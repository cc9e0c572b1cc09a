/*
 * Fieldless request for "terminology/List". Besides ApiName, it overrides IsIgnoreSession to
 * return true unconditionally, and validity stays with ReqBase.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqTerminologyList : ReqBase{

		//============================================================
		public ReqTerminologyList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "terminology/List";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//============================================================
	}
}
