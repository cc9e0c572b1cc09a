/*
 * Request for "user/Login" that returns true from IsIgnoreSession and carries GUID, PLATFORM,
 * DEVICE_TYPE and DEVICE_TOKEN; only PLATFORM is an integer.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserLogin : ReqBase{

		//============================================================
		public ReqUserLogin() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/Login";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public string GUID{ get ; set ; }
		public int PLATFORM{ get ; set ; }
		public string DEVICE_TYPE{ get ; set ; }
		/// <summary>
		/// Like GUID and DEVICE_TYPE, this string stays null when unset.
		/// </summary>
		public string DEVICE_TOKEN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the four fields is checked; validity comes from ReqBase.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
