/*
 * Fieldless request naming "shop/List". ApiName is its only override, so validity comes straight
 * from ReqBase.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqShopList : ReqBase{

		//============================================================
		public ReqShopList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "shop/List";
		}
		//============================================================
	}
}
