/*
 * Script command that adds one step to the mission's progress and ends; while the mission reports
 * IsSuspend, it ends without adding anything.
 */
using UnityEngine;

namespace Adv2 {
    public class ScriptAdvProgress : ScriptBase
    {
        public ScriptAdvProgress() {}

        public override void Init(string[] data, bool skip)
        {
            if(GameStateManager.Mission.IsSuspend) {
                End();
                return;
            }

            GameStateManager.Mission.IncMissionProgress();
            End();
        }
    }
}
