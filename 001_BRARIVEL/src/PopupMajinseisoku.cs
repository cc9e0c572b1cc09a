/*
 * Popup listing where a demon appears. Init groups the demon's quest CNs by location, then fills
 * one grid with a location header followed by that location's quest rows. AlignList pads the grid
 * to an even child count before each header and after it. The close button plays a cancel sound,
 * runs the optional callback and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net.Master;

public class PopupMajinseisoku : UIBase 
{
	BRARIVEL.DemonData m_demon;
	System.Action m_didEnd;
	List<EncountData> m_encountList;
	
	public void Init(BRARIVEL.DemonData demon, System.Action didEnd=null)
	{
		m_demon = demon;
		m_didEnd = didEnd;
		
		// 出現クエスト取得
		m_encountList = new List<EncountData>();
		// AddQuest runs for each quest in the demon's master data and builds m_encountList in
		// first-seen location order.
		foreach(MstDemon.Quest masterQuest in m_demon.MstData.QUEST)
		{
			AddQuest(masterQuest.CN);
		}
		
		// クエストリストの生成
		foreach(EncountData encountData in m_encountList)
		{
			AlignList();
			
			// A location missing from master data is skipped along with its quests, though the
			// padding before it has already been added.
			MstLocation.List masterLocation = MasterDataManager.SharedInstance.Cache.LOCATION.GetListDataFromCN(encountData.LocationCN);
			if(masterLocation==null) {
				continue;
			}
			GameObject wardObj = InstantiatePrefab(GetScript<UIGrid>("PGM_grid").gameObject,"MajinDetails_Listitem_seisokuward");
			UIBase script = wardObj.AddComponent<UIBase>();
			script.GetScript<UILabel>("PGM_lab_ward").text = BRARIVEL.Text.RemoveRubi(masterLocation.NAME);
			
			AlignList();
			
			foreach(int questCn in encountData.QuestList)
			{
				MstQuest.List masterQuest = MasterDataManager.SharedInstance.Cache.QUEST.GetListDataFromCN(questCn);
				if(masterQuest==null) {
					continue;
				}
				GameObject questObj = InstantiatePrefab(GetScript<UIGrid>("PGM_grid").gameObject,"MajinDetails_Listitem_seisokuquest");
				UIBase script2 = questObj.AddComponent<UIBase>();
				script2.GetScript<UILabel>("PGM_lab_quest").text = masterQuest.NAME;
			}
		}

		EventDelegate.Add(GetScript<UIButton>("PGM_close").onClick, DidTapClose);
	}
	
	// リストを常に偶数になるように調整
	void AlignList()
	{
		// An odd child count gets one empty GameObject, so 3 children become 4; even counts are
		// left alone.
		if((GetScript<UIGrid>("PGM_grid").transform.childCount & 0x01) == 0)
			return;

		AddChild(GetScript<UIGrid>("PGM_grid").gameObject, new GameObject());
	}
	
	// クエストの追加
	void AddQuest(int cn)
	{
		MstQuest.List masterQuest = MasterDataManager.SharedInstance.Cache.QUEST.GetListDataFromCN(cn);
		if(masterQuest==null)
			return;
		// Quests with location CN 0 are left out.
		if(masterQuest.LOCATION_CN==0)
			return;
		
		int locationCN = masterQuest.LOCATION_CN;
		// Quests that share a location share one entry; a quest CN added twice is kept twice.
		EncountData data = m_encountList.Find(i=>i.LocationCN == locationCN);
		if(data==null)
		{
			// ロケーションCNのデータ作成
			data = new EncountData(locationCN);
			m_encountList.Add(data);
		}
		data.AddQuest(cn);
	}
	
	void DidTapClose()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
		if(m_didEnd != null)
			m_didEnd();
		Destroy(gameObject);
	}
	
	public class EncountData
	{
		/// <summary>
		/// 出現場所情報
		/// </summary>
		public EncountData(int cn)
		{
			LocationCN = cn;
			QuestList = new List<int>();
		}
		
		/// <summary>
		/// ロケーションCN
		/// </summary>
		public int LocationCN {get;private set;}
		
		/// <summary>
		/// クエストCN
		/// </summary>
		public List<int> QuestList {get;private set;}
		
		/// <summary>
		/// クエスト追加
		/// </summary>
		public void AddQuest(int cn)
		{
			QuestList.Add(cn);
		}
	}
}
