/*
 * Request for "url/List" that overrides IsIgnoreSession to return true and carries an integer
 * PLATFORM, the same combination as the server path and status requests.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqUrlList : ReqBase{

		//============================================================
		public ReqUrlList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "url/List";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public int PLATFORM{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check applies; PLATFORM is left unchecked.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
