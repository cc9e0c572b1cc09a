/*
 * Shared engine for text commands shown in a text window one character at a time. Init lets the
 * subclass fill name, text and timings through AnalysisParam, turns <br> into line breaks, gives
 * each line its own label, places the speaker, and starts UpdateText, which reveals characters
 * with delays that depend on punctuation. The command ends after m_dispTime seconds when that
 * value is zero or more, or otherwise on a tap through BlockDisp once all text is shown. A tap
 * during typing reveals the rest at once. WriteLog adds the text to the backlog at most once.
 */
using System.Collections;
using System.Collections.Generic;


namespace Adv2
{
    /// <summary>
    /// トーク基本クラス
    /// </summary>
    public abstract class ScriptTalkBase : ScriptBase
    {
        protected enum EState
        {
            eWAIT,
            ePROGRESS,
        }

        private struct stScriptInfo
        {
            //コマンドの挿入位置
            public int iPosition;
            //コマンド名
            public string sCommand;
            //コマンドの引数郡
            public string sParams;
        }

        //トークスクリプトで使われるコード代替文字
        protected const string csCODE_NEWLINE = "<br>"; //改行

        public string m_sTalkerName;         //トーカー名
        public string m_sOriginalScript;         //トーク文章
        public string m_sScriptText;             //コードを置き換えたトーク文章

        public string[] m_sTexts;                   //トーク文章(改行分割)
        /// <summary>
        /// Characters revealed so far across all labels together, compared against m_talkTextNum.
        /// </summary>
        public int m_iTextCount;                 //現在表示中の文字数

        public int m_iLabelCount;                //現在表示中のラベル

        /// <summary>
        /// Seconds left before the next character; it drops by deltaTime × skipspeed each frame and
        /// grows by GetWaitTime after each reveal.
        /// </summary>
        protected float m_fTextWait;      //文字送りのウエイト
        public int m_iTalkerID;     //話者ID
        /// <summary>
        /// When true, UpdateText reveals all remaining characters within one frame.
        /// </summary>
        protected bool m_bBlockDisp;      //ブロック表示中か

        public int m_iWindowDir;    //吹き出しの方向 右=0 左=1
        public int m_iNamePlateType = 0;     //名前プレート 0=なし 1=左 2=右

        protected EState m_eState;
        /// <summary>
        /// While true, UpdateText reveals nothing; BlockDisp or Skip clears it.
        /// </summary>
        public bool m_wait_flag;
        public UnityEngine.Sprite[] buki_icon;

        protected AdvTextWindow m_textWindow;

        public Sys.EEmotion m_Emotion;
        public float m_outtime;
        public float m_intime;
        protected float m_dispTime;
        /// <summary>
        /// True when m_dispTime is zero or more: the line then ends on a timer and ignores taps and
        /// skip.
        /// </summary>
        protected bool m_autoDisp;

        public string[] m_rubi;
        public string m_name_rubi;

        public AdvNpc npc;

        /// <summary>
        /// Total character count over all labels as reported after SetTalkText; typing finishes
        /// when m_iTextCount reaches it.
        /// </summary>
        protected int m_talkTextNum;

        protected bool m_dispText;  // trueの時は最初に本文表示

        protected abstract void AnalysisParam(string[] data);
        protected abstract ETextWindowType GetTextWindowType();

        protected float m_fTextWaitSpan = 0.05f;
        protected float m_fPuncTime = 0.05f;
        protected float m_fCommaTime = 0.05f;
        protected bool m_bOpenMouse = true;

        /// <summary>
        /// Multiplier on elapsed time while typing; Skip raises it from 0.7 to 2.5, so a 0.05 s
        /// wait passes in 0.02 s of real time instead of about 0.071 s.
        /// </summary>
        public float skipspeed = 0.7f;

        protected ETextWindowType m_wndType = ETextWindowType.eNone;

        /// <summary>
        /// Lets WriteLog add the line to the backlog only once.
        /// </summary>
        protected bool m_isWriteLog = true;

    /// <summary>
    /// A negative display time means no timer, so subclasses use it as the default to make lines
    /// wait for input.
    /// </summary>
    protected static readonly float cDefaultDispTime = -1.0f;
        //--------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            m_iTextCount = 0;
            m_bBlockDisp = false;

