/*
 * Builds one node of the evolution tree from a template id: Init resolves the id to a MajinParts,
 * a merged list of needed materials, an icon and two info texts, and sets the open, current and
 * lock markers. The detail view reads PartData, NeedPartInfoList, Info1, Info2, EnableEvol and
 * m_itemType from a tapped node. Some template ids also raise the part's Power or MaxArmor, so
 * PartData already carries the bonus the detail view compares against the base part. Taps run the
 * callback given to Init.
 */
using System;
using BRARIVEL.Net;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One needed material: its template id, how many the node needs, and the owned count read when the
/// entry was first created.
/// </summary>
public class NeedEvolPartsInfo
{
    public int m_tmpID;
    public int m_needNum;
    public int m_userNum;
}

public class MajinEvol_TreeItem : UIBase
{
    /// <summary>
    /// eNode01 and eNode02 decide which status-up marker the detail view shows.
    /// </summary>
    public enum ETreeItemType : int
    { 
        eBase,
        eNode01, 
        eNode02,

    };

    public ETreeItemType m_itemType;

    private System.Action<MajinEvol_TreeItem> m_didTap;
    private int m_tmpId;
    private MajinParts m_majinParts;

	/// <summary>
	/// Merged by template id in SetNeedPartInfo, so each id appears once with a count.
	/// </summary>
	private List<NeedEvolPartsInfo> m_needItemInfoList = new List<NeedEvolPartsInfo>();
    
    private string m_info1 = string.Empty;
    private string m_info2 = string.Empty;

    /// <summary>
    /// Matches the five evol_item columns read in InitEvolNode.
    /// </summary>
    static readonly int cMaxNeedItem = 5;

    private UIToggle m_tglIcon;
    
    public MajinParts PartData
    {
        get{return m_majinParts;}
    }

    public List<NeedEvolPartsInfo> NeedPartInfoList
    {
        get { return m_needItemInfoList; }
    }

    public string Info1
    {
        get { return m_info1; }
    }

    public string Info2
    {
        get { return m_info2; }
    }

    public bool EnableEvol { get; private set; }

    /// <summary>
    /// Reads the toggle found in InitEvolNode, so it needs Init to have run.
    /// </summary>
    public bool IsSelect 
    {
        get 
        {
            return m_tglIcon.value;
        }
    }

    
    /// <summary>
    /// Flips the toggle value when one was found; does nothing before Init.
    /// </summary>
    public void ChangeToggleButton()
    {
        if (m_tglIcon != null)
        {
            m_tglIcon.value = !m_tglIcon.value;
        }
    }

    public bool IsLock { get; private set; }

    /// <summary>
    /// Runs InitEvolNode before setting the markers; each call appends to the need list and adds
    /// another click handler, so calling Init twice doubles both the counts and the handlers.
    /// </summary>
    public void Init(int tmpId, bool isEnableEvol, GameDefine.EMajinPart partType, bool isDidEvol, bool isCurrent, bool isLock, Action<MajinEvol_TreeItem> didTap = null)
    {
        m_tmpId = tmpId;
        IsLock = isLock;
        InitEvolNode(tmpId, partType);

        EnableEvol = isEnableEvol;
        m_didTap = didTap;

        // The not-open marker shows when isDidEvol is true, except on eNode01 nodes.
        if (isDidEvol && m_itemType != ETreeItemType.eNode01)
        {
            GetScript<UIWidget>("not_open_icon").gameObject.SetActive(true);
        }
        else
        {
            GetScript<UIWidget>("not_open_icon").gameObject.SetActive(false);
        }

        GetScript<UISprite>("current_on").gameObject.SetActive(isCurrent);

        // The icon texture is hidden while the node is locked.
        GetScript<UISprite>("Texture").gameObject.SetActive(IsLock == false);
    }

    void InitBaseMajin(int tmpId, GameDefine.EMajinPart partType)
    {
        UIButton btn = GetScript<UIButton>("button");
        EventDelegate.Add(btn.onClick, this.OnDidTap);

        m_tglIcon = btn.gameObject.GetComponent<UIToggle>();

        tm_majin_info_list tmpMajinparam;
        if (8388608 <= tmpId)
        {
            tmpMajinparam = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromID(tmpId);
            var majinData = Majin.GetMajinDataByTmp(tmpId);
            m_majinParts = majinData.GetMajinPart(GameDefine.EMajinPart.eBody);
        }
        else
        {
            var param_parts = BRARIVELApp.ParamManager.GetParam<tm_majin_part_info>().GetDataFromID(tmpId);
            tmpMajinparam = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID(param_parts.book_id);
            m_majinParts = MajinParts.GetMajinPartsDataByTmpId(tmpId);
        }

        int wk_partsmax = (int)partType;

        GetScript<UISprite>("Texture").spriteName = "icon_" + (tmpMajinparam.type + 1).ToString("D2") + "_" + wk_partsmax.ToString("D2") + "_00nomal";
        GetScript<UILabel>("Lab02_info").text = string.Empty;
   }

