/*
 * Script command that switches the sepia tone on or off, on by default, using only values above 0
 * as on, and then ends at once.
 */
using UnityEngine;

namespace Adv2 {
    public class Script3DSepia : ScriptBase
    {
        protected enum EState {
            eOnOff, // 0
        }

        public Script3DSepia() { }

        public override void Init(string[] data, bool skip)
        {
            int onOff = GetInt(data, (int)EState.eOnOff, 1);    // 1
            Manager.SetSepiaTone(onOff > 0);

            End();
        }
    }
}
