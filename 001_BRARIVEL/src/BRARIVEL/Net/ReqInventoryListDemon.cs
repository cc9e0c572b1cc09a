/*
 * Request with no fields of its own that names "inventory/ListDemon" and inherits every other
 * behaviour, validity included, from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListDemon : ReqBase{

		//============================================================
		public ReqInventoryListDemon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListDemon";
		}
		//============================================================
	}
}
