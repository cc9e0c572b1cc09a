/*
 * Request for "inventory/VendWeapon" whose WEAPON property uses the same Weapon element type as
 * the custody-weapon request, under a different call name.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryVendWeapon : ReqBase{

		//============================================================
		public ReqInventoryVendWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/VendWeapon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Weapon[] WEAPON{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// The base verdict is returned as is, so WEAPON may be null or empty.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
