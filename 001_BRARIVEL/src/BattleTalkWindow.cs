/*
 * Shows battle conversation from a line-based script or from manually queued messages. LoadScript
 * finds the current quest battle's scene script in master data and loads it asynchronously into
 * m_lineScript. DispWindow and CloseWindow then step through the lines with Analysis until a talk
 * line is shown or a command closes the window. m_curLine persists between calls, so each call
 * resumes where the last one stopped. UpdateTalkMessage switches to a manual mode: messages queue
 * in m_talkList, and CloseWindow shows them one by one instead of reading the script.
 */
using UnityEngine;
using System.IO;
using System.Collections;

using BRARIVEL.Net.Master;

/// <summary>
/// バトルシーンで会話のばあい
/// </summary>
public class BattleTalkWindow : MonoBehaviour
{
    /// <summary>
    /// A body/ruby label pair used by the ruby-layout overload of AnalisysSentence.
    /// </summary>
    [System.Serializable]
    public class SentenceData
	{
		public UILabel	sBody;
		public UILabel	sRuby;

        public void Init()
		{
			sBody.text = string.Empty;
			sRuby.text = string.Empty;
		}
    }

	public class TalkMessage
	{
		public string name;
		public string talk;
		public bool isEnemy;

		public TalkMessage( string _name, string _talk, bool _isEnemy = false )
		{
			name 	= _name;
			talk 	= _talk;
			isEnemy = _isEnemy;
		}
	}

    public enum ETalkType {
        eNormal,
        eWin,
        eLose,
    }

    private enum EReturnAnalysis {
        eDispWindow,
        eCloseWindow,
        eContinue,
    }

	/// <summary>
	/// Brackets that SetParam wraps around the speaker name.
	/// </summary>
	private string cKakkoStart = "【";
	private string cKakkoEnd = "】";

    public UILabel			m_labName;				//名前.
    public UILabel			m_labTalk;				//話者.

    public SentenceData		m_sName;				//名前
    public SentenceData[]	m_sTalk;				//話者

	public GameObject		 	m_friendWindow;
	public GameObject			m_enemyWindow;

    public Animation		m_anim;					//アニメーション.

	public CommonTalkLab	m_labName2;				//名前
	public CommonTalkLab[]	m_labTalk2;				//話者

	public GameObject m_windowParent;

    /// <summary>
    /// Script lines split on CRLF. The field stays null until the asynchronous load finishes, and
    /// Analysis closes the window while it is null.
    /// </summary>
    private string[] m_lineScript;
    /// <summary>
    /// Index of the next line to analyse. A wait_turn, win or lose line that closes the window does
    /// not advance it, so the same line is read again on the next call.
    /// </summary>
    private int m_curLine;
    /// <summary>
    /// Turn passed to DispWindow; wait_turn compares against it, and talk lines are shown only when
    /// it is above zero.
    /// </summary>
    private int m_turnNum;
    private ETalkType m_talkType;
    public bool m_dbgDispTalkWindow;
    public bool m_dbgReset;

	private bool bManual = false;
	private System.Collections.Generic.List<TalkMessage> m_talkList = null;

	private bool m_isBattleEndMsg;
	public bool IsBattleEndMsg { get { return m_isBattleEndMsg; } }

	/// <summary>
	/// Turn number from the most recent wait_turn line, whether or not that line closed the window.
	/// </summary>
	private int m_nextTurn;
	public int NextTurn{get { return m_nextTurn; }}


	static System.Collections.Generic.Dictionary<string, int> ats;

    /// <summary>
    /// Inspector debug toggles; each runs once and then clears itself.
    /// </summary>
    void Update()
    {
        if (m_dbgDispTalkWindow) {
            DispWindow(ETalkType.eNormal, 0);
            m_dbgDispTalkWindow = false;
        }
        if (m_dbgReset) {
            m_curLine = 0;
            m_dbgReset = false;
        }
    }

    /// <summary>
    /// シナリオの読み込み.
    /// </summary>
    public bool LoadScript()
	{
        // m_curLine is reset even when the checks below fail and no load starts.
        m_curLine = 0;
        if (GameStateManager.BattleSetUp < 0)
        {
            return false;
        }
        var btl = GameStateManager.Mission.GetCurMstQuestBattle();
        if (btl == null)
        {
            return false;
        }
        // Uses the first master battle entry whose CN matches the current quest battle.
        var battleInfo = System.Array.Find( MasterDataManager.SharedInstance.Cache.BATTLE.LIST, (MstBattle.List data) => { return data.CN == btl.CN; } );
        if (battleInfo == null || string.IsNullOrEmpty(battleInfo.SCENE_SCRIPT))
        {
            return false;
        }
        // Returns true as soon as the load starts; m_lineScript is filled only when the coroutine
        // completes.
        StartCoroutine(LoadScript("Battle/Scripts/" + battleInfo.SCENE_SCRIPT));

        return true;
    }