    void InitEvolNode(int tmpId, GameDefine.EMajinPart partType)
    {
        UIButton btn = GetScript<UIButton>("button");
        EventDelegate.Add(btn.onClick, this.OnDidTap);

        m_tglIcon = btn.gameObject.GetComponent<UIToggle>();

        int index = 0;
        
        int[] needPartsTmpList = new int[cMaxNeedItem];
        
        tm_majin_info_list tmpMajinparam;
        // Ids at or above 8388608 are read as whole majin templates and use the body part; lower
        // ids are read as part templates, whose majin info is found by book id.
        if (8388608 <= tmpId)
        {
            tmpMajinparam = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromID(tmpId);
            needPartsTmpList[index++] = tmpMajinparam.evol_item_01;
            needPartsTmpList[index++] = tmpMajinparam.evol_item_02;
            needPartsTmpList[index++] = tmpMajinparam.evol_item_03;
            needPartsTmpList[index++] = tmpMajinparam.evol_item_04;
            needPartsTmpList[index++] = tmpMajinparam.evol_item_05;

            var majinData = Majin.GetMajinDataByTmp(tmpId);
            m_majinParts = majinData.GetMajinPart(GameDefine.EMajinPart.eBody);

        }
        else
        {
            var param_parts = BRARIVELApp.ParamManager.GetParam<tm_majin_part_info>().GetDataFromID(tmpId);
            needPartsTmpList[index++] = param_parts.evol_item_01;
            needPartsTmpList[index++] = param_parts.evol_item_02;
            needPartsTmpList[index++] = param_parts.evol_item_03;
            needPartsTmpList[index++] = param_parts.evol_item_04;
            needPartsTmpList[index++] = param_parts.evol_item_05;

            m_majinParts = MajinParts.GetMajinPartsDataByTmpId(tmpId);

            tmpMajinparam = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID(param_parts.book_id);
        }


        // Only the first slot gets the fallback; later zeros are dropped by SetNeedPartInfo.
        if (0 == needPartsTmpList[0])
        {
            // とりあえず、0なら入力ミスと解釈して、マジンコア
            needPartsTmpList[0] = 6619137;
        }

        // Slots {A, A, B, 0, 0} give two entries: A needed 2 and B needed 1.
        for (int i = 0; i < needPartsTmpList.Length; ++i)
        {
            this.SetNeedPartInfo(needPartsTmpList[i]);
        }
        
        int wk_majintype = (tmpMajinparam.type + 1); // 1始まり
        int wk_partsmax = (int)partType;
                            
        
		// Icon names follow icon_TT_PP_suffix with a 1-based type; for example, type 0 and part 3
		// give "icon_01_03_00nomal" in the default case.
		string iconName = "icon_" + wk_majintype.ToString("D2") + "_" + wk_partsmax.ToString("D2") + "_";
        
        // Listed template ids pick their own icon and info text; 7340069 and 7340080 add 1200
        // Power, and any unlisted id adds 600 MaxArmor to the part data.
        switch (tmpId)
        {
        case 7340033:
            iconName = "icon_" + (tmpMajinparam.type + 1).ToString("D2") + "_" + wk_partsmax.ToString("D2") + "_00nomal";
            m_info1 = "サロス 左腕";
            m_info2 = string.Empty;
            break;
        case 7340066:
            iconName += "03skill";
            m_info1 = "敵装甲低下+1";
            m_info2 = string.Empty;
            break;
        case 7340069:
            iconName += "01kougeki";
            m_info1 = "攻撃力アップ";
            m_info2 = string.Empty;
            m_majinParts.Power += 1200;
            break;
        case 7340079:
            iconName = "icon_majin_401＿02";
            m_info1 = "攻撃範囲拡大";
            m_info2 = string.Empty;
            break;
        case 7340080:
            iconName = "icon_majin_401＿02";
            m_info1 = "攻撃範囲拡大";
            m_info2 = string.Empty;
            m_majinParts.Power += 1200;
            break;
        default:
            iconName += "00nomal";
            m_info1 = string.Empty;
            m_info2 = string.Empty;
            m_majinParts.MaxArmor += 600;
            break;
        }

        GetScript<UISprite>("Texture").spriteName = iconName;
        GetScript<UILabel>("Lab01_info").text = m_info1 ;
        GetScript<UILabel>("Lab02_info").text = m_info2 ;
    }

    /// <summary>
    /// Ignores ids of 0 or less; a repeated id raises m_needNum, and a new one is added with a need
    /// of 1 and the current owned count.
    /// </summary>
    void SetNeedPartInfo(int tmpId)
    { 
        if(tmpId <= 0)
        {
            return;
        }
        
        var needinfo = m_needItemInfoList.Find( (NeedEvolPartsInfo item)=>{ return item.m_tmpID == tmpId;});

        if(needinfo != null)
        {
			needinfo.m_needNum++;
        }
        else
        {
			needinfo = new NeedEvolPartsInfo();
			needinfo.m_tmpID = tmpId;
			needinfo.m_needNum = 1;
            needinfo.m_userNum = GameStateManager.UserData.GetItemNum(tmpId);
			this.m_needItemInfoList.Add(needinfo);
		}
    }

    /// <summary>
    /// Runs the tap callback, then reports a tutorial point when the node's template is 7340066.
    /// </summary>
    void OnDidTap()
    {
        if (m_didTap != null)
        {
            m_didTap(this);
        }

        if (m_tmpId == 7340066)
        {
            TutorialController.UpdatePoint("MAJIN_TREE_ICON_TAP");
        }
    }
}
