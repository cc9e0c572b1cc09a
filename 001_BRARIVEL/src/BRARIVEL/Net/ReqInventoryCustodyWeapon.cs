/*
 * Request for "inventory/CustodyWeapon", holding a Weapon array in WEAPON. The same Weapon element
 * type is used by the vend-weapon request.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryCustodyWeapon : ReqBase{

		//============================================================
		public ReqInventoryCustodyWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/CustodyWeapon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Weapon[] WEAPON{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No check on WEAPON is made here, so validity depends on the base class alone, even
			// for a null array.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
