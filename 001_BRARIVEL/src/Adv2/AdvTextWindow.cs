/*
 * Drives one text window: a name label, a heading widget whose height follows the name's character
 * count, a set of talk line labels, a label group placed by line count, and a page-advance icon.
 * Several methods check their inspector references for null before using them.
 */
using UnityEngine;

namespace Adv2 {
    public class AdvTextWindow : MonoBehaviour
    {
        /// <summary>
        /// These two constants feed the X position worked out in SetPositionLabel.
        /// </summary>
        private readonly float cXPosLabelSetOffset = 16.75f; 
        private readonly int cMaxDispText = 21;

        public UIWidget m_widMidasi;
        public GameObject m_objLabelSet;
        public CommonTalkLab m_labName2;				    // 豳譐
        public CommonTalkLab [] m_labTalk2;			// 匸場擊鑽
        public GameObject m_okuriIcon;

        // ＾铒
        protected virtual void Awake() {
            if (m_labName2 != null) {
                m_labName2.gameObject.SetActive(true);
            }

            foreach (CommonTalkLab lab in m_labTalk2) {
                if (lab != null) {
                    lab.gameObject.SetActive(true);
                }
            }
        }

        public void SetName(string name, string nameRubi) {
            if (m_labName2 == null) {
                return;
            }

            m_labName2.Init();
            m_labName2.SetTalkText(name);
            if(m_widMidasi != null) {
                int width = m_widMidasi.width;
                int chrCount = m_labName2.GetTalkTextCount();
                int lineHeight = 31;
                // Height is 31 per character plus 86, with the width kept: a 4-character name
                // gives 210, and an empty name gives 86.
                int height = chrCount * lineHeight + 86;
                m_widMidasi.SetDimensions(width, height);
            }
        }

        public void ClearTalk() {
            for (int i = 0; i < m_labTalk2.Length; ++i) {
                m_labTalk2[i].Init();
            }
        }

        public virtual void SetPositionLabelSet(int lineNum) {
            // lineNum must run from 1 to the number of talk labels; anything else leaves the group
            // where it is.
            if (m_objLabelSet == null || lineNum <= 0 || m_labTalk2.Length < lineNum) {
                return;
            }

            float posX = 0f;
            // Each extra line raises the group by 30: one line sits at -50, three lines at 10.
            float posY = -50 + 30 * (lineNum - 1);
            Vector3 pos = new Vector3(posX, posY, 0f);
            m_objLabelSet.transform.localPosition = pos;
        }

        public virtual void SetPositionLabel(int index, int textNum) {
            if (m_objLabelSet == null) {
                return;
            }

            // index must be a valid talk label index.
            GameObject label = m_labTalk2[index].gameObject;
            Vector3 pos = label.transform.localPosition;

            //偕侊｀汒ん珜前嚽睏螫
            var posX = cXPosLabelSetOffset * (cMaxDispText - (textNum - 1)); //膂待湔廖㏄

            pos.x = posX - 350f + 20f;

            label.transform.localPosition = pos;

        }

        //螤佟
        public void SetOkuriActive(bool active) {
            if (m_okuriIcon == null) {
                return;
            }

            m_okuriIcon.SetActive(active);
        }
    }
} // Adv
