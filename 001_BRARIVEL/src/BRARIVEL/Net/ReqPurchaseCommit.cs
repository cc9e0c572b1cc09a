/*
 * Request for "purchase/Commit" grouping two integers (PURCHASE_CN and PURCHASE_PLATFORM) with two
 * strings (PURCHASE_RECEIPT and ENCODE_SIGNATURE), all filled by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqPurchaseCommit : ReqBase{

		//============================================================
		public ReqPurchaseCommit() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "purchase/Commit";
		}
		//------------------------------------------------------------
		public int PURCHASE_CN{ get ; set ; }
		public int PURCHASE_PLATFORM{ get ; set ; }
		/// <summary>
		/// Unset strings stay null. No format or length rule is applied in this class.
		/// </summary>
		public string PURCHASE_RECEIPT{ get ; set ; }
		public string ENCODE_SIGNATURE{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity is decided by the base class alone; none of the four fields is examined.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
