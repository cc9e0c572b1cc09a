/*
 * Drives the deck-selection screen, where three deck cards sit in a centering grid and the
 * centered card decides the deck summary shown. Init builds the cards, wires the buttons and
 * starts a coroutine that snaps to the requested deck. LateUpdate then watches the centered object
 * and, when it changes, redraws the summary from the cached deck response and the inventory.
 * Tapping the centered card or the edit button opens the edit screen for that deck. In sortie
 * mode, a confirmed sortie tap stores the deck number and switches to battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;

/** 
#############################################################################
# クラス定義
#############################################################################
**/
public class Deckedit_Screen_Top : UIBase
{
    /// <summary>
    /// Set by the first instance to wake. Later instances destroy their own game object.
    /// </summary>
    public static Deckedit_Screen_Top SharedInstance = null;

    private UICenterOnChild m_center = null;
    /// <summary>
    /// The last centered object seen by LateUpdate; a mismatch with the centering script's current
    /// object triggers a redraw. It is null until the first change is seen.
    /// </summary>
    private GameObject      m_centerObject = null;

    /** 
    #############################################################################
    # 初期化
    #############################################################################
    **/
    private void Awake()
    {
        if(Deckedit_Screen_Top.SharedInstance != null) {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        Deckedit_Screen_Top.SharedInstance = this;
    }

    public void Init(int centerIndex = 0, bool isSortie = false)
    {
        this.m_center = GetScript<UICenterOnChild>("Grid");
        // Without the centering script nothing is built or wired.
        if(this.m_center == null){ return; }

        // Decks are numbered 1 to 3. LateUpdate relies on this to hide the left arrow on deck 1
        // and the right arrow on deck 3.
        for(int i = 1; i <= 3; i++)
        {
            Deckedit_ListItem_TopDeck item = this.InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Deckedit_ListItem_TopDeck").GetComponent<Deckedit_ListItem_TopDeck>();
            item.Init(i, (Deckedit_ListItem_TopDeck sender)=>{
                // A tap on the card already in the center opens the edit screen for it. A tap on a
                // side card only scrolls it to the center.
                if(sender.gameObject == this.m_center.centeredObject)
                {
                    Sound_Manager.SE.PlaySE("01_enter");
                    Deckedit_Scene.UpdateScreen_Edit(sender.Index);
                }else{
                    Sound_Manager.SE.PlaySE(ESEKind.eTAP);
                    this.m_center.CenterOn(sender.transform);
                }
            });
        }

        this.GetScript<UIGrid>("Grid").repositionNow = true;

        EventDelegate.Add(this.GetScript<UIButton>("Btn_home").onClick,     DidTapHome);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_redact").onClick,   DidTapEdit);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_left").onClick,     DidTapLeft);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_right").onClick,    DidTapRight);

        // Sortie mode shows the sortie button in place of the home button.
        if (isSortie == true)
        {
            this.GetScript<UIButton>("Btn_sortile").gameObject.SetActive(true);
            EventDelegate.Add(this.GetScript<UIButton>("Btn_sortile").onClick, this.DidTapSortile);
            this.GetScript<UIButton>("Btn_home").gameObject.SetActive(false);
        }
        else
        {
            this.GetScript<UIButton>("Btn_sortile").gameObject.SetActive(false);
            this.GetScript<UIButton>("Btn_home").gameObject.SetActive(true);
        }

        // Deferred to a coroutine so the grid has a frame to position the new cards before
        // centering.
        this.StartCoroutine(CenterOnChild(centerIndex));

        TutorialController.UpdatePoint("DECKEDIT_TOP");

