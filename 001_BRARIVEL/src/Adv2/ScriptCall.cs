/*
 * Talk command shown in the call window. It maps seven positional parameters onto ScriptTalkBase's
 * talk fields and sets the window base to normal. Display time sits at index 2, before the
 * character id.
 */
using UnityEngine;

namespace Adv2 {
    public class ScriptCall : ScriptTalkBase
    {
        private enum EParam {
            eNAME = 0,
            eCONTENT,       // 1
            eDISPTIME,      // 2
            eCHARAID,       // 3
            eEMOTION,       // 4
            eOUTTIME,       // 5
            eINTIME,        // 6
        }

        public ScriptCall() { }

        #region オ☑(ScriptTalkを廄)
        /// <summary>
        /// A missing name or content gives an empty string and a missing character id gives -1;
        /// emotion defaults to 0, both fades to 0.5 seconds, and display time to cDefaultDispTime.
        /// </summary>
        protected override void AnalysisParam(string[] data) {
            m_sTalkerName = GetParam(data, (int)EParam.eNAME);              // 0 
            m_sOriginalScript = GetParam(data, (int)EParam.eCONTENT);      // 1 
            m_iTalkerID = GetInt(data, (int)EParam.eCHARAID);               // 3 
            m_Emotion = (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);   // 4 
            m_outtime = GetFloat(data, (int)EParam.eOUTTIME, 0.5f);               // 5 
            m_intime = GetFloat(data, (int)EParam.eINTIME, 0.5f);                 // 6 
            m_dispTime = GetFloat(data, (int)EParam.eDISPTIME, cDefaultDispTime); // 2 
        }

        protected override ETextWindowType GetTextWindowType() {
            return ETextWindowType.eCall;
        }

        protected override void SetWindowEffect(AdvTextWindow textWindow) {
            // The cast requires the call window to be an AdvCallWindow.
            var window = (AdvCallWindow)textWindow;
            window.SetActiveBase(AdvCallWindow.EBaseType.eNormal);
        }
        #endregion オ☑

        /// <summary>
        /// 釨幄弇丝訑IDッ圻
        /// </summary>
        public static int AnalysisTalkerID(string[] data) {
            // Reads the speaker id (index 3) from raw data without running the command; -1 when
            // missing.
            return GetInt(data, (int)EParam.eCHARAID);
        }
    }
} // Adv
