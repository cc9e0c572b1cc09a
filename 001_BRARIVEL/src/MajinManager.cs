/*
 * Runs the majin top screen: two sets of three buttons, a scene change for each action, and a
 * talking window fed by a Resources text file. Each file is trimmed and split on CRLF into pages,
 * and m_showingLine picks the current page. AnalyzeText splits that page on "<br>" into a name and
 * up to three sentences, moving each "<rubi>...</>" reading into the matching ruby label. The
 * remodel button swaps to the second button set and second text file, and back restores the first;
 * each restarts at page 0.
 */
using UnityEngine;

public class MajinManager : MonoBehaviour
{
	
	public enum eBackBtn
	{
		HOME,		// ホームへ戻る
		BACK,		// 1ページ戻る
	}
	
	public enum eSelectBtnSet
	{
		SET1,		// 左下、右上、右下のセット
		SET2,		// 左上、左下、右下のセット
	}
	
	public enum eSelectBtn1
	{
		REMODELING,		// モデル&パーツ強化
		SELL,			// 売却
		DICTIONARY,		// 図鑑
	}
	
	public enum eSelectBtn2
	{
		REARRANGE,		// パーツ配置
		REINFORCEMENT,	// パーツ強化
		COMPOSITION,	// 合成
	}
	
	public enum eTalkingLabel
	{
		NAME_RUBI,
		NAME,
		SENTENCE1_RUBI,
		SENTENCE1,
		SENTENCE2_RUBI,
		SENTENCE2,
		SENTENCE3_RUBI,
		SENTENCE3,
	}
	
	private const int SELECT_BTN_SET_MAX = 2;
	private const int SELECT_BTN_MAX = 3;
	private const int BACK_BTN_MAX = 2;
	
	private const int TALKING_PAGE_MAX = 2;
	private const int TALKING_LABEL_MAX = 8;
	
	/// <summary>
	/// Full-width space used to pad ruby text.
	/// </summary>
	private const string BLANK = "　";
	private const string RUBI_START_TAG = @"<rubi>";
	private const string RUBI_END_TAG = "</>";
	private const string TEXT_CRLF = "\r\n";
	private const string TEXT_BR = "<br>";
	
	/// <summary>
	/// Indexed by casting eTalkingLabel to int, so the array must be ordered like the enum.
	/// </summary>
	[SerializeField] private UILabel[]		m_talkingLabel = new UILabel[TALKING_LABEL_MAX];
	[SerializeField] private GameObject[]	m_selectBtnSet = new GameObject[SELECT_BTN_SET_MAX];
	
	/// <summary>
	/// Index into m_textList; each load resets it to 0.
	/// </summary>
	private int m_showingLine;	// 表示している行
	private string[] m_textList;
	
	void Start ()
	{
		if (false == Load())
		{
			// 読み込み失敗
		}
		
		for (int i=0; i<m_textList.Length; ++i)
		{
		}
		
		// Cleared first because AnalyzeText writes only the labels for columns the page actually
		// has.
		for (int i=0; i<m_talkingLabel.Length; ++i)
		{
			m_talkingLabel[i].text = string.Empty;
		}
		
		
		AnalyzeText();
		TutorialController.UpdatePoint( "MAJIN_TOP" );

		//フェードイン
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}

	//-------------------------------------
	//　ボタン
	//-------------------------------------
	public void OnRemodeling()
	{
		m_selectBtnSet[(int)eSelectBtnSet.SET1].SetActive(false);	
		m_selectBtnSet[(int)eSelectBtnSet.SET2].SetActive(true);	
		Load2();
		AnalyzeText();
		TutorialController.UpdatePoint( "MAJIN_REMODELING_TAP" );
	
	}
	
	public void OnSell()
	{
		Scenes.Change(ESceneID.eMAJIN_SELL);
	}
	
	public void OnDictionary()
	{
		Scenes.Change(ESceneID.eMAJIN_DICTIONARY);
	}
	
	public void OnRearrange()
	{
		Scenes.Change(ESceneID.eMAJIN_REARRANG);
	}
	
	public void OnReinforcement()
	{
		Scenes.Change(ESceneID.eMAJIN_REINFORCEMENT);
		TutorialController.UpdatePoint( "MAJIN_REINFORCEMENT_TAP" );
	}
	
	public void OnComposition()
	{
		Scenes.Change(ESceneID.eMAJIN_COMPOSITION);
	}
	
