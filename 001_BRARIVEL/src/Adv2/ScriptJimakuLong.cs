/*
 * Long subtitle variant with its own parameter layout. It reads an explicit fade time and fixes
 * the type at 1, so the inherited UpdateText always fades lines in one by one. It uses the long
 * subtitle window and turns off log writing.
 */
using UnityEngine;

namespace Adv2
{
    public class ScriptJimakuLong : ScriptJimaku
    {
        //=================================================================================
        private enum EParam
        {
            eCONTENT,     //表示テキスト指定
            eFADETIME,   //フェードタイム
            eDISPTIME,   //表示時間
            eCHARAID,      //キャラ指定インデックス
            eEMOTION,       //キャラ指定感情
            eOUTTIME,       //キャラアウト時間
            eINTIME,        //キャライン時間
        }
	
        //=================================================================================
        //定数
        private readonly float cJimakuLTime = 1.0f;


        //=================================================================================
        // 公開関数
        //=================================================================================
        public ScriptJimakuLong()
        {
        }

        //パラメーター解析
        protected override void AnalysisParam(string[] data)
        {
            m_sTalkerName		= string.Empty;
            m_sOriginalScript	= GetParam(data,	(int)EParam.eCONTENT,	string.Empty);

            m_iTalkerID			= GetInt(data, (int)EParam.eCHARAID, -1);
            m_Emotion			= (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);
            m_outtime			= GetFloat(data, (int)EParam.eOUTTIME, -0.5f);
            m_intime			= GetFloat(data, (int)EParam.eINTIME, -0.5f);

            // Fade defaults to 1 second and display time to 0. The total display time becomes fade
            // plus display, so 2,3 gives 5 seconds.
            m_fadeTime			= GetFloat(data, (int)EParam.eFADETIME, cJimakuLTime);
            

            float disptime	    = GetFloat(data,	(int)EParam.eDISPTIME,	0);
            m_iType				= 1;

            skipspeed			= 0.2f;

            //表示時間を設定すると表示されなくなるバグを修正
            m_dispTime			= m_fadeTime + disptime;
            m_dispText			= (m_iType > 0);	//表示しない場合もテキストの処理は実行する

            m_isWriteLog = false;//ログに書き込まない
        }

        protected override ETextWindowType GetTextWindowType()
        {
            return ETextWindowType.eJimakuLong;
        }

        //発言者ID取得
        public static int AnalysisTalkerIDLong(string[] data)
        {
            // The character ID sits at index 3 in both this layout and ScriptJimaku's, so this
            // returns the same value as AnalysisTalkerID for a given row.
            return GetInt(data, (int)EParam.eCHARAID, -1);
        }
    }
}
