/*
 * Script command that creates the back texture with the given id when its first parameter is above
 * 0, and otherwise releases it. Both parameters default to 0, so a command with no parameters
 * releases.
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// BackTexture膘
	/// </summary>
	public class ScriptBackTexture : ScriptBase {
		private enum EParam {
			eOnOff,	// 0 
			eBTID,	// 1 
		}

		public ScriptBackTexture() { }

		/// <summary>
		/// 膘抗絏梓醴覘
		/// </summary>
		public override void Init(string[] data, bool skip) {
			int onOff = GetInt(data, (int)EParam.eOnOff, 0);
			int btid = GetInt(data, (int)EParam.eBTID, 0);
			if(onOff > 0) {
				Manager.m_UIMng.CreateBackTexture(btid);
			} else {
				Manager.m_UIMng.ReleaseBackTexture();
			}

			End();
		}
	}
} // Adv