	public void OnHome()
	{
		Scenes.Change(ESceneID.eHOME);
	}
	
	public void OnBack()
	{
		m_selectBtnSet[(int)eSelectBtnSet.SET1].SetActive(true);	
		m_selectBtnSet[(int)eSelectBtnSet.SET2].SetActive(false);
		Load();
		AnalyzeText();
	}
	
	public void OnTalkingWindow()
	{
		m_showingLine++;
		// Only pages 0 and 1 are ever drawn; further taps keep counting but return before
		// redrawing.
		if( m_showingLine>=TALKING_PAGE_MAX )
			return;


		for (int i=0; i<m_talkingLabel.Length; ++i)
		{
			m_talkingLabel[i].text = string.Empty;
		}
		AnalyzeText();		
	}

	private void AnalyzeText()
	{
		// Column 0 feeds the name labels, and columns 1 to 3 feed the sentence labels.
		string[] col = m_textList[m_showingLine].Split( new string[]{TEXT_BR}, System.StringSplitOptions.None );
		
		for( int i=0; i<col.Length; ++i )
		{
			int start = 0;
			string before = string.Empty;
			
			while(true)
			{
				// The search resumes from the last tag position, since each found tag has already
				// been removed from the column.
				start = col[i].IndexOf(RUBI_START_TAG, start);
				
				if( start<0 )
				{
					// ルビタグがなくで次のテキストの表示へ
					eTalkingLabel num = GetTalkingLabelNum(i, false);
					SetTalkingLabel(num, col[i]);
					break;
				}
				
				int end = col[i].IndexOf(RUBI_END_TAG, start);
				int index = (start + RUBI_START_TAG.Length);
				int length = (end-index);
				eTalkingLabel num2 = GetTalkingLabelNum(i, true);
				
				string rubi = col[i].Substring(index, length);
				string rubi2 = rubi;
				// Pads the ruby so it starts over its base text, counting two blanks per base
				// character minus the length already in the ruby line. For "ABC<rubi>xy</>D",
				// start is 3, so the ruby line becomes 6 blanks plus "xy". The base becomes
				// "ABCD", and the next search finds no tag, so the loop ends.
				for( int j=0; j<(start*2)-before.Length; ++j )
				{
					rubi2 = BLANK + rubi2;
				}
				before += rubi2;

				SetTalkingLabel(num2, before );
				
				eTalkingLabel num1 = GetTalkingLabelNum(i, false);
				// ルビタグを消す
				string target = RUBI_START_TAG + rubi + RUBI_END_TAG;
				// string.Replace removes every copy of this exact tag, not just the first.
				col[i] = col[i].Replace(target, string.Empty);
				SetTalkingLabel(num1, col[i]);
			}
		}		
	}
	
	private bool Load()
	{
		m_showingLine = 0;
		
		TextAsset ta = (TextAsset)Resources.Load("Majin/Text/majin_top");
		if (null == ta)
		{
			return false;
		}
		string objText = ta.text.Trim();
		m_textList = objText.Split(new string[]{TEXT_CRLF}, System.StringSplitOptions.None);
		
		return true;
	}
	
	private bool Load2()
	{
		m_showingLine = 0;
		
		TextAsset ta = (TextAsset)Resources.Load("Majin/Text/majin_top2");
		if (null == ta)
		{
			return false;
		}
		string objText = ta.text.Trim();
		m_textList = objText.Split(new string[]{TEXT_CRLF}, System.StringSplitOptions.None);
		
		return true;
	}
	
	private eTalkingLabel GetTalkingLabelNum(int i, bool rubi)
	{
		eTalkingLabel ret = eTalkingLabel.NAME_RUBI;
		switch(i)
		{
			case 0:
				ret = rubi? eTalkingLabel.NAME_RUBI : eTalkingLabel.NAME;
				break;
			case 1:
				ret = rubi? eTalkingLabel.SENTENCE1_RUBI : eTalkingLabel.SENTENCE1;
				break;
			case 2:
				ret = rubi? eTalkingLabel.SENTENCE2_RUBI : eTalkingLabel.SENTENCE2;
				break;
			case 3:
				ret = rubi? eTalkingLabel.SENTENCE3_RUBI : eTalkingLabel.SENTENCE3;
				break;
			// Columns past 3 fall back to NAME_RUBI.
			default:
				break;
		}
		return ret;
	}

	private void SetTalkingLabel(eTalkingLabel num, string str)
	{
		m_talkingLabel[(int)num].text = str;		
	}
}
