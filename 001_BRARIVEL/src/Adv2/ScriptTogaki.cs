/*
 * Narration command: works like ScriptTalk but has no speaker name and uses the narration window
 * type. Its parameter order differs, with the text first and the display time second.
 */
namespace Adv2
{
    /// <summary>
    /// 地の文
    /// </summary>
    public class ScriptTogaki : ScriptTalkBase
    {
        private enum EParam : int
        {
            eCONTENT,   // 話す内容
            eDISPTIME,
            eCHARAID,
            eEMOTION,
            eOUTTIME,
            eINTIME,
        }

        public ScriptTogaki()
        {
        }

        //--------------------------------------------------------------------------------------
        protected override void AnalysisParam(string[] data)
        {
            // An empty name makes WriteLog log only the text, with no bracketed name.
            m_sTalkerName = string.Empty;
            m_sOriginalScript = GetParam(data, (int)EParam.eCONTENT, string.Empty);

            m_iTalkerID = GetInt(data, (int)EParam.eCHARAID, -1);
            m_Emotion = (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);
            // The fade times default to -0.5 here, against 0.5 in ScriptTalk.
            m_outtime = GetFloat(data, (int)EParam.eOUTTIME, -0.5f);
            m_intime = GetFloat(data, (int)EParam.eINTIME, -0.5f);
            m_dispTime = GetFloat(data, (int)EParam.eDISPTIME, ScriptTalkBase.cDefaultDispTime);
        }

        protected override ETextWindowType GetTextWindowType()
        {
            return ETextWindowType.eTogaki;
        }

        /// <summary>
        /// Reads the speaker ID at index 2, the same position ScriptTalk uses.
        /// </summary>
        public static int AnalysisTalkerID(string[] data)
        {
            return GetInt(data, (int)EParam.eCHARAID, -1);
        }

    }
}