            // The subclass must fill m_sOriginalScript and the other fields here, because the text
            // is parsed right after.
            AnalysisParam(data);

            m_wndType = GetTextWindowType();

            //トーカー名と文章を変換して表示テキストとする
            m_sScriptText = AnalysisAlias(m_sOriginalScript);

            m_sTexts = TalkTextMake(m_sScriptText);

            if (string.IsNullOrEmpty(m_sTalkerName) == false)
            {
                // The lenticular brackets are removed from the name because WriteLog adds its own.
                m_sTalkerName = m_sTalkerName.Replace("【", string.Empty);
                m_sTalkerName = m_sTalkerName.Replace("】", string.Empty);
            }

            // While the mission is suspended the line is only logged and ended; no window or
            // character is shown.
            if (GameStateManager.Mission.IsSuspend)
            {
                WriteLog();
                End();
                return;
            }

            Manager.m_UIMng.SetAnchorsActive(true);
            Manager.m_UIMng.m_TalkWindow.OpenWindow(0);
            m_textWindow = Manager.m_UIMng.m_TalkWindow.GetTextWindow(m_wndType);
            m_textWindow.gameObject.SetActive(true);

            m_textWindow.SetName(m_sTalkerName, m_name_rubi);
            m_textWindow.ClearTalk();

            m_talkTextNum = 0;
            // Each line goes into the label at the same index, so the window needs at least as
            // many labels as lines; labels start fully opaque when m_dispText is false and
            // transparent when it is true.
            for (int i = 0; i < this.m_sTexts.Length; i++)
            {
                m_textWindow.m_labTalk2[i].SetTalkText(m_sTexts[i], m_dispText);
                m_talkTextNum += m_textWindow.m_labTalk2[i].GetTalkTextCount();
                m_textWindow.SetPositionLabel(i, m_textWindow.m_labTalk2[i].GetTalkTextCount());

                m_textWindow.m_labTalk2[i].SetAlpha(m_dispText ? 0.0f : 1.0f);
            }

            m_textWindow.SetPositionLabelSet(this.m_sTexts.Length);

            SetTalker();

            // A display time of 2 gives a line that ends two seconds after Init, while the default
            // -1 gives a tap-driven line.
            m_autoDisp = m_dispTime < 0.0f ? false : true;

            StartCoroutine(UpdateText());

            // The skip and log buttons show only for a tap-driven line that is not being skipped.
            Manager.SetActiveSkipBtn(m_autoDisp == false && skip == false);
            Manager.SetActiveLogBtn(m_autoDisp == false && skip == false);
            Manager.SetEnableTapTalkWindow(m_autoDisp == false);
            m_textWindow.SetOkuriActive(false);
            SetWindowEffect(m_textWindow);

            if (m_autoDisp == true)
            {
                StartCoroutine(WaitDispTime());
                Manager.IsSkip = false;
            }
            else if(skip) Skip();
        }

        IEnumerator WaitDispTime()
        {
            yield return new UnityEngine.WaitForSeconds(m_dispTime);
            End();
        }

        protected virtual void SetWindowEffect(AdvTextWindow textWindow) { }

        void SetTalker()
        {
            // The Live2D call gets the ID as it is, negatives included; the talk icon is then
            // shown only when the ID is negative and the window is the talk type.
            Manager.SetLive2DChara(m_iTalkerID, m_Emotion, m_intime, m_outtime, true);

            if (m_iTalkerID < 0)
            {
                Manager.SetActiveToonBack(false);
                Manager.SetActiveCharaRoot(true);

                Manager.SetActiveTalkIcon(GetTextWindowType() == ETextWindowType.eTalk);
            }
            else
            {
                Manager.SetActiveCharaRoot(false);
                Manager.SetActiveTalkIcon(false);
            }
        }

        /// <summary>
        /// エスケープ文字置換
        /// </summary>
        private string AnalysisAlias(string scr)
        {
            // Only the <br> code is replaced: "A<br>B" becomes "A\nB", which TalkTextMake splits
            // into two lines.
            scr = scr.Replace(csCODE_NEWLINE, "\n");

            scr.Trim();

            return scr;
        }

        /// <summary>
        /// トーク文章の分割
        /// </summary>
        private string[] TalkTextMake(string scr)
        {
            return scr.Split('\n');            
        }

