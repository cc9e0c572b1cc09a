/*
 * Request for "present/List" carrying the integers OFFSET and LIMIT, set by the caller and stored
 * without adjustment.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqPresentList : ReqBase{

		//============================================================
		public ReqPresentList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "present/List";
		}
		//------------------------------------------------------------
		public int OFFSET{ get ; set ; }
		/// <summary>
		/// Like OFFSET, this defaults to zero when not set. No upper bound is enforced here.
		/// </summary>
		public int LIMIT{ get ; set ; }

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
