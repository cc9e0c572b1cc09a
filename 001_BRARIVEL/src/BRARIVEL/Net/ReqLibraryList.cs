/*
 * Request without fields that names "library/List" and leaves validity and every other behaviour
 * to ReqBase.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqLibraryList : ReqBase{

		//============================================================
		public ReqLibraryList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "library/List";
		}
		//============================================================
	}
}
