/*
 * Spoken line command: it reads speaker name, text, character ID, emotion, fade-out and fade-in
 * times and display time from fixed positions, and leaves display to ScriptTalkBase with the talk
 * window type.
 */
namespace Adv2
{
    /// <summary>
    /// トーク
    /// </summary>
    public class ScriptTalk : ScriptTalkBase
    {
        private enum EParam : int
        {
            eNAME,    // キャラクター
            eCONTENT, // 話す内容
            eCHARAID,
            eEMOTION,
            eOUTTIME,
            eINTIME,
            eDISPTIME,
        }

        public ScriptTalk()
        {
        }
        //--------------------------------------------------------------------------------------
        protected override void AnalysisParam(string[] data)
        {
            m_sTalkerName = GetParam(data, (int)EParam.eNAME, string.Empty);
            m_sOriginalScript = GetParam(data, (int)EParam.eCONTENT, string.Empty);
            m_iTalkerID = GetInt(data, (int)EParam.eCHARAID, -1);
            m_Emotion = (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);
            // The fades default to 0.5; a missing display time gives cDefaultDispTime, which makes
            // the line wait for a tap.
            m_outtime = GetFloat(data, (int)EParam.eOUTTIME, 0.5f);
            m_intime = GetFloat(data, (int)EParam.eINTIME, 0.5f);
            m_dispTime   = GetFloat(data, (int)EParam.eDISPTIME, ScriptTalkBase.cDefaultDispTime);     
        }

        protected override ETextWindowType GetTextWindowType()
        {
            return ETextWindowType.eTalk;
        }

        /// <summary>
        /// Static, so a caller can read the speaker ID at the same position from raw parameters
        /// without creating a command.
        /// </summary>
        public static int AnalysisTalkerID(string[] data)
        {
            return GetInt(data, (int)EParam.eCHARAID, -1);
        }
    }
}
