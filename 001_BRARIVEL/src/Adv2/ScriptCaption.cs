/*
 * Caption command built on ScriptJimaku. It reads six positional parameters with no speaker name
 * and shows them in the caption window. The fade takes 70% of the display time, and the text is
 * kept out of the log.
 */
using UnityEngine;

namespace Adv2 {
    /// <summary>
    /// 卉ó釨幄膘
	/// 標掛幑芞賸悞
    /// </summary>
    public class ScriptCaption : ScriptJimaku {
        private enum EParam {
            eCONTENT,       // 0
            eDISPTIME,      // 1
            eCHARAID,       // 2
            eEMOTION,       // 3
            eOUTTIME,       // 4
            eINTIME,        // 5
        }

        private readonly float cCaptionTime = 1f;       // 罐狟都迡
        private readonly float cCaptionFadePer = 0.7f;  // 罐狟都迡恅躲

        public ScriptCaption() { }

        #region オ☑(ScriptTalkを廄)
        /// <summary>
        /// 膘抗懂粩抂
        /// </summary>
        /// <param name="data"></param>
        protected override void AnalysisParam(string[] data) {
            // 舅等據
            m_sTalkerName = string.Empty;
            m_sOriginalScript = GetParam(data, (int)EParam.eCONTENT, string.Empty);                 // 0
            m_iTalkerID = GetInt(data, (int)EParam.eCHARAID);                                       // 2
            m_Emotion = (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);                        // 3
            // Both fades default to -0.5, unlike ScriptCall's 0.5.
            m_outtime = GetFloat(data, (int)EParam.eOUTTIME, -0.5f);                                // 4
            m_intime = GetFloat(data, (int)EParam.eINTIME, -0.5f);                                  // 5
            m_dispTime = GetFloat(data, (int)EParam.eDISPTIME, cCaptionTime);                       // 1
            m_iType = 0;

            // 都迡
            skipspeed = 0.3f;
            // With the default display time of 1 second, the fade lasts 0.7 seconds.
            m_fadeTime = m_dispTime * cCaptionFadePer;
            // m_iType was just set to 0, so this is always false here.
            m_dispText = m_iType > 0 ? true : false;

            // 佼蜊夔傷輧伎籽弆
            m_isWriteLog = false;
        }

        protected override ETextWindowType GetTextWindowType() {
            return ETextWindowType.eCaption;
        }

        #endregion オ☑

        /// <summary>
        /// 釨幄弇@字標掛幑ID ッ圻
        /// </summary>
        public static int AnalysisTalkerIDCaption(string[] data) {
            // The character id is at index 2 here, not 3 as in ScriptCall; -1 when missing.
            return GetInt(data, (int)EParam.eCHARAID);
        }
    }
} // Adv
