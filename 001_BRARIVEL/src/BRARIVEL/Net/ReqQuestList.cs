/*
 * Fieldless request that names "quest/List" and takes all other behaviour, validity included, from
 * ReqBase.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqQuestList : ReqBase{

		//============================================================
		public ReqQuestList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "quest/List";
		}
		//============================================================
	}
}
