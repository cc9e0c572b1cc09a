/*
 * Request for "user/RecoveryAp" holding two arrays: ITEM_LIST of int and JUNK_LIST of long.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserRecoveryAp : ReqBase{

		//============================================================
		public ReqUserRecoveryAp() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/RecoveryAp";
		}
		//------------------------------------------------------------
		public int[] ITEM_LIST{ get ; set ; }
		/// <summary>
		/// The element type is long, unlike ITEM_LIST. Either list may stay null.
		/// </summary>
		public long[] JUNK_LIST{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Neither array is checked here.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
