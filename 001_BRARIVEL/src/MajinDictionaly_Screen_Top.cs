/*
 * Shows every demon family as a two-page book spread, 18 entries per page split into left and
 * right tables of nine. Init gathers the families from master data, sorts them by CN and draws the
 * current page. DidTapNextPage and DidTapPrevPage only change m_page. Update then eases m_pageRate
 * toward m_page, scrubs a page-turn animation by the fractional part, clears the items while
 * turning and redraws once it settles. Tapping an item locks swiping while the details page is
 * open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;

public class MajinDictionaly_Screen_Top : UIBase
{
	public static MajinDictionaly_Screen_Top SharedInstance;
	private int m_page;
	private int m_pageDraw;
	private float m_pageRate;

	private IEnumerator m_coroutineAnimePlay;

	private List<DemonDictionalyData> m_dictionalyList;
	
	void Awake()
	{
        // Keeps the first instance as the shared one; any later copy destroys its own GameObject.
        if(SharedInstance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		SharedInstance = this;
	}

	public void Init()
	{
		m_dictionalyList = new List<DemonDictionalyData>();
		
		foreach(BRARIVEL.Net.Classes.Family em in MasterDataManager.SharedInstance.Cache.DEMON.FAMILY)
		{
			m_dictionalyList.Add(new DemonDictionalyData(em));
		}
		
		//---リストを昇順にしておく
		m_dictionalyList.Sort(
			delegate(DemonDictionalyData a, DemonDictionalyData b)
			{
				// Subtraction comparator gives ascending CN order.
				return a.FamilyData.CN - b.FamilyData.CN;
			}
		);

		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, new EventDelegate.Callback(DidTapBack));
		UpdateList();
	}


	/// <summary>
	/// リストを更新する
	/// </summary>
	public void UpdateList()
	{
		// Records the page now drawn so Update can tell when the list no longer matches m_page.
		m_pageDraw = m_page;
		RemoveItems<Majin_ListItem_Majin>();
		for(int ii = 0; ii < 9 + 9; ii++)
		{
			// Example: page 1, ii 10 gives idx 28, placed in the right table; indices past the
			// list end are skipped, so the last page can be partly empty.
			int idx = m_page * 18 + ii;
			if( idx >= m_dictionalyList.Count )
			{
				continue;
			}
			string parentName = string.Empty;
			if(ii >= 9) 
			{
				parentName = "ScrollListRight";
			}else
			{
				parentName = "ScrollListLeft";
			}
				
			
			GameObject obj = InstantiatePrefab(GetScript<UITable>(parentName).gameObject, "MajinDictionaly_ListItem_Majin");
			
			obj
			.AddComponent<MajinDictionaly_ListItem_Majin>()
			.Init(m_dictionalyList[idx].FamilyData, 
				(family) => 
				{
					// Swiping stays locked while the details page is open and is released by its
					// close callback.
					GetScript<SwipeController>(name).IsLock = true;
					MajinDetails_Screen.OpenMajinPage(family, () => { GetScript<SwipeController>(name).IsLock = false; });
				}
			);
		}
		GetScript<UITable>("ScrollListLeft").repositionNow = true;
		GetScript<UITable>("ScrollListRight").repositionNow = true;
	}


	/// <summary>
	/// Taps the back.
	/// </summary>
	void DidTapBack()
	{
        Scenes.ChangeBack();
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
	}

	/// <summary>
	/// Taps the next page.
	/// </summary>
	void DidTapNextPage()
	{
		m_page++;
		
		Sound_Manager.SE.PlaySE("016_menu_in", false, 0f);
	}
	
	/// <summary>
	/// Taps the prev page.
	/// </summary>
	void DidTapPrevPage()
	{
		m_page--;
		
		Sound_Manager.SE.PlaySE("016_menu_in", false, 0f);
	}

	/// <summary>
	/// アニメの再生
	/// </summary>
	IEnumerator AnimePlay(string name, Action didEnd = null)
	{
		GetScript<Animation>("anime").Stop();
		GetScript<Animation>("anime").Play(name);
		GetScript<Animation>("anime")[name].speed = 0f;
		while(GetScript<Animation>("anime").isPlaying)
		{
			yield return null;
		}

		if(didEnd != null) didEnd();
	}

	void Update()
	{
		GetScript<UIButton>("Btn_arrow_left").gameObject.SetActive(m_page > 0);
		// With 40 families, 40 / 18 = 2 in integer division, so the right arrow shows on pages 0
		// and 1 and allows page 2.
		GetScript<UIButton>("Btn_arrow_right").gameObject.SetActive(m_page < m_dictionalyList.Count / 18);

		string anime = "book_mekuri_in";
		// The clip is restarted paused whenever it stops, so its time can be driven by hand below.
		if(!GetScript<Animation>("anime").isPlaying)
		{
			GetScript<Animation>("anime").Play(anime);
			GetScript<Animation>("anime")[anime].speed = 0f;
		}

		float speed = (float)m_page - m_pageRate;
		// The rate covers a tenth of the remaining gap each frame: going from 0 to page 1 gives
		// 0.1, then 0.19, then 0.271.
		m_pageRate += speed * 0.1f;
		// Only the fractional part is used, so each page step plays the whole clip once over.
		float time = m_pageRate - (int)m_pageRate;
		GetScript<Animation>("anime")[anime].time = GetScript<Animation>("anime")[anime].length * time;
		// While the gap is above 0.1 the items are removed once, with -1 marking the cleared
		// state; after settling, UpdateList redraws the page.
		if(Mathf.Abs(speed) > 0.1f)
		{
			if(m_pageDraw != -1) 
			{
				RemoveItems<MajinDictionaly_ListItem_Majin>();
				m_pageDraw = -1;
			}
		}else{
			if(m_pageDraw != m_page) UpdateList();
		}
	}
}


/*******************************************
* DemonDictionalyData                      *
*  -- 図鑑の一覧に表示するデータ
*******************************************/
public class DemonDictionalyData
{
	Family	m_family;
	// ファミリのインスタンスを持つだけ //
	public DemonDictionalyData( Family family)
	{
		m_family = family;
	}

	public Family FamilyData{ get{ return m_family; } }
}
