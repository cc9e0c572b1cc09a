/*
 * Request for "inventory/ForgeDemon" holding a long DEMON_ID and a long array MATERIAL_LIST.
 * Besides naming the call, it only defers validity to ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryForgeDemon : ReqBase{

		//============================================================
		public ReqInventoryForgeDemon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ForgeDemon";
		}
		//------------------------------------------------------------
		public long DEMON_ID{ get ; set ; }
		/// <summary>
		/// Stays null when unset; nothing here substitutes an empty array.
		/// </summary>
		public long[] MATERIAL_LIST{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// MATERIAL_LIST may be empty or repeat an id and still pass.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
