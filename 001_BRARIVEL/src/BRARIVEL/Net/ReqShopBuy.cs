/*
 * Request for "shop/Buy" whose payload, LIST, is an array of Shop.Buy.List entries supplied by the
 * caller.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqShopBuy : ReqBase{

		//============================================================
		public ReqShopBuy() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "shop/Buy";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Shop.Buy.List[] LIST{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// LIST may be null, empty or hold repeated entries and still pass; only the base check
			// runs.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
