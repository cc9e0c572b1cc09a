/*
 * Chapter command that builds the chapter end panel instead of the start panel.
 */
using UnityEngine;

namespace Adv2 {
    public class ScriptChapterEnd : ScriptChapter
    {
        public ScriptChapterEnd() { }

        protected override GameObject CreateChapterUI() {
            return Manager.m_UIMng.CreateChapterEndUI();
        }
    }
}
