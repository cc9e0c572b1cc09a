/*
 * Fieldless request naming "tutorial/List". It adds nothing else to ReqBase, whose validity rules
 * apply unchanged.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqTutorialList : ReqBase{

		//============================================================
		public ReqTutorialList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tutorial/List";
		}
		//============================================================
	}
}
