/*
 * Draws one needed material as a tappable slot: Init looks up the item info for the template id,
 * keeps the tap callback, wires the Background button and draws the slot. Selection is kept in
 * bSelect and mirrored by a checkmark. When the slot is selected and bound to a majin, UpdateDisp
 * shows that majin's icon, rarity frame and element instead of the item icon.
 */
using UnityEngine;
using BRARIVEL.Net;

public class MajinEvol_NeedParts : UIBase
{
    bool bSelect;

    public BRARIVEL.Net.tm_item_info_list ItemInfo
    {
        get { return m_itemInfo;}
    }

    public bool IsSelect
    {
        get{return bSelect;}
        set 
        {
            bSelect = value;
            GetScript<UISprite>("Checkmark").gameObject.SetActive(bSelect);
        }
    }

    public bool IsActive
    {
        // Write-only: the "acted" sprite shows when the slot is set inactive.
        set { GetScript<UISprite>("acted").gameObject.SetActive(!value); }
    }

    void Awake()
    {
        // Goes through the setter so the checkmark starts hidden.
        IsSelect = false;
    }
    
	Majin m_majin;
	public Majin MaterialMajin
	{
		get { return m_majin; }
		set{ m_majin = value ;}
	}
	
	tm_item_info_list m_itemInfo;
	
	/// <summary>
    /// コールバック
    /// </summary>
    private System.Action<MajinEvol_NeedParts> m_didTapItem;
    
	public void Init(int tmpID, int userNum, int needNum, System.Action<MajinEvol_NeedParts> didTapItem = null)
    {
        m_itemInfo = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_item_info>().GetDataFromID(tmpID);
        m_didTapItem = didTapItem;

        EventDelegate.Add(this.GetScript<UIButton>("Background").onClick, this.DidTapItem);

        UpdateDisp();
	}

    public void UpdateDisp()
    {
        GetScript<UISprite>("icon").spriteName = m_itemInfo.icon_name;
        GetScript<UILabel>("Lab_status").gameObject.SetActive(false);

        if (IsSelect)
        {
            if (m_majin != null)
            {
                // The book id is padded to three digits; for example, 12 gives "icon_majin_012".
                GetScript<UISprite>("icon").spriteName = string.Format("icon_majin_{0}", m_majin.BookId.ToString("d3"));
                GetScript<UISprite>("frame").spriteName = string.Format("icon_rarity_{0}", m_majin.Rarity.ToString("d2"));
                int type = (int)m_majin.Elements;
                GetScript<UISprite>("element").spriteName = string.Format("icon_element_{0}", type.ToString("d2"));
            }
            else
            {
            }
        }
        else
        {

        }
    }

    void DidTapItem()
    {
        if (m_didTapItem != null)
        {
            m_didTapItem(this);
        }
    }
}
