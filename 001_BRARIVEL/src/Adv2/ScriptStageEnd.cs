/*
 * Ends the stage: it waits for the network section-finish call, then clears the mission's
 * section-started flag and tells the manager the stage is over.
 */
using System.Collections;
using System.Collections.Generic;

namespace Adv2
{
    /// <summary>
    /// ステージ終了
    /// </summary>
    public class ScriptStageEnd : ScriptBase
    {

        public ScriptStageEnd()
        {
        }

        //--------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            StartCoroutine(Exec());
        }

        private IEnumerator Exec()
        {
            yield return StartCoroutine(MissionManager.NetSectionFinish());

            // The flag is cleared only after the network call completes, and End runs last, after
            // the stage end is registered.
            GameStateManager.Mission.IsSectionStarted = false;

            Manager.SetStageEnd();

            End();
        }

    }
}
