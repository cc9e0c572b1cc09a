/*
 * Request for "inventory/EvolveDemonParts" that groups three integers (DEMON_ID, CATEGORY and
 * ADV_PARTS_CN) with two lists of long values. The class only names the call and holds these
 * values.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryEvolveDemonParts : ReqBase{

		//============================================================
		public ReqInventoryEvolveDemonParts() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/EvolveDemonParts";
		}
		//------------------------------------------------------------
		public int DEMON_ID{ get ; set ; }
		public int CATEGORY{ get ; set ; }
		public int ADV_PARTS_CN{ get ; set ; }
		/// <summary>
		/// The two lists hold long elements, while the three scalar fields are int. Lists that are
		/// never assigned stay null.
		/// </summary>
		public long[] DEMON_LIST{ get ; set ; }
		public long[] PARTS_LIST{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the five fields is checked here, so empty lists or zero integers pass
			// whenever the base check does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
