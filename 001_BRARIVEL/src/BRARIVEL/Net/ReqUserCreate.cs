/*
 * Request for "user/Create" that returns true from IsIgnoreSession and holds an integer PLATFORM
 * and a string GUID supplied by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserCreate : ReqBase{

		//============================================================
		public ReqUserCreate() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/Create";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public int PLATFORM{ get ; set ; }
		/// <summary>
		/// Null unless assigned. No format check is made on it here.
		/// </summary>
		public string GUID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Validity is the base result alone.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
