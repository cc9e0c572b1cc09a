/*
 * Request for "inventory/CreateWeapon" whose payload is a CollectCount array named WEAPON, set by
 * the caller. There is no logic beyond naming the call.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryCreateWeapon : ReqBase{

		//============================================================
		public ReqInventoryCreateWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/CreateWeapon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.CollectCount[] WEAPON{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Neither a null nor an empty WEAPON array is rejected here; the result is only the
			// base check.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
