/*
 * Script command that shows a chapter panel. It reads the chapter, section, title and type, builds
 * the panel through CreateChapterUI, then waits in Update until the panel reports it is no longer
 * shown, and destroys it in End. A subclass can change the panel by overriding CreateChapterUI.
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
	/// 蜆弇膘
	/// </summary>
	public class ScriptChapter : ScriptBase {
		private enum EParam {
			eChapter,	// 0 鈯
			eSection,	// 1 鬌徘
			eTitle,		// 2 弇靡
			eType,		// 3 庋蚚
		}

		private AdvChapter m_chapter;

		public ScriptChapter() { }

		public override void Init(string[] data, bool skip){
			// When the mission is suspended, no panel is built; End copes with m_chapter being
			// null.
			if(GameStateManager.Mission.IsSuspend) {
				End();
				return;
			}

			int chapter		= GetInt	(data, (int)EParam.eChapter, 0);
			int section		= GetInt	(data, (int)EParam.eSection, 0);
			string title	= GetParam	(data, (int)EParam.eTitle);
			int type 		= GetInt	(data, (int)EParam.eType, 0);



			GameObject objLCmn = CreateChapterUI();
			m_chapter = objLCmn.GetComponent<AdvChapter>();
			m_chapter.SetParam(chapter, section, title, (AdvChapter.EChapterType)type);
		}

        protected virtual GameObject CreateChapterUI() {
            return Manager.m_UIMng.CreateChapterUI();
        }

        protected override void Update() {
            if (!m_chapter.IsDispChapter){
                End();
            }
        }

        /// <summary>
        /// The panel object is destroyed along with the command.
        /// </summary>
        protected override void End(){
            if (m_chapter != null) {
                Destroy(m_chapter.gameObject);
            }

            base.End();
        }
	}
} // Adv
