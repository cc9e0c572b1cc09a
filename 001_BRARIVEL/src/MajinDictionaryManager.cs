/*
 * Builds the dictionary book's two facing pages at start, each a 3 by 3 grid of list items cloned
 * from one prefab. The first page shows book IDs 1 to 9. The second looks up IDs 10 to 18,
 * numbered from "No. 010", but fills only its first slot with entry data. Every item's button
 * calls OnMajinSelect with the item itself. The sort and arrange buttons are hidden, and back
 * returns to the previous scene with a cancel sound.
 */
using UnityEngine;

public class MajinDictionaryManager : MonoBehaviour
{
	/// <summary>
	/// Items per page; it is also the numbering offset for the second page.
	/// </summary>
	private const int MAJIN_ITEM_MAX = 9;
	
	private const string MAJIN_ICON_NAME = "icon_majin_";
	private const string MAJIN_RARITY_NAME = "icon_rarity_";
	private const string MAJIN_ELEMENT_NAME = "icon_element_";

	private const string LISTITEM14 = "listitem_14_";
	private const string MAJIN_LIST_TAG = "Prefab";
	
	[SerializeField] private GameObject	m_arrangeWindow;
	[SerializeField] private GameObject m_arrangeBtn;
	[SerializeField] private GameObject m_sortBtn;
	[SerializeField] private GameObject	m_backBtn;
	[SerializeField] private Animation	m_bookAnime;
	[SerializeField] private GameObject m_majinPrefab1Root;
	[SerializeField] private GameObject m_majinPrefab2Root;
	[SerializeField] private GameObject m_majinPrefab;

	void Start()
	{
		m_sortBtn.SetActive(false);
		m_arrangeBtn.SetActive(false);
		
		setMajinList(m_majinPrefab1Root);
		setMajinList2(m_majinPrefab2Root);
		
		//フェードイン
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}

//-------------------------------------
//　ボタンイベント
//-------------------------------------
	public void OnArrangeBtn()
	{
		
	}
	
	public void OnSortBtn()
	{
		
	}
	
	public void OnBack()
	{
		Scenes.ChangeBack();
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}
	
	public void OnMajinSelect(GameObject obj)
	{
		
	}
	
	private void setMajinList(GameObject rootObj)
	{
		for(int i = 0; i < MAJIN_ITEM_MAX; i++)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(m_majinPrefab);
			obj.transform.parent = rootObj.transform;
			// Slot i goes to row i/3 and column i%3. Rows sit at y 130, -20 and -170, and columns
			// at x -122, 12 and 146, so slot 5 lands at (146, -20).
			float y = (i / 3) * -150 + 130;
			if((i % 3) == 1)
			{
				obj.transform.localPosition
				= new Vector3(12f,y,0);
			}
			else if((i % 3) == 2)
			{
				obj.transform.localPosition
				= new Vector3(146f,y,0);
			}
			else
			{
				obj.transform.localPosition
				= new Vector3(-122f,y,0);
			}
			obj.transform.localScale = Vector3.one;
			obj.tag = MAJIN_LIST_TAG;
			// Names run from "listitem_14_000" to "listitem_14_008" on both pages.
			obj.name = LISTITEM14 + i.ToString("D3");

			// Building the EventDelegate from the method name exposes its parameter, which is
			// bound to this item so the handler receives it.
			EventDelegate dgAddPickUp = new EventDelegate(this, "OnMajinSelect");
			EventDelegate.Parameter param = dgAddPickUp.parameters[0];
			param.obj = obj;
			UIButton btn = obj.GetComponent<UIButton>();
			btn.onClick.Add(dgAddPickUp);

			// Book IDs are 1-based, so slot i reads ID i+1.
			BRARIVEL.Net.tm_majin_info_list listData = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID(i+1);

			MajinListItem script = obj.GetComponent<MajinListItem>();

			if (listData != null)
			{
				// Sprite names are zero-padded: book ID 7 gives "icon_majin_007" and rarity 4
				// gives "icon_rarity_04". defend_attr 3 gives "icon_element_02" because the
				// attribute is shifted down by one.
				script.Set2(i, listData.name, 1, MAJIN_ICON_NAME + listData.book_id.ToString("D3")
					, MAJIN_RARITY_NAME + listData.rarity.ToString("D2")
					, MAJIN_ELEMENT_NAME + (listData.defend_attr-1).ToString("D2"));
			}
			else
			{
				// Missing entries show the "icon_majin_none" icon and the rarity 02 frame, with no
				// name and no element sprite.
				script.Set2(i, string.Empty, 1, "icon_majin_none"
					, MAJIN_RARITY_NAME + 2.ToString("D2")
					, string.Empty);
			}
		}
	}

		private void setMajinList2(GameObject rootObj)
		{
			for(int i = 0; i < MAJIN_ITEM_MAX; i++)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(m_majinPrefab);
				obj.transform.parent = rootObj.transform;
				float y = (i / 3) * -150 + 130;
				if((i % 3) == 1)
				{
					obj.transform.localPosition
						= new Vector3(12f,y,0);
				}
				else if((i % 3) == 2)
				{
					obj.transform.localPosition
						= new Vector3(146f,y,0);
				}
				else
				{
					obj.transform.localPosition
						= new Vector3(-122f,y,0);
				}
				obj.transform.localScale = Vector3.one;
				obj.tag = MAJIN_LIST_TAG;
				obj.name = LISTITEM14 + i.ToString("D3");
				
				EventDelegate dgAddPickUp = new EventDelegate(this, "OnMajinSelect");
				EventDelegate.Parameter param = dgAddPickUp.parameters[0];
				param.obj = obj;
				UIButton btn = obj.GetComponent<UIButton>();
				btn.onClick.Add(dgAddPickUp);

				MajinListItem script = obj.GetComponent<MajinListItem>();

				// Reads book IDs 10 to 18; Set2 receives i+9, so the number label also shows 10 to
				// 18.
				BRARIVEL.Net.tm_majin_info_list listData = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID(i+10);
				// Only slot 0 takes the looked-up data; every other slot gets the empty
				// placeholder even when data exists.
				if (listData != null && i == 0)
				{
					script.Set2(i+MAJIN_ITEM_MAX, listData.name, 1, "icon_majin_" + listData.book_id.ToString("D3")
						, MAJIN_RARITY_NAME + listData.rarity.ToString("D2")
						, MAJIN_ELEMENT_NAME + (listData.defend_attr-1).ToString("D2"));
				}
				else
				{
					script.Set2(i+MAJIN_ITEM_MAX, string.Empty, 1, "icon_majin_none"
						, MAJIN_RARITY_NAME + 2.ToString("D2")
						, string.Empty);
				}
			}
		}
}