        /// <summary>
        /// Splits a name with &lt;rubi&gt;…&lt;/rubi&gt; tags into the plain name, which it
        /// returns, and a reading line stored in m_name_rubi. Each plain character counts as two
        /// reading-width units, and full-width spaces pad whatever the preceding reading has not
        /// covered. A&lt;rubi&gt;xy&lt;/rubi&gt;B gives name AB and reading "two spaces then xy": A
        /// needs two units, and the two reading characters then cover B.
        /// </summary>
        public string MakeNameRubi(string str)
        {
            string rubi = string.Empty;
            string name = string.Empty;

            string tag_cut = str.Replace("</rubi>", "\n");
            tag_cut = tag_cut.Replace("<rubi>", "\n<rubi>");

            string[] splits = tag_cut.Split('\n');

            int nm_cnt = 0;
            for (int i = 0; i < splits.Length; i++)
            {
                if (0 <= splits[i].IndexOf("<rubi>"))
                {
                    splits[i] = splits[i].Replace("<rubi>", string.Empty);
                    rubi += splits[i];
                    nm_cnt = splits[i].Length;
                }
                else
                {
                    // The empty pieces that the tag splits leave behind are ignored.
                    if (splits[i] == string.Empty) continue;

                    name += splits[i];
                    for (int j = 1; j <= (splits[i].Length * 2) - nm_cnt; j++)
                    {
                        rubi += "　";
                    }
                    // Coverage left over from a reading longer than the text after it carries
                    // forward, but never below zero.
                    nm_cnt -= splits[i].Length * 2;
                    if (nm_cnt <= 0) nm_cnt = 0;
                }
            }
            m_name_rubi = rubi;

            return name;
        }

        //--------------------------------------------------------------------------------------
        protected override void Update()
        {
            // While the backlog window is open, the skip handling below is paused.
            if (Manager.m_UIMng.IsOpenLogWindow()) return;

            switch (m_eState)
            {
                case EState.eWAIT:
                    // In skip mode BlockDisp runs every frame: the first call speeds the text to
                    // its end, and a later call ends the command.
                    if (Manager.IsSkip)
                    {
                        BlockDisp();
                    }
                    break;

                case EState.ePROGRESS:

                    break;
            }
        }

        protected void UdpateWindow()
        {
        }

