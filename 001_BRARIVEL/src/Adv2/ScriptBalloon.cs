/*
 * Script command that shows the talk balloon icon for an NPC or hides it. A missing or negative
 * NPC id selects the manager's event NPC. If no NPC is found, the command ends without changing
 * anything.
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// 朞豧躑 暱趕
	/// 怀⇄
	/// </summary>
	public class ScriptBalloon : ScriptBase {
		private enum EParam {
			eOnOff,	// 0 
			eNPCID,	// 1 
		}

		public ScriptBalloon() { }

		/// <summary>
		/// 膘抗絏梓醴覘
		/// </summary>
		public override void Init(string[] data, bool skip) {
			int onOff = GetInt(data, (int)EParam.eOnOff, 0);
			int npcid = GetInt(data, (int)EParam.eNPCID);
			if(onOff > 0) {
				AdvNpc npc = GetNpc(npcid);
				if(npc == null) {
					End();
					return;
				}

				Manager.SetTalkingBallonnNpc(npc);
				Manager.IsDispTalkBalloonIcon = true;
			} else {
				Manager.IsDispTalkBalloonIcon = false;
			}

			End();
		}
	}
} // Adv
