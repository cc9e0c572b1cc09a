/*
 * Request for "inventory/ArouseDemon" carrying an array of Arouse entries in AROUSE. It keeps
 * ReqBase's validity rules and adds none of its own.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryArouseDemon : ReqBase{

		//============================================================
		public ReqInventoryArouseDemon() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ArouseDemon";
		}
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Arouse[] AROUSE{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// AROUSE is not inspected, so a null or empty array passes whenever the base check
			// passes.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
