/*
 * Request without fields whose sole override returns "inventory/ListWeapon". Everything else,
 * including validity, is inherited from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListWeapon : ReqBase{

		//============================================================
		public ReqInventoryListWeapon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListWeapon";
		}
		//============================================================
	}
}
