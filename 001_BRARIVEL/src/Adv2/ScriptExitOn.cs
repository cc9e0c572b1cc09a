/*
 * Turns on the manager's exit flag and ends in the same frame.
 */
using UnityEngine;

namespace Adv2
{
    //中断操作可にする
    public class ScriptExitOn : ScriptBase
    {
        public override void Init(string[] data, bool skip)
        {
            Manager.IsExitActive = true;

            End();
        }
    }
}
