/*
 * Holds the script for the number of seconds in the first parameter, hiding the skip and log
 * buttons and tap input meanwhile. Update ends the command once the timer coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;

namespace Adv2
{
    /// <summary>
    /// 待ち
    /// </summary>
    public class ScriptWait : ScriptBase
    {
        private bool m_isWait;

        private enum EParam : int
        {
            eTime,
        }

        public ScriptWait()
        {
        }

        //------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                End();
                return;
            }

            float time = GetFloat(data, (int)EParam.eTime, 0.0f);
            StartCoroutine(WaitTime(time));

            Manager.SetActiveSkipBtn(false);
            Manager.SetActiveLogBtn(false);
            Manager.SetEnableTapTalkWindow(false);
        }

        private IEnumerator WaitTime(float time)
        {
            // StartCoroutine runs this up to the first yield at once, so m_isWait is already true
            // when Init returns and Update cannot end the command early; even a time of 0 lasts
            // until the timer resumes.
            m_isWait = true;
            yield return new UnityEngine.WaitForSeconds(time);
            m_isWait = false;
        }

        protected override void Update()
        {
            if (m_isWait == false)
            {
                End();
            }
        }
    }
}
