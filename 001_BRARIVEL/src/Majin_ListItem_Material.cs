/*
 * Shows one material in a list. Init draws its icon and name, blanks the three count labels and
 * hooks the tap, and SetCount later fills those labels. The "acted" sprite starts hidden in Awake
 * and is toggled through IsActiveActed.
 */
using BRARIVEL;
using BRARIVEL.Net;
using System;
using UnityEngine;

public class Majin_ListItem_Material : UIBase
{
    int m_itemID;
    BRARIVEL.Net.tm_item_info_list m_info;
    bool isSelect;
    public MaterialData MaterialData { get { return m_data; } }
    public bool IsSelect { get { return isSelect; } set { isSelect = value; GetScript<UISprite>("Checkmark").gameObject.SetActive(isSelect); } }
    public bool IsActiveActed { set { GetScript<UISprite>("acted").gameObject.SetActive(value); } }

    public int ItemID { get { return m_itemID; } }
    public BRARIVEL.Net.tm_item_info_list ItemInfo { get { return m_info; } }

    /// <summary>
    /// Awake runs before Init, so the acted marker is off unless a caller turns it on.
    /// </summary>
    void Awake()
    {
        IsActiveActed = false;
    }

    public void Init(MaterialData data, Action<Majin_ListItem_Material> didTapItem = null)
    {
        m_data = data;
        m_didTapItem = didTapItem;

        IsSelect = false;
        RemoveItems<CommonIcon>();
        CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), m_data);
        GetScript<UILabel>("Lab_name").text = m_data.Name;
        
        GetScript<UILabel>("Lab_status").text = string.Empty;
        GetScript<UILabel>("Lab_status00").text = string.Empty;
	    GetScript<UILabel>("Lab_status02").text = string.Empty;
        
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    /// <summary>
    /// Writes countMax to Lab_status, "/" to Lab_status00 and count to Lab_status02; for example, 3
    /// of 10 writes "10", "/" and "3".
    /// </summary>
    public void SetCount(int count, int countMax)
    {
        GetScript<UILabel>("Lab_status").text = countMax.ToString();
        GetScript<UILabel>("Lab_status00").text = "/";
        GetScript<UILabel>("Lab_status02").text = count.ToString();
    }

    MaterialData m_data;
    Action<Majin_ListItem_Material> m_didTapItem;

    /// <summary>
    /// Without a callback the tap is ignored entirely, including the tutorial point.
    /// </summary>
    void DidTapItem()
    {
        if (m_didTapItem == null)
        {
            return;
        }
        m_didTapItem(this);
        TutorialController.UpdatePoint("MAJIN_LIST_ITEM_TAP");
    }
}
