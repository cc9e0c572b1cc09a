/*
 * Parameterless request whose only override is ApiName, returning "inventory/" with a trailing
 * slash and leaving validity to ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventory : ReqBase{

		//============================================================
		public ReqInventory() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/";
		}
		//============================================================
	}
}
