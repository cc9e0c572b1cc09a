/*
 * Runs the glossary book, which has three parts: a title list showing eight term names per spread
 * across two 4-slot grids, category tabs, and a description view showing two terms per spread.
 * Holder objects for categories 1 to 5 are built once, sorted by KANA, padded with dummies and
 * handed to PageSelector. PageSelector calls SetTitleListItem or SetWordListItem for each visible
 * entry, and m_titleIndex or m_wordIndex picks the next slot, so the index must be reset before a
 * page fills. New terms shown in the description view collect in m_termCN, which drives NEW marks
 * and tab icons and is sent as read on close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System.Linq;

public class Glossary_View : UIBase
{
	/// <summary>
	/// Maps each CN to the category of the first title entry that holds it; filled once when the
	/// title list is built and read by both list-item callbacks.
	/// </summary>
	private Dictionary<int, int> m_CNCategory = new Dictionary<int, int>();

	private int m_titleIndex;
	private int m_wordIndex;

	/// <summary>
	/// CNs of new, non-dummy terms shown in the description view during this session; cleared by
	/// Read after the read request.
	/// </summary>
	private HashSet<int> m_termCN = new HashSet<int>();

	private PageSelector.Params m_titleParams;
	private PageSelector m_titleSelector = new PageSelector();

	private PageSelector.Params m_wordParams;
	private PageSelector m_wordSelector = new PageSelector();


	private System.Action m_didTapClose;
    public void Init(System.Action didTapClose)
    {
		m_didTapClose = didTapClose;
		EventDelegate.Set(GetScript<UIButton>("btn_close").onClick, DidTapClose);	// 閉じる	
		EventDelegate.Set(GetScript<UIButton>("btn_back").onClick, DidTapBack);		// 戻る

		// Every title slot button in both grids opens its term's description; DidTapTitle takes
		// the slot number from the parent's name.
		UIButton[] buttons = GetScript<Transform>("haiti__title_01").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			EventDelegate.Set(buttons[i].onClick, DidTapTitle);
		}

		buttons = GetScript<Transform>("haiti__title_02").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			EventDelegate.Set(buttons[i].onClick, DidTapTitle);
		}

		var termExists = GlossaryData.GetNewCategoryNumber ();
		var termsFrom = GlossaryData.GetCategoryNumber();

		buttons = GetScript<Transform>("toggle_tab_set").gameObject.GetComponentsInChildren<UIButton>(true);
		// Tab i stands for category i: its icon shows when the category has new terms, and it is
		// enabled only when the category has any terms.
		for (int i = 0; i < buttons.Length; i++)
		{
			EventDelegate.Set(buttons[i].onClick, DidTapTab);

			GetScript<Transform>("Btn_" + i.ToString("d2") + "/new_icon").gameObject.SetActive(termExists.Contains(i));
			GetScript<UIToggle>("Btn_" + i.ToString("d2")).value = false;
			GetScript<UIButton>("Btn_" + i.ToString("d2")).isEnabled = termsFrom.Contains(i);
		}
		
		// Btn_00 is hidden; the lists are built from categories 1 to 5 only.
		GetScript<UIToggle> ("Btn_00").gameObject.SetActive (false);
		
		GetScript<Transform>("word_Title_set").gameObject.SetActive(true);
		GetScript<Transform>("word_Description_set").gameObject.SetActive(false);

		Clear();
		
		// Builds the title list on the first call and shows its first spread.
		SetTitleSelectorParam(-1);
		
		var ar = new int[termsFrom.Count];
		termsFrom.CopyTo(ar);
		// The tab for the smallest category with terms is turned on; at least one category must
		// have terms for ar[0] to exist.
		System.Array.Sort(ar);

		GetScript<UIToggle> ("Btn_" + ar [0].ToString("d2")).value = true;
    }

	private void PreTurnPage()
	{
		// The grids stay hidden during the page-turn animation, and PostTurnPage shows them when
		// BookComponent's callback runs.
		GetScript<Transform>("haiti__title_01").gameObject.SetActive(false);
		GetScript<Transform>("haiti__title_02").gameObject.SetActive(false);
		GetScript<Transform>("haiti__word_01").gameObject.SetActive(false);
		GetScript<Transform>("haiti__word_02").gameObject.SetActive(false);
	}

	private void PostTurnPage()
	{
		GetScript<Transform>("haiti__title_01").gameObject.SetActive(true);
		GetScript<Transform>("haiti__title_02").gameObject.SetActive(true);
		GetScript<Transform>("haiti__word_01").gameObject.SetActive(true);
		GetScript<Transform>("haiti__word_02").gameObject.SetActive(true);
	}
	

	/// <summary>
	/// Class名が用語一覧
	/// </summary>
	private void SetTitleSelectorParam(int n, int page = 0)
	{

        // Holders are built only once; later calls only reposition the selector.
        if(m_titleParams == null)
        {
			m_titleParams = new PageSelector.Params()
			{
				uigrid1 = GetScript<Transform>("haiti__title_01"),
				uigrid2 = GetScript<Transform>("haiti__title_02"),
				hasHaiti1 = true,
				hasHaiti2 = true,
				uigrid1Max = 4,
				uigrid2Max = 4,
				leftArrow = GetScript<UIButton>("Btn_arrow_left"),
				rightArrow = GetScript<UIButton>("Btn_arrow_right"),
				objects = new List<GameObject>(),
	            SetListItem = SetTitleListItem,
				PrePage = DidTapPrevPage,
				NextPage = DidTapNextPage,
			};
            
            SetTitle(1);
            SetTitle(2);
            SetTitle(3);
            SetTitle(4);
            SetTitle(5);

            for(int i = 0 ; i < m_titleParams.objects.Count; i++)
            {
                var catId = m_titleParams.objects[i].GetComponent<Glossary_ListItem>().glossaryData.CN;

                // Only the first category seen for a CN is kept.
                if(!m_CNCategory.ContainsKey(catId))
                {
                     m_CNCategory[catId] = m_titleParams.objects[i].GetComponent<Glossary_ListItem>().glossaryData.Category;
                }
            }
        }

		if (m_titleSelector == null) 
		{
			m_titleSelector = new PageSelector ();
		}
		m_titleSelector.Init (m_titleParams, page);
		m_titleSelector.Reset();

		// The swipe controller's leftButton is bound to the right arrow and its rightButton to the
		// left arrow; SetWordSelectorParam uses the same crossing.
		SwipeController ctrl = Glossary_Screen.SharedInstance.SwipeController;
		ctrl.leftButton = GetScript<UIButton>("Btn_arrow_right");
		ctrl.rightButton = GetScript<UIButton>("Btn_arrow_left");
	}

	private void SetTitle(int n)
	{
		var terms = GlossaryData.GetTermsByCategory(n);
		terms.Sort (delegate(GlossaryData a, GlossaryData b) {
			return string.Compare(a.KANA, b.KANA);
		});
		foreach(var data in terms)
		{
			GameObject go = new GameObject ();
			go.AddComponent<Glossary_ListItem>().glossaryData = data;
			m_titleParams.objects.Add(go);
		}

		// ダミー追加
		int zanThing = terms.Count % 8;
		// Pads each category to a multiple of 8, one full spread of two 4-slot grids, so every
		// category starts on a new spread. Example: 13 terms leave 5, so 3 dummies bring the count
		// to 16.
		if(0 < zanThing)
		{
			for(int i = 0; i < 8 - zanThing; i++)
			{
				GameObject go = new GameObject();
				go.AddComponent<Glossary_ListItem>().SetDummy();
				m_titleParams.objects.Add(go);
			}
		}
	}

	/// <summary>
	/// Class名が用語
	/// </summary>
	private void SetWordSelectorParam(int n, int res)
	{
		if(m_wordParams == null)
		{
			m_wordParams = new PageSelector.Params()
			{
				uigrid1 = GetScript<Transform>("haiti__word_01"),
				uigrid2 = GetScript<Transform>("haiti__word_02"),
				hasHaiti1 = true,
				hasHaiti2 = true,
				uigrid1Max = 1,
				uigrid2Max = 1,
				leftArrow = GetScript<UIButton>("Btn_arrow_left"),
				rightArrow = GetScript<UIButton>("Btn_arrow_right"),
				objects = new List<GameObject>(),
				SetListItem = SetWordListItem,
				PrePage = DidTapPrevPage,
				NextPage = DidTapNextPage,
			};
            
			SetWord(1);
			SetWord(2);
			SetWord(3);
			SetWord(4);
			SetWord(5);
		}

		if (m_wordSelector == null) 
		{
			m_wordSelector = new PageSelector ();
		}
        
        // res is the two-digit slot suffix of the tapped title; the term in Lab_titleXX is looked
        // up in the word list by its CN.
        var gd =  GetScript<Glossary_ListItem>("Lab_title" + res.ToString("d2")).glossaryData;
        var cn = GetScript<Glossary_ListItem>("Lab_title" + res.ToString("d2")).glossaryData.CN;
        
        var p = m_wordParams.objects.FindIndex(a => a.GetComponent<Glossary_ListItem>().glossaryData.CN == cn);
        
        // Word spreads hold two entries, so an odd index moves back one to the left side of its
        // spread. Example: index 7 becomes 6, showing terms 6 and 7.
        p = (p&1) == 0 ? p : p-1;

        m_wordSelector.Init (m_wordParams, p);
        m_wordSelector.Reset();
        
		SwipeController ctrl = Glossary_Screen.SharedInstance.SwipeController;
		ctrl.leftButton = GetScript<UIButton>("Btn_arrow_right");
		ctrl.rightButton = GetScript<UIButton>("Btn_arrow_left");
	}

	private void SetWord(int n)
	{
		var terms = GlossaryData.GetTermsByCategory(n);
		terms.Sort (delegate(GlossaryData a, GlossaryData b) {
			return string.Compare(a.KANA, b.KANA);
		});

		foreach(var data in terms)
		{
			GameObject go = new GameObject ();
			go.AddComponent<Glossary_ListItem>().glossaryData = data;
			m_wordParams.objects.Add(go);
		}

		// ダミー追加
		int zanThing = terms.Count % 2;
		// Pads each category to an even count so its terms start on a left page.
		if(0 < zanThing)
		{
			for(int i = 0; i < 2 - zanThing; i++)
			{
				GameObject go = new GameObject();
				go.AddComponent<Glossary_ListItem>().SetDummy();
				m_wordParams.objects.Add(go);
			}
		}

	}

	private void DidTapPrevPage()
	{                
		Sound_Manager.SE.PlaySE (ESEKind.eENTER);
		// Before the turn, the slots about to be refilled are cleared and their index reset; which
		// slots depends on whether the title set or the word set is visible.
		if(GetScript<Transform>("word_Title_set").gameObject.GetActive())
		{
			Clear();
		}
		else
		{
			m_wordIndex = 0;

			GetScript<Glossary_ListItem>("Glossary_ListItem00").ClearWord();
			GetScript<Glossary_ListItem>("Glossary_ListItem01").ClearWord();
		}

		PreTurnPage();

		var bookComp = Glossary_Screen.SharedInstance.BookComponent;

		bookComp.StartPageIn( () => {
			PostTurnPage();
		});
	}

	private void DidTapNextPage()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eENTER);
		// Same clearing as DidTapPrevPage; only the BookComponent animation differs.
		if(GetScript<Transform>("word_Title_set").gameObject.GetActive())
		{
			Clear();
		}
		else
		{
			m_wordIndex = 0;

			GetScript<Glossary_ListItem>("Glossary_ListItem00").ClearWord();
			GetScript<Glossary_ListItem>("Glossary_ListItem01").ClearWord();
		}
		
		PreTurnPage();

		var bookComp = Glossary_Screen.SharedInstance.BookComponent;
		
		bookComp.StartPageOut( () => {
			PostTurnPage();
		});
	}

	/// <summary>
	/// ページングを変えるときの処理用
	/// </summary>
	private void Clear()
	{
		// Title slots are refilled from slot 0 by SetTitleListItem.
		m_titleIndex = 0;

		// Inactive slots are included so that slots hidden as dummies are cleared too.
		foreach(var scr in GetScript<Transform>("haiti__title_01").gameObject.GetComponentsInChildren<Glossary_ListItem>(true))
		{
			if(scr.GetComponent<Glossary_ListItem>() != null)
			{
				scr.GetComponent<Glossary_ListItem>().ClearTitle();
			}
		}

		foreach(var scr in GetScript<Transform>("haiti__title_02").gameObject.GetComponentsInChildren<Glossary_ListItem>(true))
		{
			if(scr.GetComponent<Glossary_ListItem>() != null)
			{
				scr.GetComponent<Glossary_ListItem>().ClearTitle();
			}
		}
	}

	private void SetTitleListItem(GameObject go)
	{
		// Slots are named Lab_title plus a two-digit index and are filled in the order
		// PageSelector calls this method.
		var uilab = GetScript<Glossary_ListItem>("Lab_title" + m_titleIndex.ToString("d2"));
        var data = go.GetComponent<Glossary_ListItem>().glossaryData;
        var page = m_titleSelector.PageNum;

        uilab.SetTitle(go.GetComponent<Glossary_ListItem>().glossaryData, page);
        m_titleIndex++;

		// Terms already viewed this session lose their NEW mark even if the master data still
		// flags them as new.
		if(m_termCN.Contains(data.CN))
		{
            uilab.ClearNewMark();
        }

		// The active tab is read before the loop below turns every toggle off.
		var current_category = GetCurrentCategory();

		var buttons = GetScript<Transform>("toggle_tab_set").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			GetScript<UIToggle> ("Btn_" + i.ToString("d2")).value = false;
		}

		// The tab follows the entry's own category when m_CNCategory holds that same category for
		// its CN; otherwise the tab that was active before the reset is turned back on. This runs
		// for every slot, so the last slot filled decides the tab.
		if(m_CNCategory[data.CN] == data.Category)
		{
			current_category = data.Category;
		}

		GetScript<UIToggle> ("Btn_" + current_category.ToString("d2")).value = true;
	}

	private void SetWordListItem(GameObject go)
	{
		GetScript<Glossary_ListItem>("Glossary_ListItem" + m_wordIndex.ToString("d2")).SetWord(go.GetComponent<Glossary_ListItem>().glossaryData);
		var uilab = GetScript<Glossary_ListItem>("Glossary_ListItem" + m_wordIndex.ToString("d2"));
		// The check runs before the term is added below, so the first showing of a new term keeps
		// its mark and later showings hide it.
		if(m_termCN.Contains(go.GetComponent<Glossary_ListItem>().glossaryData.CN))
		{
			uilab.ClearNewMark();
		}
        m_wordIndex++;

        var data = go.GetComponent<Glossary_ListItem>().glossaryData;
        if (data.IsNew && !go.GetComponent<Glossary_ListItem>().isDummy()) 
        {
			m_termCN.Add(go.GetComponent<Glossary_ListItem>().glossaryData.CN);
        }

        var current = m_termCN;

		var current_category = GetCurrentCategory();

		var buttons = GetScript<Transform>("toggle_tab_set").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			GetScript<UIToggle> ("Btn_" + i.ToString("d2")).value = false;

			// A tab's icon stays on while at least one of its new terms is unviewed. Example: with
			// 3 new terms, 2 viewed keeps it on and all 3 viewed hides it; a category with no new
			// terms hides it.
			var terms = GlossaryData.GetNewTermsByCategory(i);
			var cnt = 0;
			foreach(var term in terms)
			{
				cnt += m_termCN.Contains(term.CN) ? 1 : 0;
			}

			GetScript<Transform>("Btn_" + i.ToString("d2") + "/new_icon").gameObject.SetActive(terms.Count > 0 && cnt != terms.Count);
		}

        if(m_CNCategory[data.CN] == data.Category)
        {
            current_category = data.Category;
        }

        GetScript<UIToggle> ("Btn_" + current_category.ToString("d2")).value = true;
	}


	private void DidTapTitle()
	{
		// Switches to the description view: the close button is hidden and the back button shown.
		SwitchCloseAndBackButtonActive(false);
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// 説明を表示する
		GetScript<Transform>("word_Title_set").gameObject.SetActive(false);
		GetScript<Transform>("word_Description_set").gameObject.SetActive(true);

		// The tapped button's parent name must end in two digits giving the title slot; otherwise
		// the view switches but no word page is loaded.
		var obj = UIButton.current.transform.parent.name;
		int len = obj.Length;

		int result;

		// 末尾に"XX"という文字列があるかを判定
		if (int.TryParse (obj.Substring(len - 2), out result))
		{
			// Word slots are reset before the selector fills them.
			m_wordIndex = 0;
			GetScript<Glossary_ListItem>("Glossary_ListItem00").ClearWord();
			GetScript<Glossary_ListItem>("Glossary_ListItem01").ClearWord();	

			SetWordSelectorParam(-1, result);
        }
	}

	private void DidTapTab()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);

		// ページをロードする
		var obj = UIButton.current.name;
		int len = obj.Length;

		int result;

		// 末尾に"XX"という文字列があるかを判定
		if (int.TryParse (obj.Substring(len - 2), out result))
		{
			SwitchCloseAndBackButtonActive(true);
			GetScript<Transform>("word_Title_set").gameObject.SetActive(true);
			GetScript<Transform>("word_Description_set").gameObject.SetActive(false);

			Clear();

			// Finds the category's first entry, divides by the 4-slot grid size and rounds down to
			// even to get the spread start. Padding to 8 keeps this even already; for example,
			// entry 24 gives 6. When no entry matches, -1 / 4 is 0 in C#, so the first spread
			// shows.
			var index = m_titleParams.objects.FindIndex(a => a.GetComponent<Glossary_ListItem>().glossaryData.Category == result);
			index /= m_titleParams.uigrid1Max;

			index = (index&1) == 0 ? index : index-1;

			SetTitleSelectorParam(-1, index);
        }
	}

	private void SwitchCloseAndBackButtonActive(bool flag)
	{
		GetScript<UIButton>("btn_close").gameObject.SetActive(flag);
		GetScript<UIButton>("btn_back").gameObject.SetActive(!flag);
	}

	private void DidTapBack()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		
		SwitchCloseAndBackButtonActive(true);
		
		GetScript<Transform>("word_Title_set").gameObject.SetActive(true);
		GetScript<Transform>("word_Description_set").gameObject.SetActive(false);
		
		Clear();
		
		// The word selector's PageNum is used as an index into the word holders, giving the left
		// term of the current spread.
		var gd = m_wordParams.objects[m_wordSelector.PageNum];
		
		var index = m_titleParams.objects.FindIndex(a => a.GetComponent<Glossary_ListItem>().glossaryData.CN == gd.GetComponent<Glossary_ListItem>().glossaryData.CN);
		// Example: a term at title index 13 gives 13 / 4 = 3, rounded down to 2, which is the
		// spread holding entries 8 to 15.
		index /= m_titleParams.uigrid1Max;
		index = (index&1) == 0 ? index : index-1;

		SetTitleSelectorParam(-1, index);
	}

	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL);

		// Closing acts only in the title view; in the description view
		// SwitchCloseAndBackButtonActive hides the close button.
		if(GetScript<Transform>("word_Title_set").gameObject.GetActive())
		{
			StartCoroutine(Read(this.m_termCN));
		}
	}

	private IEnumerator Read(HashSet<int> p)
	{
        // 参照した用語を既読に

        if (p != null && p.Count > 0)
		{
			// Input stays locked while the read request runs.
			LockInputManager.SharedInstance.IsLock = true;
			int[] param = new int[p.Count];
            p.CopyTo(param);
		    var coroutine = APIHelper.ReqTerminologyRead (param);
		    yield return StartCoroutine(coroutine);
            LockInputManager.SharedInstance.IsLock = false; 

            m_termCN.Clear();
            
		    // The request coroutine's last yielded value is taken as the result; when it is false,
		    // the view stays open and nothing is destroyed.
		    if (!(bool)coroutine.Current)
            {
                // エラー
                yield break;
            }
        }

		// Holder objects created with new GameObject() sit at the scene root, not under this view,
		// so they must be destroyed here explicitly.
		if(m_wordParams != null && m_wordParams.objects != null)
		{
			for(int i = 0; i < m_wordParams.objects.Count; i++)
			{
				if(m_wordParams.objects[i] != null)
				{
					Destroy(m_wordParams.objects[i]);
				}
			}
		}

		if(m_titleParams != null && m_titleParams.objects != null)
		{
			for(int i = 0; i < m_titleParams.objects.Count; i++)
			{
				if(m_titleParams.objects[i] != null)
				{
					Destroy(m_titleParams.objects[i]);
				}
			}
		}

		if(m_didTapClose != null)
		{
			// Glossary_Screen passes its DidTapBack here, and that callback destroys the screen
			// and this view's object.
			m_didTapClose();
		}
		Destroy(gameObject);
	}

	private int GetCurrentCategory()
	{
		var buttons = GetScript<Transform>("toggle_tab_set").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			// The first toggled-on tab wins; 0 is returned when none is on.
			if(GetScript<UIToggle> ("Btn_" + i.ToString("d2")).value)
			{
				return i;
			}
		}

		return 0;
	}

	private void ChangeCategoryToggle(int n)
	{
		var buttons = GetScript<Transform>("toggle_tab_set").gameObject.GetComponentsInChildren<UIButton>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			// Same off-then-on pattern the list callbacks use, leaving only tab n on.
			GetScript<UIToggle> ("Btn_" + i.ToString("d2")).value = false;
		}

		GetScript<UIToggle> ("Btn_" + n.ToString("d2")).value = true;
	}
}
