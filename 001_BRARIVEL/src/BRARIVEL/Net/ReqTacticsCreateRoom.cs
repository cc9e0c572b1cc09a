/*
 * Request for "tactics/CreateRoom" holding two integers, ROOM_ID and QUEST_CN, with no logic
 * beyond naming the call.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTacticsCreateRoom : ReqBase{

		//============================================================
		public ReqTacticsCreateRoom() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tactics/CreateRoom";
		}
		//------------------------------------------------------------
		public int ROOM_ID{ get ; set ; }
		/// <summary>
		/// Defaults to zero when unset.
		/// </summary>
		public int QUEST_CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// ROOM_ID and QUEST_CN pass unchecked; the base result alone decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