	/// <summary>
	/// バトル会話のロード.
	/// </summary>
	/// <param name="fileName">File name.</param>
	IEnumerator LoadScript(string fileName)
	{
		TextAsset asset = null;

        string locPath = fileName;

        // The callback clears isWait, and the loop below yields one frame at a time until it does.
        bool isWait = true;
        bool isErr = false;
        //読み込み.
        AssetBundleManager.GetAsset(locPath, (assetObj, isError) =>
		{
            isWait = false;
            if (isError)
            {
                isErr = true;
                return;
            }
			GameObject loadObj = assetObj as GameObject;
			asset = loadObj.GetComponent<TextAssetData>().TextData;
		}, false );

        //読み込み待機.
        while (isWait )
        {
            yield return null;
        }
        if( isErr || asset == null ){
            // On failure m_lineScript keeps its previous value.
            yield return false;
            yield break;
        }

        // Trim drops the trailing newline so the last entry is not empty. Lines are split only on
        // "\r\n", so a file with bare LF line endings becomes a single line.
        m_lineScript = asset.text.Trim().Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
	}

    /// <summary>
    /// 収録コマンド解析
    /// </summary>
    /// <returns></returns>
    private EReturnAnalysis Analysis()
    {
        if (( m_lineScript == null ) || ( m_lineScript.Length <= m_curLine) ) {
            return EReturnAnalysis.eCloseWindow;
        }

        EReturnAnalysis ret = EReturnAnalysis.eContinue;
        // Fields are split on every comma with no quoting, so each command's fields are
        // positional, as its case comment shows.
        string[] split = m_lineScript[m_curLine].Split(new char[] { ',' });
        // Unknown commands match no case, return eContinue and advance to the next line.
        switch (split[0]) {
            case "talk":        // talk,faceID,text,isEnemy
                if (m_talkType == ETalkType.eNormal) {
                    // A talk line outside normal mode, or at turn 0, is skipped without being
                    // shown.
                    if (0 < m_turnNum) {
                        string name = split[1];
                        string txt = split[2];
                        int isEnemy = Util.GetIntToString(split[3], 0);
                        txt = txt.Replace("<br>", "\n");
                        SetParam(name, txt, (isEnemy != 0));
                        ret = EReturnAnalysis.eDispWindow;
                    }
                }
                break;
            case "bgm":         // bgm,EBGMKind,fade
                if (m_talkType == ETalkType.eNormal) {
                    // A missing or negative BGM kind (the default is -1) stops the BGM; the fade
                    // defaults to 0.5.
                    int bgmKind = Util.GetIntToString(split[1], -1);
                    float bgmFade = Util.GetFloat(split[2], 0.5f);
                    if (0 <= bgmKind) {
                        Sound_Manager.BGM.Play((EBGMKind)bgmKind, bgmFade, true);
                    } else {
                        Sound_Manager.BGM.Stop(bgmFade);
                    }
                }
                break;
            case "wait_turn":       // wait_turn,turnNum
                // Example: at "wait_turn,3", DispWindow(eNormal, 2) closes without advancing and
                // DispWindow(eNormal, 3) passes the line. In win or lose mode the line is always
                // passed. The turn defaults to 1.
                int turn = Util.GetIntToString(split[1], 1);
                m_nextTurn = turn;
                if (m_talkType == ETalkType.eNormal && m_turnNum != turn) {
                    return EReturnAnalysis.eCloseWindow;
                }
                break;
            case "summon_demon":
                //★支援魔神
                {
                    // Runs in every talk type. cn, level, colum and row are read in that order
                    // from fields 1 to 4, and each defaults to 1.
                    BattleMain.SupportDemon demon = new BattleMain.SupportDemon();
                    int i = 1;
                    demon.cn = Util.GetIntToString(split[i], 1);
                    ++i;
                    demon.level = Util.GetIntToString(split[i], 1);
                    ++i;

                    demon.colum = Util.GetIntToString(split[i], 1);
                    ++i;
                    demon.row = Util.GetIntToString(split[i], 1);
                    ++i;

                    BattleMain.GetInst().AddSupportDemon(demon);
                }
                break;
            case "win":
                // In win mode this marker switches to normal mode, so the talk lines after it are
                // shown. In normal mode it stops without advancing, so normal play never runs past
                // it. In lose mode it is skipped.
                m_isBattleEndMsg = true;
                if (m_talkType == ETalkType.eWin) {
                    m_talkType = ETalkType.eNormal;
                } else if (m_talkType == ETalkType.eNormal) {
                    return EReturnAnalysis.eCloseWindow;
                }
                break;
            case "lose":
                m_isBattleEndMsg = true;
                if (m_talkType == ETalkType.eLose) {
                    m_talkType = ETalkType.eNormal;
                } else if (m_talkType == ETalkType.eNormal) {
                    return EReturnAnalysis.eCloseWindow;
                }
                break;
        }
        m_curLine++;
        return ret;
    }

