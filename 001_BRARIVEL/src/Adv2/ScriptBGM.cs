/*
 * Script command that plays the BGM with the given id or, for a missing or negative id, stops the
 * current BGM, fading over the given time (0.5 seconds by default).
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// BGM膘
	/// </summary>
	public class ScriptBGM : ScriptBase {
		protected enum EState {
			eID, 	// 0
			eTIME, 	// 1
		}

		public ScriptBGM() { }

		public override void Init(string[] data, bool skip) {
			bool is_skip = skip || GameStateManager.Mission.IsSuspend;

            int bgmid = GetInt(data, (int)EState.eID, -1);
            float fadeTime = GetFloat(data, (int)EState.eTIME, 0.5f);
			// Skipping, or a suspended mission, sets the fade to 0 so the change happens at once.
			fadeTime = is_skip ? 0f : fadeTime;

            // Id 0 is a real track; only a negative id stops the music.
            if (0 <= bgmid) {
                // BGM壽歙
                Sound_Manager.BGM.Play((EBGMKind)bgmid, fadeTime);
            } else {
                // BGM瓥秏
                Sound_Manager.BGM.Stop(fadeTime);
            }

            End();
		}

		public override void Skip() {
			End();
		}
    }
} // Adv
