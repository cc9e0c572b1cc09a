/*
 * Request with no properties that names "inventory/ListJunk" and takes every other behaviour,
 * validity included, unchanged from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListJunk : ReqBase{

		//============================================================
		public ReqInventoryListJunk() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListJunk";
		}
		//============================================================
	}
}
