/*
 * Request for "inventory/RepairWeapon" that carries a Repair array in REPAIR. The caller fills it,
 * and the class adds no processing of its own.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryRepairWeapon : ReqBase{

		//============================================================
		public ReqInventoryRepairWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/RepairWeapon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Repair[] REPAIR{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// REPAIR is neither null-checked nor length-checked, so only the base result decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
