/*
 * Request for "inventory/VendInventory" grouping three arrays (ITEM, JUNK and MATERIAL), each of a
 * matching Vend type. The class only names the call and stores them.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryVendInventory : ReqBase{

		//============================================================
		public ReqInventoryVendInventory() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/VendInventory";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Vend.Item[] ITEM{ get ; set ; }
		/// <summary>
		/// Like ITEM, this stays null if the caller does not assign it.
		/// </summary>
		public BRARIVEL.Net.Classes.Vend.Junk[] JUNK{ get ; set ; }
		/// <summary>
		/// Has the same null default, so any mix of null and filled arrays is accepted.
		/// </summary>
		public BRARIVEL.Net.Classes.Vend.Material[] MATERIAL{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No field is inspected, so the base check alone decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
