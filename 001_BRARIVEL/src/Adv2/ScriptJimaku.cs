/*
 * Shows subtitle text as a talk command using the subtitle window. AnalysisParam fills the shared
 * talk fields from the script parameters. For a positive type, UpdateText fades lines in one at a
 * time across half the display time, then switches to the wait state and writes the log itself. A
 * type of 0 or less hands the text to the base talk update.
 */
using System.Collections;
using UnityEngine;

namespace Adv2
{
	public class ScriptJimaku : ScriptTalkBase
	{
		//=================================================================================
		private enum EParam
		{
			eCONTENT,			//表示テキスト指定
			eDISPTIME,			//表示時間
			eTYPE,				//タイプ
			eCHARAID,			//キャラ指定インデックス
			eEMOTION,			//キャラ指定感情
			eOUTTIME,			//キャラアウト時間
			eINTIME,			//キャライン時間
		}
		
		//=================================================================================
		// メンバ定義
		//=================================================================================
		protected int					m_iType;						//字幕タイプ
		protected int					m_dispTextLine;					//現在表示テキストライン
		protected float					m_fadeTime;						//フェードタイム
		
		//割合、最大時間
		protected readonly float		cFadeTimePer = 0.5f;
		protected readonly float		cMaxFadeTime = 2.0f;
		
		
		//=================================================================================
		// 公開関数
		//=================================================================================
		public ScriptJimaku()
		{
		}

		protected override void AnalysisParam(string[] data)
		{
			m_sTalkerName		= string.Empty;
			m_sOriginalScript	= GetParam(data,	(int)EParam.eCONTENT,	string.Empty);
			
			m_iTalkerID			= GetInt (data,		(int)EParam.eCHARAID,	-1);
			m_Emotion			= (Sys.EEmotion)GetInt (data, (int)EParam.eEMOTION,  0);
			m_outtime			= GetFloat (data,	(int)EParam.eOUTTIME,	-0.5f);
			m_intime			= GetFloat (data,	(int)EParam.eINTIME,	-0.5f);
			
			// The display time read here also sets the fade below: half of it is spread across all
			// lines, so 4 seconds gives a 2 second fade.
			m_dispTime			= GetFloat(data,	(int)EParam.eDISPTIME,	cDefaultDispTime);
			
			m_iType				= GetInt(data,		(int)EParam.eTYPE,		0 );
			
			skipspeed			= 0.2f;
			
			//表示時間を設定すると表示されなくなるバグを修正
			m_fadeTime			= m_dispTime * cFadeTimePer;
			m_dispText			= (m_iType > 0);	//表示しない場合もテキストの処理は実行する
		}

		protected override ETextWindowType GetTextWindowType()
		{
			return ETextWindowType.eJimaku;
		}

		//テキスト情報更新
		protected override IEnumerator UpdateText()
		{
			if( m_iType <= 0)
			{
				StartCoroutine(base.UpdateText());
				yield break;
			}
			
			//セリフポップアップが終わるまで待つ
			if(m_wait_flag)
			{
				yield return null;
			}
			
			//フェードタイム / 行数
			float lineTime = (m_fadeTime / m_sTexts.Length);

			// Each line gets an equal share of the fade, so a 2 second fade over 4 lines gives 0.5
			// seconds per line. Alpha is the time elapsed over that share. Block display adds a
			// whole share at once, so the line reaches full alpha on that step.
			while (m_sTexts.Length > m_dispTextLine)
			{
				m_fTextWait += m_bBlockDisp? lineTime : Time.deltaTime;
				float alpha = (m_fTextWait / lineTime);
				m_textWindow.m_labTalk2[m_dispTextLine].SetAlpha(alpha);

				if(alpha >= 1.0f)
				{
					//次の行へ
					m_dispTextLine++;
					m_fTextWait  = 0;
				}

				yield return null;
			}			
			
			//1行ずつ表示して最後まで表示した場合
			if (m_sTexts.Length <= m_dispTextLine)
			{
				m_eState = EState.eWAIT;

				//代わりに書き込みに行く(ボイスなし、かつhubなし)
				WriteLog();
			}
		}

		//発言者ID取得
		public static int AnalysisTalkerID(string[] data)
		{
			return GetInt(data, (int)EParam.eCHARAID, -1);
		}
	}
}
