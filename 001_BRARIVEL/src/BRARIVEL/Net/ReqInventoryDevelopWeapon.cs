/*
 * Request for "inventory/DevelopWeapon" that pairs two integers, WEAPON_CN and ADV_WEAPON_CN, both
 * set by the caller. No code here links or checks them.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryDevelopWeapon : ReqBase{

		//============================================================
		public ReqInventoryDevelopWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/DevelopWeapon";
		}
		//------------------------------------------------------------
		public int WEAPON_CN{ get ; set ; }
		/// <summary>
		/// Defaults to zero, like WEAPON_CN, when left unset.
		/// </summary>
		public int ADV_WEAPON_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Passes through the base result, so equal or zero values for the two integers are not
			// rejected.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
