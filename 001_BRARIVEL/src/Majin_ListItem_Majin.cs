/*
 * Renders one entry of a demon list and reports taps on it. Init stores the demon and an optional
 * tap callback, hooks the button's click, and marks the display dirty. The icon, name and level
 * are drawn later in LateUpdate, and only once the item is inside the camera frame, so off-screen
 * entries stay undrawn until they come into view. Selection and deck membership are shown by
 * toggling the "Checkmark" and "acted" sprites. A second class does the same for demon parts but
 * draws at once in Init.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class Majin_ListItem_Majin : UIBase
{
    private bool bSelect;
    public DemonData DemonData { get { return m_majin; } }
    public DemonData MajinData { get { return m_majin; } }
    /// <summary>
    /// Writing this also shows or hides the "Checkmark" sprite, so the flag and the visual stay in
    /// step. The scroll views set it by comparing each item's demon with the chosen one.
    /// </summary>
    public bool IsSelect
    {
        get
        {
            return bSelect;
        }
        set
        {
            bSelect = value;
            GetScript<UISprite>("Checkmark").gameObject.SetActive(bSelect);
        }
    }

    private bool bDeckJoin;
    /// <summary>
    /// Shows the "acted" sprite while true. The list builders set it from the cached deck response
    /// right after Init.
    /// </summary>
    public bool IsDeckJoin
    {
        get
        {
            return bDeckJoin;
        }
        set
        {
            bDeckJoin = value;
            GetScript<UISprite>("acted").gameObject.SetActive(bDeckJoin);
        }
    }

    public bool IsCustody { get { return m_majin.Custody; } set { } }

    public bool IsTouch { set { gameObject.GetComponent<UIButton>().isEnabled = value; } }

    private bool bDispBlack;
    /// <summary>
    /// Read only in the deferred refresh, so it must be set before that refresh runs if the Black
    /// icon flag is to be added.
    /// </summary>
    public bool IsDispBlack{ set { bDispBlack = value; } }

    private DemonData m_majin;

    private Action<Majin_ListItem_Majin> m_didTapItem;

    /// <summary>
    /// Each call adds one more click delegate to the button named like this object, so repeated
    /// calls make DidTapItem fire repeatedly.
    /// </summary>
    public void Init(DemonData majin, Action<Majin_ListItem_Majin> didTapItem = null)
    {
        m_majin = majin;
        m_didTapItem = didTapItem;

        UpdateDisp();
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    private bool m_bUpdateDisp;

    /// <summary>
    /// Only raises a flag; the drawing waits for LateUpdate.
    /// </summary>
    void UpdateDisp()
    {
        m_bUpdateDisp = true;
    }

    /// <summary>
    /// Redraws at most once per request. While the item is outside the camera frame the flag stays
    /// set and the check repeats every frame; once the item is in view it rebuilds the icon under
    /// "PGM_root_icon" and clears the flag.
    /// </summary>
    void LateUpdate()
    {
        if (!m_bUpdateDisp)
        {
            return;
        }
        if (!CameraUtil.IsFrameIn(gameObject))
        {
            return;
        }

        // Old icons are removed first so that repeated refreshes don't stack icons.
        RemoveItems<CommonIcon>();
        var tex = CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), m_majin);
        tex.DispFlagON(CommonIcon.DispFlag.JunkEquip);
        if (bDispBlack)
        {
            tex.DispFlagON(CommonIcon.DispFlag.Black);
        }
        GetScript<UILabel>("Lab_name").text = m_majin.ShortName;
        GetScript<UILabel>("Lab_Lv").text = m_majin.LevelText;
        IsCustody = m_majin.Custody;
        m_bUpdateDisp = false;
    }

    /// <summary>
    /// The tutorial point is reported on every tap, whether or not a callback was given.
    /// </summary>
    void DidTapItem()
    {
        if (m_didTapItem != null)
        {
            m_didTapItem(this);
        }
        TutorialController.UpdatePoint("MAJIN_LIST_ITEM_TAP");
    }

    void Update()
    {
        if (m_majin == null)
        {
            return;
        }

        IsCustody = m_majin.Custody;
    }
}

public class Majin_ListItem_MajinParts : UIBase
{
    private bool bSelect;
    public DemonPartsData DemonPartsData { get { return m_data; } }
    public BRARIVEL.Net.tm_item_info_list ItemInfo { get { return m_itemInfo; } }
    public DemonData MajinData { get { return m_majinData; } }
    public MajinParts MajinPartsData { get { return m_majinPartsData; } }
    public bool IsSelect
    {
        get
        {
            return bSelect;
        }
        set
        {
            bSelect = value;
            GetScript<UISprite>("Checkmark").gameObject.SetActive(bSelect);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(ItemData itemData, Action<Majin_ListItem_MajinParts> didTapItem = null)
    {
    }

    /// <summary>
    /// Draws the icon and short name at once and hides the level label.
    /// </summary>
    public void Init(DemonPartsData data, Action<Majin_ListItem_MajinParts> didTapItem = null)
    {
        m_data = data;
        m_didTapItem = didTapItem;

        RemoveItems<CommonIcon>();
        CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), m_data);
        GetScript<UILabel>("Lab_name").text = data.ShortName;
        GetScript<UILabel>("Lab_Lv").gameObject.SetActive(false);

        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    private BRARIVEL.Net.tm_item_info_list m_itemInfo;
    private DemonData m_majinData;
    private MajinParts m_majinPartsData;

    private DemonPartsData m_data;
    private Action<Majin_ListItem_MajinParts> m_didTapItem;

    /// <summary>
    /// Unlike the demon item, a tap here reports no tutorial point.
    /// </summary>
    void DidTapItem()
    {
        if (m_didTapItem != null)
        {
            m_didTapItem(this);
        }
    }
}
