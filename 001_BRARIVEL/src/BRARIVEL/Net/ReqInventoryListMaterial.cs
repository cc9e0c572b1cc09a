/*
 * Fieldless request naming "inventory/ListMaterial". ApiName is its only override, so ReqBase
 * alone decides whether it is valid.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListMaterial : ReqBase{

		//============================================================
		public ReqInventoryListMaterial() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListMaterial";
		}
		//============================================================
	}
}
