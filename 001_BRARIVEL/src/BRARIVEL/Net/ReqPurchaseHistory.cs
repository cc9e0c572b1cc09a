/*
 * Request for "purchase/History" with the integers OFFSET and LIMIT, the same pair carried by the
 * letter and present list requests.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqPurchaseHistory : ReqBase{

		//============================================================
		public ReqPurchaseHistory() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "purchase/History";
		}
		//------------------------------------------------------------
		public int OFFSET{ get ; set ; }
		/// <summary>
		/// Defaults to zero. Nothing here clamps LIMIT or orders it against OFFSET.
		/// </summary>
		public int LIMIT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check applies.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
