/*
 * Shows the conversation backlog as a two-page book whose entries live in the mission log data of
 * GameStateManager. SetLog appends each message as one entry with optional voice data, and
 * LogOpen, or setting active_log, opens the book at the newest spread. On each page turn run by
 * the base book component, PreTurnPage recounts pages and PostTurnPage redraws through DispLog.
 * DispLog also stores each side's character and voice IDs for OnTapVo01 and OnTapVo02.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Adv2;

public class AdvLogManager : BookComponent
{
    public bool active_log;//LogBook表示フラグ

	public bool isLogDraw;

    public UILabel page1;
    public UILabel page2;

    public int makepagenum;//ページ数計算

    public UIButton m_btnClose;

    //本の親オブジェ
    public GameObject m_BookObj;

	//ログテキストラベル
	public CommonTalkLab[] m_listLogLabel;

    //ログVOボタン表示領域
    public GameObject[] m_btnPlayVO;

    //VOハンドラー
    private GameObject m_voHandle;

    //記憶しておくテキスト
    private string m_log = string.Empty;

	//１ページの表示数
	private readonly int cDispPageNum = 2;

    //閉じるボタン押下時のイベント
    private List<Action> m_tapCloseList = new List<Action>();

    //VO再生のためのキャラと再生番号
    private int[] m_pageCharaID = new int[2];
    private int[] m_pageVoID = new int[2];


    public void SetMessageDrawFlag(bool flg)
    {
    }


    protected override void Start()
    {
        base.Start();
        //レイヤー設定
        foreach (Renderer renderer in m_BookObj.GetComponentsInChildren<Renderer>())
        {
                // GetComponentsInChildren without includeInactive reaches only active renderers,
                // so inactive ones keep their layer.
                renderer.gameObject.layer = LayerMask.NameToLayer("BOOKUI");
        }

        EventDelegate.Add(m_btnPlayVO[0].GetComponent<UIButton>().onClick, OnTapVo01);
        EventDelegate.Add(m_btnPlayVO[1].GetComponent<UIButton>().onClick, OnTapVo02);

        EventDelegate.Add(m_btnClose.onClick, OnTapClose);

        // Page turns recount before the animation and redraw after it.
        EventDelegate.Add(PreTurnPageEvent, PreTurnPage);
        EventDelegate.Add(PostTurnPageEvent, PostTurnPage);
    }

    protected override void Update()
    {
        //アクティブからログオープン
        if (active_log)
        {
            // The flag opens the book once and is cleared so later frames do not reopen it.
            LogOpen();
            active_log = false;
        }

        OnTurnPage();
    }

    public void SetLog(string log_str, ParamVoScript paramVO)
    {
		//ログ登録は保留
        if (string.IsNullOrEmpty(log_str))
        {
			return;
        }

        //受け取ったログテキストを保持
        m_log += log_str;

		//改ページコードで文章を分割
        string[] page_data = log_str.Split(new string[] { "\n\n" }, StringSplitOptions.None);

        //もともとのログページと追加行数からページMAXを計算
        makepagenum = GameStateManager.Mission.GetLogDataList().Length + page_data.Length;

		// The whole message becomes one entry, split into lines at each newline.
		LogPage addLog = new LogPage();
		addLog.line = log_str.Split('\n');
		if(paramVO != null){
			addLog.isVO = true;
			addLog.voCharaID = paramVO.charaID;
			addLog.voID = paramVO.voID;
		}
		GameStateManager.Mission.AddLogData(addLog);

		// Rounds up entries over two: makepagenum 7 gives 7/2 + 7%2 = 4 spreads. makepagenum was
		// taken before AddLogData plus the blank-line parts, e.g. 5 entries and a message with one
		// blank line give 7.
		m_pageMax = makepagenum / cDispPageNum + makepagenum % cDispPageNum;
    }

    //ブックを初期化してラベルにログを代入する
    private void InitLog()
    {
        //ラベルの初期化
        foreach (GameObject btnObj in m_btnPlayVO)
            btnObj.SetActive(false);
        foreach (CommonTalkLab label in m_listLogLabel)
            label.Init();

        //ページ数確認
        makepagenum = GameStateManager.Mission.GetLogDataList().Length;
		// Same rounding from the stored entries alone: 5 entries give 3 spreads, none give 0.
		m_pageMax = makepagenum / cDispPageNum + makepagenum % cDispPageNum;
    }

    //指定したページのログを表示する
    private void DispLog()
    {
		//ログがなければ抜ける
		int prevInfoIndex = (m_pageMax - 1 - NowPage) * cDispPageNum;

		// Spread 0 is the newest: with 5 entries and 3 spreads, NowPage 0 starts at entry 4 and
		// NowPage 2 at entry 0. A negative start, as with no entries, leaves the labels as InitLog
		// cleared them.
		if( prevInfoIndex < 0 ){
			return ;
		}

        LogPage[] PresentData = GameStateManager.Mission.GetLogDataList();

		// The labels are split evenly between the two sides; lines past a side's share are not
		// shown.
		int labelPerPage = m_listLogLabel.Length / cDispPageNum;

		for( int i = 0 ; i < cDispPageNum && prevInfoIndex + i < PresentData.Length ; i++ ) {
			int pageLoopNum = Mathf.Min(PresentData[prevInfoIndex + i].line.Length, labelPerPage);

			for (int j = 0; j < pageLoopNum; j++) {
				m_listLogLabel[j + i * labelPerPage].SetTalkText(PresentData[prevInfoIndex + i].line[j], true);
			}

            //VOボタン表示とか色々
            m_btnPlayVO[i].SetActive(PresentData[prevInfoIndex + i].isVO);
            // Kept per side for the voice buttons; with an odd count the newest spread fills only
            // the first side.
            m_pageCharaID[i] = PresentData[prevInfoIndex + i].voCharaID;
            m_pageVoID[i] = PresentData[prevInfoIndex + i].voID;
		}
        
		page1.text = m_pageMax.ToString();
		// page1 shows the total and page2 the current spread counted from 1.
		page2.text = (NowPage + 1).ToString();
    }

    //ログBookを開く
    public void LogOpen()
    {
        gameObject.SetActive(true);
		isLogDraw = true;

		// InitLog must run before DispLog, since it sets m_pageMax.
		InitLog();

        //Book開いた時は必ず１ページから
        NowPage = 0;

        //ログをセットする
        DispLog();
        SetArrow();
    }

	public void LogClose()
	{
		gameObject.gameObject.SetActive(false);
		isLogDraw = false;
	}


    //次ページ
    public void PageNext()
    {
        StartCoroutine(PlayPageAnim(false));
    }


    //前ページ
    public void PageBack()
    {
        StartCoroutine(PlayPageAnim(true));
    }

    //ログを消す処理
    public void LogClear()
    {
        //位置初期化
       this.gameObject.transform.localPosition = this.gameObject.transform.position;
        //ページ更新
        makepagenum = 0;
        // The kept text and the mission's log pages, which the book reads, are removed.
        m_log = string.Empty;
        GameStateManager.Mission.ClearLogData();
    }

    //ログテキストを返す
    public string GetLog()
    {
        return m_log;
    }

    /// <summary>
    /// ページめくりアニメ前
    /// </summary>
    private void PreTurnPage()
    {
        //ページめくり音
        Sound_Manager.SE.PlaySE(ESEKind.ePAGE);

        //ログ初期化
        InitLog();
    }

    /// <summary>
    /// ページめくりアニメ後
    /// </summary>
    private void PostTurnPage()
    {
        //ログセット
        DispLog();
    }

    //外部から閉じるボタン押下時の動作を登録する
    public void AddTapCloseBtnEvent(Action item)
    {
        //コール内容がかぶったらコールしない
        if (m_tapCloseList.Contains(item))
            return;

        m_tapCloseList.Add(item);
    }

    //押下時は定義された動作を実行して閉じる
    private void OnTapClose()
    {
        //コール中は多重はじく
        if (m_isPlaying)
            return;

        // Handlers run in registration order; this method does not itself hide the book.
        foreach (Action item in m_tapCloseList)
        {
            if (item != null)
                item();
        }
    }

    public void OnTapVo01()
    {
        //もし再生中なら何もしない
        if (m_voHandle != null)
            return;

        // A voice starts only while m_voHandle is null, which Unity's equality also reports for a
        // destroyed GameObject.
        m_voHandle = Sound_Manager.VO.PlayCharaVO(m_pageCharaID[0], m_pageVoID[0]);
    }

    public void OnTapVo02()
    {
        //もし再生中なら何もしない
        if (m_voHandle != null)
            return;

        m_voHandle = Sound_Manager.VO.PlayCharaVO(m_pageCharaID[1], m_pageVoID[1]);
    }
}
