/*
 * Request for "inventory/VendDemon" carrying two independent arrays: DEMON of Vend.Demon and
 * DEMON_PARTS of Vend.DemonParts. Either may be set without the other.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryVendDemon : ReqBase{

		//============================================================
		public ReqInventoryVendDemon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/VendDemon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Vend.Demon[] DEMON{ get ; set ; }
		/// <summary>
		/// If unset, this stays null even when DEMON is filled; no code here requires both arrays.
		/// </summary>
		public BRARIVEL.Net.Classes.Vend.DemonParts[] DEMON_PARTS{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check applies; neither array is inspected.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
