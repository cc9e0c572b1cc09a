using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// 狦躑膘
	/// 狦躑離釬ゾ嶺賴
	/// </summary>
	public class ScriptCamera : ScriptBase {
		private enum EParam {
			eINDEX,	// 0 
		}

		public ScriptCamera() { }

		/// <summary>
		/// 膘抗絏梓醴覘
		/// </summary>
		public override void Init(string[] data, bool skip) {
			// A missing index passes -1 on unchanged.
			int index = GetInt(data, (int)EParam.eINDEX);
			Manager.SetCameraByIndex(index);

			End();
		}
	}
} // Adv
