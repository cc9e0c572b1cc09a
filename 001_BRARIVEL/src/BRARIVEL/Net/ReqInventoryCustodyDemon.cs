/*
 * Request for "inventory/CustodyDemon" that carries an array of Custody entries in DEMON and
 * otherwise relies entirely on ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryCustodyDemon : ReqBase{

		//============================================================
		public ReqInventoryCustodyDemon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/CustodyDemon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Custody[] DEMON{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// The DEMON array is left unchecked: null, empty or duplicate entries all pass as long
			// as the base check does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
