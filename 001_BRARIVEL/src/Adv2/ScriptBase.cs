/*
 * Serves as the base of every script command. Each command is a component on the object that holds
 * AdvMain; it reads positional string parameters in Init and calls End to mark itself finished and
 * remove itself. Commands that must wait override Update and call End later. The static helpers
 * read parameters by position and fall back to a default.
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// ≥郙基膘
	/// </summary>
	public class ScriptBase : MonoBehaviour {
        private bool m_bOpenLog;

        public bool IsOpenLog { get { return m_bOpenLog; } }
		public AdvMain Manager { get; set; }
		public bool IsEnd { get; set; }

        private void SwitchDispLog(bool sw) {
            m_bOpenLog = sw;
        }

		/// <summary>
		/// 狦癬ノ : 諾楷臥遙
		/// </summary>
        protected bool IsExistParam(string[] param, int index) {
            return param.Length > index;
        }

		/// <summary>
		/// 狦癬ノ : 諾楷臥遙
		/// </summary>
		protected static string GetParam(string[] param, int index, string org = "") {
			// A missing or empty entry returns org.
			if(param.Length > index) {
				if(!string.IsNullOrEmpty(param[index])) {
					return param[index];
				}
			}
			return org;
		}

		/// <summary>
		/// 狦癬ノ : 諾楷臥遙
		/// </summary>
		protected static int GetInt(string[] param, int index, int org = -1) {
			int value = -1;

			if(param.Length > index) {
				if(!string.IsNullOrEmpty(param[index])) {
					// An entry that fails to parse gives 0, not org, because TryParse sets its out
					// value to 0: "x" gives 0, while "" gives org. GetFloat behaves the same way.
					int.TryParse(param[index], out value);
					return value;
				}
			}
			return org;
		}

		protected static float GetFloat(string[] param, int index, float org = 0f) {
			float value = -1;

			if(param.Length > index) {
				if(!string.IsNullOrEmpty(param[index])) {
					float.TryParse(param[index], out value);
					return value;
				}
			}
			return org;
		}

		/// <summary>
		/// がん祥
		/// </summary>
		public virtual void Awake() {
			// AdvMain must be on the same GameObject as the command.
			Manager = GetComponent<AdvMain>();
			IsEnd = false;
		}

		/// <summary>
		/// 膘抗絏梓码
		/// </summary>
		/// <param name="data"></param>
		public virtual void Init(string[] data, bool skip) {
			IsEnd = true;
		}

        protected virtual void Update() {
        }

		/// <summary>
		/// 輧ヵ鉢旋覼浨岠叉
		/// </summary>
		public virtual void SwitchLog(bool disp) {
		}

		/// <summary>
		/// 虫乏
		/// </summary>
		public virtual void Skip() {
		}

        /// <summary>
        /// へ艉悪呴楛
        /// </summary>
        public virtual void BlockDisp() {
        }

        /// <summary>
        /// 睿峈
        /// </summary>
		protected virtual void End() {
			IsEnd = true;
			// IsEnd is set before the component is destroyed, which also stops its Update.
			Destroy(this);
		}

		/// <summary>
		/// NPC杕晓
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		protected AdvNpc GetNpc(int id) {
			AdvNpc npc = null;

			// A negative id selects the manager's event NPC; any other id is looked up through the
			// manager.
			if(id < 0) {
				npc = Manager.EventNpc;
			} else {
				npc = Manager.GetNpcByID(id);
			}

			return npc;
		}
	}
} // Adv
