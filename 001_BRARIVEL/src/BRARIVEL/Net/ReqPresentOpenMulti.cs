/*
 * Request for "present/OpenMulti" holding an integer LIMIT and an int array EXCL, both set by the
 * caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqPresentOpenMulti : ReqBase{

		//============================================================
		public ReqPresentOpenMulti() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "present/OpenMulti";
		}
		//------------------------------------------------------------
		public int LIMIT{ get ; set ; }
		/// <summary>
		/// Stays null if never assigned; this class does not replace it with an empty array.
		/// </summary>
		public int[] EXCL{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Neither LIMIT nor EXCL is checked here.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
