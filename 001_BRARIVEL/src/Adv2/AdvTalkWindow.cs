/*
 * Holds the talk window's widgets: selection buttons, a tap area, log and skip buttons, anchor
 * objects and a set of text windows. Its methods show or hide these widgets and attach click
 * handlers to them. Start sets the first state: it activates the anchors and each selection
 * button's children, then hides the window and the buttons until OpenWindow or SetSelectActive
 * shows them. GetTextWindow picks one text window by the enum's numeric value and hides the
 * others. AdvUIManager forwards many of its own calls to these methods.
 */
using UnityEngine;

namespace Adv2 {
	/// <summary>
    /// 闈炲挤
	/// 鎯系　帷骞堣瀸?
	/// </summary>
	public class AdvTalkWindow : MonoBehaviour {

		public SSelectBtn [] m_selectBtns;			// へ艉忱珚绳券亥艟
		public UIEventTrigger m_evTalkWindow;		// 輒呵咰帴南籿喟盒⑷崇媥毦
		public GameObject [] m_Anchors;
		public UIButton m_btnLog;					// 輧ヵ鉢姤　置讼匳
		public UIButton m_btnSkip;					// 虫乏匳
		public AdvTextWindow[] m_textWindowArray;	// 輒呵咰帴南籿喟盒克壊

		void Start() {
            foreach (GameObject go in m_Anchors) {
                go.SetActive(true);
            }

            gameObject.SetActive(false);
            foreach (SSelectBtn selectBtn in m_selectBtns) {
                if (selectBtn.m_btn != null) {
                    // The button's children are switched on before the button itself is hidden, so
                    // they appear along with it when SetSelectActive shows it later.
                    foreach (Transform trans in selectBtn.m_btn.gameObject.transform) {
                        if (trans != null) {
                            trans.gameObject.SetActive(true);
                        }
                    }

                    selectBtn.m_btn.gameObject.SetActive(false);
                }
            }
		}

		/// <summary>
		/// 閬斤潴。
		/// </summary>
		public void OpenWindow(int windowType) {
			// windowType is not used; the call only activates this object.
			gameObject.SetActive(true);
		}

		/// <summary>
		/// 岠叉。
        /// </summary>
    public void CloseWindow() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 輒呵咰帴南籿喟盒郰琮﹀ㄎ
    /// </summary>
    public void AddOnTapTalWindow(EventDelegate item) {
        // The handler is appended to the trigger's click list, so each call adds one more handler
        // rather than replacing the earlier ones.
        m_evTalkWindow.onClick.Add(item);
    }

    /// <summary>
    /// 輧ヵ鉢鄛暀綣閬?
    /// </summary>
    public void AddOnTapLogBtn(EventDelegate item) {
        m_btnLog.onClick.Add(item);
    }

    /// <summary>
    /// 輧ヵ虫乏綣閬?
    /// </summary>
    public void AddOnTapSkipBtn(EventDelegate item) {
        m_btnSkip.onClick.Add(item);
    }

    /// <summary>
    /// 扚黼。
    /// </summary>
    /// <param name="idx">嶹～≡</param>
    /// <param name="word">膘抗輧伎</param>
    /// <param name="target">孀勓佃拝</param>
    /// <param name="eventName">葷祥梓絏</param>
    public void SetSelection(int idx, string word, MonoBehaviour target, string eventName) {
			// An index outside the button array is ignored and nothing changes.
			if (idx < 0 || m_selectBtns.Length <= idx) {
				return;
			}

			// The list is cleared first, so each button keeps only the latest handler and
			// reassigning a choice replaces its action.
			m_selectBtns[idx].m_btn.onClick.Clear();
            m_selectBtns[idx].m_lab2.SetTalkText(word);
			// The delegate is built from a target and a method name, so eventName must name a
			// method on target.
			m_selectBtns[idx].m_btn.onClick.Add(new EventDelegate(target, eventName));
		}

		/// <summary>
        /// 扚黼（閬潛）。
		/// </summary>
		/// <param name="active">閬潛</param>
		public void SetSelectActive(bool active) {
			for(int i = 0; i < m_selectBtns.Length; ++i) {
				m_selectBtns[i].m_btn.gameObject.SetActive(active);
			}
		}

        /// <summary>
        /// 阿相低閬潛
        /// </summary>
        public void SetAnchorsActive(bool active) {
            foreach (GameObject go in m_Anchors) {
                go.SetActive(active);
            }
        }

        /// <summary>
        /// 猶佹鍠盒練髶
        /// </summary>
        public AdvTextWindow GetTextWindow(ETextWindowType type) {
            int count = 0;
            AdvTextWindow ret = null;
            foreach(AdvTextWindow tmp in m_textWindowArray) {
                // The enum value is compared with the array position: with three windows, type 1
                // hides positions 0 and 2 and returns position 1. The chosen window is not
                // activated here. A value past the end hides every window and returns null.
                if(count != (int)type) {
                    tmp.gameObject.SetActive(false);
                } else {
                    ret = tmp;
                }
                ++count;
            }
            return ret;
        }

        /// <summary>
        /// 恬卞符湮縞猶
        /// </summary>
        public void InitTextWindow() {
            foreach(AdvTextWindow tmp in m_textWindowArray) {
                // An empty name also resizes the name heading through SetName.
                tmp.SetName(string.Empty, string.Empty);
                tmp.ClearTalk();
            }
        }

        /// <summary>
        /// 斆璓螺職 visible 迣楨避縞
        /// </summary>
        /// <param name="active">visible</param>
        public void SetActiveSkipBtn(bool active) {
            m_btnSkip.gameObject.SetActive(active);
        }

        /// <summary>
        /// 斆璓偞程職 visible 迣楨避縞
        /// </summary>
        /// <param name="active">visible</param>
        public void SetActiveLogBtn(bool active) {
            m_btnLog.gameObject.SetActive(active);
        }

        /// <summary>
        /// 莉斂梕杫恬卞惦胂覘鍠K訧?
        /// </summary>
        /// <param name="enable">梕杫教催</param>
        public void SetEnableTapTalkWindow(bool enable) {
            // Turning off only the collider stops taps from reaching the trigger while the window
            // stays visible.
            m_evTalkWindow.GetComponent<Collider>().enabled = enable;
        }
    }
} // Adv
