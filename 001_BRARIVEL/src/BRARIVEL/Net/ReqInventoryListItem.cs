/*
 * Fieldless request whose only override, ApiName, returns "inventory/ListItem". Validity and all
 * other behaviour stay with ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListItem : ReqBase{

		//============================================================
		public ReqInventoryListItem() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListItem";
		}
		//============================================================
	}
}
