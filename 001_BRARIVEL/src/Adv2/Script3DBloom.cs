/*
 * Script command that sets bloom on or off with a type, both read from its parameters (defaults:
 * on, type 0), passes them to the manager and ends at once.
 */
using UnityEngine;

namespace Adv2 {
    public class Script3DBloom : ScriptBase
    {
        protected enum EState {
            eOnOff, // 0
            eType,  // 1
        }

        public Script3DBloom() { }

        public override void Init(string[] data, bool skip)
        {
            int onOff = GetInt(data, (int)EState.eOnOff, 1);    // 1
            int type = GetInt(data, (int)EState.eType, 0);      // 0
            Manager.SetBloom(onOff > 0, type);

            End();
        }
    }
}
