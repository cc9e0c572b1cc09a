/*
 * Request for "master/List" carrying a string-to-string Dictionary named MASTER that the caller
 * assigns. The class reads none of its entries.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqMasterList : ReqBase{

		//============================================================
		public ReqMasterList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "master/List";
		}
		//------------------------------------------------------------
		public Dictionary<string, string> MASTER{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// MASTER may be null or empty and still pass, because the override returns only the
			// base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
