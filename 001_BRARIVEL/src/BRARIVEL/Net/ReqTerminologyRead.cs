/*
 * Request for "terminology/Read" that returns true from IsIgnoreSession and carries READ, an array
 * of Terminology.Read entries set by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTerminologyRead : ReqBase{

		//============================================================
		public ReqTerminologyRead() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "terminology/Read";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public BRARIVEL.Net.Classes.Terminology.Read[] READ{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// READ is not checked, so a null or empty array passes whenever the base check does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