        // The two checks are independent, so both tutorials can be requested in one call.
        if(TutorialController.IsClear(BRARIVEL.TutorialDefine.WeaponDevelop) == true){
            TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstDeckeditWeapon);
        }
        if (TutorialController.IsClear(BRARIVEL.TutorialDefine.FirstShopBuy) == true)
        {
            TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstDeckeditJunk);
        }
    }
    private IEnumerator CenterOnChild(int centerIndex)
    {
        // Waits one frame so the grid can lay out the cards, then raises the spring strength for a
        // fast jump to the card whose Index equals centerIndex. After another frame it sets the
        // strength back to 8 for normal scrolling. A centerIndex matching no card leaves the view
        // as it was.
        yield return null;
        this.m_center.springStrength = 1136;
        foreach (Deckedit_ListItem_TopDeck deck in this.transform.GetComponentsInChildren<Deckedit_ListItem_TopDeck>())
        {
            if (deck.Index != centerIndex) { continue; }
            this.m_center.CenterOn(deck.transform);
        }
        yield return null;
        this.m_center.springStrength = 8;
    }

    /** 
    #############################################################################
    # 処理
    #############################################################################
    **/
    private void LateUpdate()
    {
        // Work is done only on frames where the centered object differs from the cached one.
        if (this.m_centerObject == this.m_center.centeredObject) { return; }
        this.m_centerObject = this.m_center.centeredObject;

        UIToggle toggle = this.m_centerObject.GetComponent<UIToggle>();
        if (toggle != null) {
            toggle.value = true;
        }

        Deckedit_ListItem_TopDeck item = this.m_center.centeredObject.GetComponent<Deckedit_ListItem_TopDeck>();
        if(item == null) { return; }

        this.UpdateDisp(item.Index);

        // The arrows hide at the ends: deck 1 shows only the right arrow, and deck 3 only the
        // left.
        this.GetScript<UIButton>("Btn_left").gameObject.SetActive(item.Index > 1);
        this.GetScript<UIButton>("Btn_right").gameObject.SetActive(item.Index < 3);
    }

    private void UpdateDisp(int index)
    {
        BRARIVEL.Net.Classes.Deck deckData = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(index);
        // An unknown deck number leaves the previous summary on screen.
        if (deckData == null) { return; }

        this.GetScript<UILabel>("Lab_Deck").text    = deckData.NAME;

        // Old icons are removed before new ones are made, so switching decks does not stack icons.
        this.RemoveItems<Deckedit_ListItem_TopUnit>();
        this.RemoveItems<CommonIcon>();

        int cost = 0;
        int count = 0;
        foreach (BRARIVEL.Net.Classes.Demon deckDemon in deckData.DEMON)
        {
            BRARIVEL.DemonData demon = BRARIVELApp.InventoryData.GetDemonDataFromID(deckDemon.ID);
            // Units whose ID is missing from the inventory are skipped and add to neither cost nor
            // count.
            if (demon == null) { continue; }
            
            cost += demon.Cost;
            count++;

            CommonIcon icon = CommonIcon.CreateIcon(this.GetScript<UIGrid>("PGM_contents_grid").transform, demon);
            icon.DispFlagON(CommonIcon.DispFlag.Level);
            icon.DispFlagON(CommonIcon.DispFlag.JunkEquip);
            icon.DispFlagOFF(CommonIcon.DispFlag.Custody);
            // Icon names are the display order padded to four digits, so 7 becomes "0007". This
            // makes string order match numeric order up to 9999.
            icon.name = deckDemon.DISP.ToString("d4");
            icon.OffsetPosition(new Vector3(0, -20));
        }

        foreach (BRARIVEL.Net.Classes.Weapon deckWeapon in deckData.WEAPON)
        {
            BRARIVEL.WeaponData weapon = BRARIVELApp.InventoryData.GetWeaponDataFromID(deckWeapon.ID);
            if (weapon == null) { continue; }
            
            cost += weapon.Cost;
            count++;

            CommonIcon icon = CommonIcon.CreateIcon(this.GetScript<UIGrid>("PGM_contents_grid").transform, weapon);
            icon.DispFlagON(CommonIcon.DispFlag.Break);
            icon.DispFlagOFF(CommonIcon.DispFlag.Custody);
            icon.name = deckWeapon.DISP.ToString("d4");
            icon.OffsetPosition(new Vector3(0, -20));
        }

        this.GetScript<UILabel>("Lab_Cost1").text = cost.ToString();
        // Shown as used cost against the user's cap, and unit count against a fixed 15.
        this.GetScript<UILabel>("Lab_Cost2").text = BRARIVELApp.UserData.MaxCost.ToString();
        this.GetScript<UILabel>("Lab_Join1").text = count.ToString();
        this.GetScript<UILabel>("Lab_Join2").text = "15";
        this.GetScript<UIGrid>("PGM_contents_grid").repositionNow = true;

        this.GetScript<UITweenReset>("Contents").ResetTween(true);
        
        // Stored on the scene, so the last shown deck number stays available after this screen.
        Deckedit_Scene.DefaultDeckIndex = index;
    }

    /** 
    #############################################################################
    # イベント
    #############################################################################
    **/
    /// <summary>
    /// DidTapHome
    /// </summary>
    private void DidTapHome()
    {
        Scenes.Change(ESceneID.eHOME);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
    }

    /// <summary>
    /// DidTapEdit
    /// </summary>
    private void DidTapEdit()
    {
        // CenterItem is null until LateUpdate has cached a centered card, so a tap before that
        // does nothing.
        Deckedit_ListItem_TopDeck item = this.CenterItem;
        if(item == null) { return; }
        Deckedit_Scene.UpdateScreen_Edit(item.Index);
    }

    /// <summary>
    /// DidTapLeft
    /// </summary>
    private void DidTapLeft()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);

        Deckedit_ListItem_TopDeck item = this.m_center.centeredObject.GetComponent<Deckedit_ListItem_TopDeck>();
        if (item == null) { return; }

        // The neighbour is found by Index. At the ends no card matches, so the tap only plays the
        // sound.
        Deckedit_ListItem_TopDeck next = this.GetListItemTopDeckFromIndex(item.Index - 1);
        if (next == null) { return; }

        this.m_center.CenterOn(next.transform);
    }

    /// <summary>
    /// DidTapRight
    /// </summary>
    private void DidTapRight()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);

        Deckedit_ListItem_TopDeck item = this.m_center.centeredObject.GetComponent<Deckedit_ListItem_TopDeck>();
        if (item == null) { return; }

        Deckedit_ListItem_TopDeck next = this.GetListItemTopDeckFromIndex(item.Index + 1);
        if (next == null) { return; }

        this.m_center.CenterOn(next.transform);
    }

    /// <summary>
    /// DidTapSortile
    /// </summary>
    private void DidTapSortile()
    {
        int index = this.m_center.centeredObject.GetComponent<Deckedit_ListItem_TopDeck>().Index;
        BRARIVEL.Net.Classes.Deck deckData = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(index);

        if (deckData == null) { return; }

        PopupYN popup = PopupManager.Create<PopupYN>("PopupYN_small");
        // Only the yes answer stores the deck number and enters battle; no closes the popup and
        // stays here.
        popup.Init(string.Format(Localization.Get("DECKEDIT_CONFIRM_SORTILE"), deckData.NAME), ()=>{
            GameStateManager.UserData.m_deckNumber = index;
            Scenes.Change(ESceneID.eBATTLE);
            Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
        },()=>{
        });

        // Reported when the popup opens, whatever the answer.
        TutorialController.UpdatePoint("DECKEDIT_TAP_GOTO_BATTLE");
    }
    /** 
    #############################################################################
    # プライベートメソッド
    #############################################################################
    **/
    /// <summary>
    /// 指定インデックスのデッキリストアイテムを取得する
    /// </summary>
    /// <param name="index"></param>
    private Deckedit_ListItem_TopDeck GetListItemTopDeckFromIndex(int index)
    {
        // Linear search through the cards, returning the first with this Index or null.
        foreach(Deckedit_ListItem_TopDeck deck in this.GetComponentsInChildren<Deckedit_ListItem_TopDeck>())
        {
            if (deck.Index != index) { continue; }
            return deck;
        }
        return null;
    }
    /** 
    #############################################################################
    # Property
    #############################################################################
    **/
    private Deckedit_ListItem_TopDeck CenterItem
    {
        get
        {
            // Null until LateUpdate has cached a centered object. After that it reads the
            // centering script's current object directly.
            if(this.m_centerObject == null) { return null; }
            return this.m_center.centeredObject.GetComponent<Deckedit_ListItem_TopDeck>();
        }
    }
}
