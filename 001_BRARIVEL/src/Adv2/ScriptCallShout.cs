/*
 * Call command that works like ScriptCall but sets the window base to the shout style.
 */
using UnityEngine;

namespace Adv2 {
    public class ScriptCallShout : ScriptCall
    {
        public ScriptCallShout() { }

        protected override void SetWindowEffect(AdvTextWindow textWindow) {
            var window = (AdvCallWindow)textWindow;
            window.SetActiveBase(AdvCallWindow.EBaseType.eShout);
        }
    }
}