        // トーク文字表示更新
        protected virtual IEnumerator UpdateText()
        {
            // Nothing is revealed until BlockDisp or Skip clears m_wait_flag.
            while( true == m_wait_flag )
            {
                yield return null;
            }

            //このフレームで表示し終わるか?
            while (m_talkTextNum > m_iTextCount)
            {
                m_fTextWait -= UnityEngine.Time.deltaTime * skipspeed;
                if (m_bBlockDisp == true)
                {
                    m_fTextWait = 0.0f;
                                       
                }

                int maxLabel = m_textWindow.m_labTalk2.Length;
                int LabelNum = 0;
                // countNum starts as the overall character index and is reduced by each full
                // label's length to find the label that holds it; with labels of 3 and 4
                // characters and m_iTextCount 5, label 0 is passed, countNum becomes 2, and label
                // 1 shows 3 characters.
                int countNum = m_iTextCount;
                    
                if (0.0f >= m_fTextWait) { 
                    //文字数を進める
                    for (int i = 0; i < this.m_sTexts.Length; i++)
                    {
                        if (this.m_sTexts[i] == null) continue;

                        int Lengeths = m_textWindow.m_labTalk2[i].GetTalkTextCount();

                        if (Lengeths > countNum)
                        {                            
                            m_textWindow.m_labTalk2[i].DispTalkTextByLength(countNum + 1);
                            // The delay depends on the character just revealed, read from the
                            // label's text at the local index.
                            m_fTextWait += GetWaitTime(m_textWindow.m_labTalk2[i].GetTalkText().Substring(countNum));
                            break;
                        }
                        countNum -= Lengeths;
                        LabelNum++;
                        if (maxLabel <= LabelNum) LabelNum = 0;
                     }
                    
                    m_iTextCount++;

                    if (m_bBlockDisp == true)
                    {
                        // In block display, continue repeats the loop without yielding, so all
                        // remaining characters appear in this frame.
                        if (m_talkTextNum > m_iTextCount) continue;
                    }
                }


                if (m_talkTextNum <= m_iTextCount)
                {
                    //このフレームで表示し終わった
                    WriteLog();
                    // SetOkuriActive is turned on only outside skip mode.
                    m_textWindow.SetOkuriActive(!Manager.IsSkip);
                    break;
                }
                else
                {
                    //表示しきっていない
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Formats the backlog entry as 【name】 followed by each non-empty line on its own line, or
        /// starts with a bare newline when there is no name. The pending voice set by ScriptVO is
        /// passed along and then cleared, so it attaches to this line only.
        /// </summary>
        protected void WriteLog()
        {
            if (m_isWriteLog == false) return;

            m_isWriteLog = false;
            string text = string.Empty;
            if (string.IsNullOrEmpty(m_sTalkerName) == false)
            {
                text = "【" + m_sTalkerName + "】\n";
            }
            else
            {
                text = "\n";
            }
            for (int i = 0; i < m_sTexts.Length; i++)
            {
                if (m_sTexts[i] != string.Empty && m_sTexts[i] != null)
                {
                    text += m_sTexts[i] + "\n";
                }
            }

            Manager.m_UIMng.AddLog(text, Manager.PreVoScript);
            Manager.IsEnableDispLog = true;
            Manager.PreVoScript = null;
        }

        /// <summary>
        /// Returns false for the closing punctuation and the ellipsis listed below, and
        /// m_bOpenMouse for any other character; for example 。 gives false.
        /// </summary>
        protected bool IsOpenMouse(char word)
        {
            char[] closeCodes = new char[] { '…', '。', '！', '？', '、' };

            for (int i = 0; i < closeCodes.Length; i++)
            {
                if (closeCodes[i] == word)
                {
                    return false;
                }
            }

            return true && m_bOpenMouse;
        }

        /// <summary>
        /// Picks the delay after a character from the first character of text, which must not be
        /// empty: 、 gives m_fPuncTime, and 。, ！ or ？ give m_fCommaTime, except m_fTextWaitSpan when
        /// the next character is also one of them, as in ！？; anything else gives m_fTextWaitSpan.
        /// </summary>
        protected float GetWaitTime(string text)
        {
            char word = text[0];

            char[] comma = { '、', };
            char[] dot = { '。', '！', '？'};

            for (int i = 0; i < comma.Length; i++)
            {
                if (comma[i] == word)
                {
                    return m_fPuncTime;
                }
            }

            for (int i = 0; i < dot.Length; i++)
            {
                if (dot[i] == word)
                {
                    if (1 < text.Length)
                    {
                        char word2 = text[1];
                        for (int j = 0; j < dot.Length; j++)
                        {
                            if (dot[j] == word2)
                            {
                                return m_fTextWaitSpan;
                            }
                        }
                        return m_fCommaTime;

                    }

                    return m_fCommaTime;
                }
            }


            return m_fTextWaitSpan;
        }

        //--------------------------------------------------------------------------------------
        public override void BlockDisp()
        {

            // 自動表示中だったら何もしない
            if (m_autoDisp == true)
            {
                return;
            }

            //表示予定の文字列を更新しきっていたらウエイト
            if (m_talkTextNum <= m_iTextCount)
            {
                
                m_eState = EState.eWAIT;
                End();
            }
            else
            {
                // タップで吹き出しが消える問題の対策 2016.12.13
                if (m_wait_flag)
                {
                    m_wait_flag = false;
                }
                else
                {
                    // キャラの喋りを終わらせる
                    Manager.Chara.SkipAnim();
                    // Block display makes UpdateText show the rest of the text in one frame; the
                    // next BlockDisp, with everything shown, ends the command.
                    m_bBlockDisp = true;
                }
            }
        }

        //--------------------------------------------------------------------------------------
        protected override void End()
        {
            // Tap input on the talk window is turned off before the base end logic runs.
            Manager.SetEnableTapTalkWindow(false);

            base.End();
        }

        //------------------------------------------------------------------------------------
        public override void Skip()
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                WriteLog();
                End();
                return;
            }

            if (m_autoDisp == true)
            {
                // 自動表示の場合は無視
                return;
            }

            // Skip only speeds up typing and clears the initial wait; it does not end the command,
            // which Update then moves on through BlockDisp while skip mode is set.
            skipspeed = 2.5f;
            m_wait_flag = false;
            Manager.Chara.SkipAnim();
        }
    }
}