    public void DispWindow(ETalkType talkType, int turn)
    {
        EReturnAnalysis ret = EReturnAnalysis.eContinue;
        m_talkType = talkType;
        m_turnNum = turn;  
        // Analysis returns only eDispWindow or eCloseWindow to end this loop.
        do {
            ret = Analysis();
        } while (ret == EReturnAnalysis.eContinue);

        if (ret == EReturnAnalysis.eDispWindow) {
            m_windowParent.SetActive(true);
            m_anim.Play();
        } else if (ret == EReturnAnalysis.eCloseWindow) {
            m_windowParent.SetActive(false);
        }        
    }

    /// <summary>
    /// 文章の設定.
    /// </summary>
    /// <param name="scr">Scr.</param>
    private void SetTalkSentence( string scr )
    {
		// Every label is cleared first, so lines from a longer earlier message do not remain.
		for (int i = 0; i < m_labTalk2.Length; i++) {
			m_labTalk2[i].Init();
		}

        string[] textArray = scr.Split('\n');

        // Lines beyond the label count are dropped: four lines with three labels show only the
        // first three.
        int loopNum = Mathf.Clamp(textArray.Length, 0, m_labTalk2.Length);
        for (int num = 0; num < loopNum; ++num)
        {
            //1文章ずつ実行.
            AnalisysSentence(textArray[num], m_labTalk2[num] );
        }
    }

    /// <summary>
    /// アノテーション文章の解析.
    /// </summary>
    /// <param name="txt">Text.</param>
    /// <param name="output"></param>
    private void AnalisysSentence( string txt, CommonTalkLab output )
	{
        output.SetTalkText(txt, true);
    }

    /// <summary>
    /// アノテーション文章の解析.
    /// </summary>
    /// <param name="txt">Text.</param>
    /// <param name="output"></param>
    private void AnalisysSentence( string txt, SentenceData output )
	{
        // Each "<rubi>…</rubi>" becomes its own segment. "A<rubi>xy</rubi>BC" splits into "A",
        // "<rubi>xy" and "BC". The body becomes "ABC" and the ruby becomes two full-width spaces,
        // then "xy", then 2*2-2 = 2 more spaces.
        string[] textArray = txt.Replace("</rubi>", "\n").Replace("<rubi>", "\n<rubi>").Split('\n');
        int rubyCount = 0;
        output.sRuby.text = string.Empty;
        output.sBody.text = string.Empty;
        for (int i = 0; i < textArray.Length; i++) {
            if (textArray[i].IndexOf("<rubi>") != -1) {
                textArray[i] = textArray[i].Replace("<rubi>", string.Empty);
                output.sRuby.text += textArray[i];
                //ルビの文字カウント
                rubyCount = textArray[i].Length;
            } else {
                if (textArray[i] == string.Empty)
                {
                    continue;
                }
                output.sBody.text += textArray[i];

                //文章を出力するだけ空白を差し込む.
                for (int loop = 1; loop <= textArray[i].Length * 2 - rubyCount; ++loop)
                {
                    output.sRuby.text += "　";
                }

                rubyCount = 0;
            }
        }
    }

    /// <summary>
    /// パラメータを設定.
    /// </summary>
    protected void SetParam(string name, string talk, bool isEnemy)
	{
		// The name is shown as "【name】" through the CommonTalkLab overload. The friend and enemy
		// windows are toggled so that exactly one is active.
		m_labName2.Init();

        AnalisysSentence(cKakkoStart + name + cKakkoEnd, m_labName2);

        // テキスト表示
        SetTalkSentence(talk);

        m_friendWindow.SetActive( ! isEnemy );
        m_enemyWindow.SetActive( isEnemy );
	}

    /// <summary>
    /// ウィンドウクローズ.
    /// </summary>
    public void CloseWindow()
	{
		// In manual mode each close shows the next queued message. An empty queue hides the window
		// and returns to script mode.
		if( bManual )
		{
			if( m_talkList.Count <= 0 ){
				m_windowParent.SetActive( false );
				bManual = false;
			}else{
				SetParam( m_talkList[0].name, m_talkList[0].talk, m_talkList[0].isEnemy );
				m_talkList.RemoveAt(0);
			}
			return;
		}
        // In script mode, analysis continues from m_curLine. A talk line updates the labels while
        // the window stays open.
        EReturnAnalysis ret = EReturnAnalysis.eContinue;
        do {
            ret = Analysis();
        } while( ret == EReturnAnalysis.eContinue );

        if (ret == EReturnAnalysis.eCloseWindow) {
            m_windowParent.SetActive(false);
        }
    }
	
	public void	UpdateTalkMessage( string name, string talk, bool isEnemy = false )
	{
		
		// The first manual message is shown at once and starts a new queue. Later messages wait in
		// the queue until CloseWindow removes them in order.
		if( ! bManual ){
			
			bManual = true;

			m_talkList = new System.Collections.Generic.List<TalkMessage>();

			// テキスト表示
			SetParam( name, talk, isEnemy );
			
			m_windowParent.SetActive(true);

            m_anim.Play();
		}
		else
		{
			m_talkList.Add( new TalkMessage( name, talk, isEnemy ));
		}
	}
}
