/*
 * Fills the evolution detail panel: SetBasePart shows one part's own stats, SetSelectPart compares
 * a chosen tree node's part with the base part and spawns one material slot per needed item unit,
 * and ClearParam resets the panel to zeros. Both setters compute m_evolBlocked, and each frame
 * Update combines it with the selection state of the spawned material slots to enable the enter
 * button. Material availability comes from GetMaterialStockCount, which adds matching majins
 * outside the deck to the owned item count. Start wires the close and enter buttons to the
 * callbacks passed to Init.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net;

public class MajinEvol_InfoView : UIBase
{
    /// <summary>
    /// Two radar diagrams indexed by EDiagramType: element 0 plots the base part and element 1 the
    /// evolved part, so the array needs at least two entries.
    /// </summary>
    public DiagramGenerater[] m_StatusDiagram;
    /// <summary>
    /// Parent of the attack range cells; SetAttackRange matches the two-digit cell number in each
    /// child's name.
    /// </summary>
    public GameObject m_atkRangeRoot;
    

    private enum EDiagramType : int
    { 
        eBase,
        eEvol,
    };
    /// <summary>
    /// Shown by SetSelectPart and compared against the player's yen; while the yen is below this
    /// amount, evolution stays blocked.
    /// </summary>
    public readonly static int cExpenseEvol = 2000; //エボリューション実行料金    

    /// <summary>
    /// Red tint for the weapon's own attack cells.
    /// </summary>
    Color32 atkCol = new Color32(199,16,16,180);
    /// <summary>
    /// Green tint for the extra cells added by the two range-extending templates.
    /// </summary>
    Color32 atkCol2 = new Color32(16, 199, 16, 180);
    /// <summary>
    /// コールバック
    /// </summary>
    private System.Action<MajinEvol_InfoView> m_didTapEnter;
    /// <summary>
    /// Invoked from OnTapClose; may be null.
    /// </summary>
    private System.Action m_didTapClose;

    /// <summary>
    /// Grid that holds the spawned material slots, looked up lazily from the child named "table" by
    /// both setters.
    /// </summary>
    UIGrid m_gridNeedItem;
    /// <summary>
    /// True when the enter button must stay disabled regardless of material selection; Update reads
    /// it.
    /// </summary>
    private bool m_evolBlocked;
    /// <summary>
    /// Stores the callbacks only; the buttons read them at tap time, so Init may run before or
    /// after Start.
    /// </summary>
    public void Init( System.Action<MajinEvol_InfoView> didTapEnter = null, System.Action didTapClose = null)
    {
        m_didTapEnter = didTapEnter;
        m_didTapClose = didTapClose;
    }

    /// <summary>
    /// Shows the evolved part of selectTreeItem against basePart and rebuilds the material slots.
    /// The evolved stats come from selectTreeItem.PartData, which already includes any bonus the
    /// tree item added, and each difference is evolved minus base.
    /// </summary>
    public void SetSelectPart(MajinParts basePart, MajinEvol_TreeItem selectTreeItem )
    {
        // Starts as the inverse of EnableEvol; when the node can evolve, the yen check below
        // replaces it, so the view is blocked when the node cannot evolve or the yen is under
        // cExpenseEvol.
        bool bEnable = !selectTreeItem.EnableEvol;

        // The grid is found before ClearNeedItem walks its children; clearing first keeps old
        // slots out of the counts taken while new ones are spawned.
        if (null == m_gridNeedItem)
        {
            m_gridNeedItem = GetScript<UIGrid>("table");
        }

        // 前回生成したアイテムを削除する
        ClearNeedItem();

        NeedEvolPartsInfo info = null;

        // 素材を判定
        bool isListItemMaterialSelected = IsMaterialComplete(selectTreeItem);
        
        // そのパーツが必要とする素材を追加する
        for (int i = 0; i < selectTreeItem.NeedPartInfoList.Count; ++i)
        {
            info = selectTreeItem.NeedPartInfoList[i];
            // Keeps only ids whose upper 16 bits equal the item type value; other needed ids get
            // no slot here and are also skipped by IsMaterialComplete.
            if ((info.m_tmpID & 0xFFFF0000) != (int)(GameDefine.EMecaType.eItem))   // パーツ素材以外
            {
                continue;
            }


            // 必要個数分生成   
            for( int item = 0; item < info.m_needNum; ++item)
            {
                // One slot per unit needed, so a need count of 3 spawns three slots for the same
                // id.
                MajinEvolutionTree_ListItem_Material materialitem = this.InstantiatePrefab(GetScript<UIGrid>("table").gameObject, "MajinEvolutionTree_ListItem_Material").GetComponent<MajinEvolutionTree_ListItem_Material>();

                // Compares the owned count with the selected, majin-free slots of this id that
                // GetListItemMaterialCount finds among the children; with 2 owned and none counted
                // yet, 2 > 0 makes the slot selected.
                materialitem.IsSelect = (GameStateManager.UserData.GetItemNum(info.m_tmpID) > GetListItemMaterialCount(info.m_tmpID));
                // Marks the copies beyond the stock: with a stock of 2 and three copies, item is 2
                // on the third copy and 3 > 2 marks it.
                materialitem.IsNoting = (item + 1 > GetMaterialStockCount(info.m_tmpID));
                // Every slot gets the same flag, which is whether all item materials of the node
                // are in stock.
                materialitem.IsTapItem = isListItemMaterialSelected;
                materialitem.UpdateDisp();
            }
        }

        // Asks the grid to lay out the freshly spawned slots.
        GetScript<UIGrid>("table").repositionNow = true;

        if (isListItemMaterialSelected)
        {
            GetScript<UILabel>("PGM_info").text = Localization.Get("MAJIN_EVOLUTIONTREE_ERROR_00");
        }
        else
        {
            GetScript<UILabel>("PGM_info").text = Localization.Get("MAJIN_EVOLUTIONTREE_ERROR_01");
        }

        // テキスト＆ゲージデータを更新
        MajinParts tmpparts = selectTreeItem.PartData;
        GetScript<UILabel>("Lab02_money/score").text = BRARIVELApp.InventoryData.Yen.ToString();
        GetScript<UILabel>("Lab03_expense/score").text = cExpenseEvol.ToString();
        if(!bEnable)
            bEnable = BRARIVELApp.InventoryData.Yen < cExpenseEvol;
        m_evolBlocked = bEnable;
        
        this.m_StatusDiagram[(int)EDiagramType.eBase].ClearParam();
        // Speed is divided by 1.5 before plotting, so a speed entry of 300 plots as 200; the
        // division is applied to the array that DiagramParam returns.
        float[] paramlist = basePart.DiagramParam;
        paramlist[(int)GameDefine.EDiagramParam.eSpd] /= 1.5f;       // スピードのMax値調整
        this.m_StatusDiagram[(int)EDiagramType.eBase].SetParam(paramlist);

        this.m_StatusDiagram[(int)EDiagramType.eEvol].ClearParam();
        // Applies the same speed scaling to the evolved part so both diagrams share one scale.
        paramlist = tmpparts.DiagramParam;
        paramlist[(int)GameDefine.EDiagramParam.eSpd] /= 1.5f;       // スピードのMax値調整
        this.m_StatusDiagram[(int)EDiagramType.eEvol].SetParam(paramlist);

        
        // The main labels show current values, while the difference labels below compare the Max
        // values, except attack, which compares Power.
        GetScript<UILabel>("PGM_hp").text           = tmpparts.MaxHP.ToString();
        GetScript<UILabel>("PGM_immunity").text     = tmpparts.Immunity.ToString();
        GetScript<UILabel>("PGM_defense").text      = tmpparts.Armor.ToString();
        GetScript<UILabel>("PGM_mobility").text     = tmpparts.MoveRange.ToString();
        GetScript<UILabel>("PGM_attack").text       = tmpparts.Power.ToString();
        GetScript<UILabel>("PGM_speed").text        = tmpparts.Speed.ToString();

        // Each call shows evolved minus base; for example, MaxHP 1250 against 1200 gives "( +50)"
        // in green.
        LabelSetDifferenceParam("PGM_hp+", tmpparts.MaxHP, basePart.MaxHP);
        LabelSetDifferenceParam("PGM_immunity+", tmpparts.MaxImmunity, basePart.MaxImmunity);
        LabelSetDifferenceParam("PGM_defense+", tmpparts.MaxArmor, basePart.MaxArmor);
        LabelSetDifferenceParam("PGM_mobility+", tmpparts.MaxMoveRange, basePart.MaxMoveRange);
        LabelSetDifferenceParam("PGM_attack+", tmpparts.Power, basePart.Power);
        LabelSetDifferenceParam("PGM_speed+", tmpparts.MaxSpeed, basePart.MaxSpeed);

        // Passes the template id so the two range-extending templates also light their extra
        // cells.
        SetAttackRange(tmpparts.Weapon,tmpparts.PartsTemplateID);

        // Counter rate and search range are fixed values here and are not read from the part.
        GetScript<UILabel>("Lab_counter/score").text = 90.ToString() + "%";         //カウンター倍率
        GetScript<UILabel>("Lab_range/score").text = 140.ToString();                 //索敵範囲     

        // Each element value is shown offset by 100; see SetElementsParam.
        SetElementsParam("Lab_01_Moku", tmpparts.GetElementValue(GameDefine.EFiveElements.eTree));
        SetElementsParam("Lab_02_Ka", tmpparts.GetElementValue(GameDefine.EFiveElements.eFire));
        SetElementsParam("Lab_03_Do", tmpparts.GetElementValue(GameDefine.EFiveElements.eSoil));
        SetElementsParam("Lab_04_Kin", tmpparts.GetElementValue(GameDefine.EFiveElements.eGold));
        SetElementsParam("Lab_05_Sui", tmpparts.GetElementValue(GameDefine.EFiveElements.eWater));


        // The skill block is hidden only when the part's Skill string is exactly "0".
        GetScript<UnityEngine.Transform>("skill_01").gameObject.SetActive(tmpparts.Skill != "0");
        // The skill boost marker shows only for eNode01 tree items; the eNode02 marker is the
        // txt_05 sprite below.
        GetScript<UnityEngine.Transform>("skill_01/status_up").gameObject.SetActive(selectTreeItem.m_itemType == MajinEvol_TreeItem.ETreeItemType.eNode01);

        GetScript<UILabel>( "label_set/Lab01_info" ).text = selectTreeItem.Info1;
        GetScript<UILabel>( "label_set/Lab02_info" ).text = selectTreeItem.Info2;

        GetScript<UISprite>("txt_05/status_up_01").gameObject.SetActive(selectTreeItem.m_itemType == MajinEvol_TreeItem.ETreeItemType.eNode02);

        // Builds the part icon name from a three-digit book id and a two-digit part number; for
        // example, book 7 and part 2 give "icon_majin_007_02".
        GetScript<UISprite>("texture01").spriteName = string.Format("icon_majin_{0}_{1}", tmpparts.BookId.ToString("d3"), ((int)tmpparts.Part).ToString("d2") );
        GetScript<UISprite>("texture02").gameObject.SetActive( false );
        GetScript<UILabel>("texture03").gameObject.SetActive( false );        

    }

    void Update()
    {
        // Re-checked every frame, so the enter button follows the blocked flag that SetBasePart or
        // SetSelectPart set and the selection state of the material items.
        GetScript<UIButton>("Btn_Enter").isEnabled = !m_evolBlocked && IsSelectAll();
    }

    /// <summary>
    /// True when every active material slot under this view is selected, and also when there are
    /// none, so with no slots only m_evolBlocked decides the enter button.
    /// </summary>
    bool IsSelectAll()
    {
        foreach( var item in transform.GetComponentsInChildren<MajinEvolutionTree_ListItem_Material>() )
        {
            if(item.IsSelect == false )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows a part's own stats with no evolution target: no material slots, a zero fee, an empty
    /// evolved diagram, and blank difference labels, since each pair compares the part with itself.
    /// </summary>
    public void SetBasePart(MajinParts basePart)
    {
        // Blocked is set to true here, so the enter button stays disabled while a base part is
        // shown.
        bool bEnable = true;
        
        if (null == m_gridNeedItem)
        {
            m_gridNeedItem = GetScript<UIGrid>("table");
        }

        // 前回生成したアイテムを削除する
        ClearNeedItem();

        m_gridNeedItem.repositionNow = true;
        
        GetScript<UILabel>("Lab02_money/score").text = BRARIVELApp.InventoryData.Yen.ToString();
        GetScript<UILabel>("Lab03_expense/score").text = "0";
        if (!bEnable)
            bEnable = BRARIVELApp.InventoryData.Yen < cExpenseEvol;
        m_evolBlocked = bEnable;

        this.m_StatusDiagram[(int)EDiagramType.eBase].ClearParam();
        float[] paramlist = basePart.DiagramParam;
        paramlist[(int)GameDefine.EDiagramParam.eSpd] /= 1.5f;       // スピードのMax値調整
        this.m_StatusDiagram[(int)EDiagramType.eBase].SetParam(paramlist);

        this.m_StatusDiagram[(int)EDiagramType.eEvol].ClearParam();


        GetScript<UILabel>("PGM_hp").text           = basePart.MaxHP.ToString();
        GetScript<UILabel>("PGM_immunity").text     = basePart.Immunity.ToString();
        GetScript<UILabel>("PGM_defense").text      = basePart.Armor.ToString();
        GetScript<UILabel>("PGM_mobility").text     = basePart.MoveRange.ToString();
        GetScript<UILabel>("PGM_attack").text       = basePart.Power.ToString();
        GetScript<UILabel>("PGM_speed").text        = basePart.Speed.ToString();

        // Both arguments are the same part, so every difference is zero and each label is cleared.
        LabelSetDifferenceParam("PGM_hp+", basePart.MaxHP, basePart.MaxHP);
        LabelSetDifferenceParam("PGM_immunity+", basePart.MaxImmunity, basePart.MaxImmunity);
        LabelSetDifferenceParam("PGM_defense+", basePart.MaxArmor, basePart.MaxArmor);
        LabelSetDifferenceParam("PGM_mobility+", basePart.MaxMoveRange, basePart.MaxMoveRange);
        LabelSetDifferenceParam("PGM_attack+", basePart.Power, basePart.Power);
        LabelSetDifferenceParam("PGM_speed+", basePart.MaxSpeed, basePart.MaxSpeed);

        // No template id is passed, so the default -1 lights only the weapon's own cells and hides
        // the range boost marker.
        SetAttackRange(basePart.Weapon);

        GetScript<UILabel>("Lab_counter/score").text = 90.ToString() + "%";         //カウンター倍率
        GetScript<UILabel>("Lab_range/score").text = 140.ToString();                 //索敵範囲     

        SetElementsParam("Lab_01_Moku", basePart.GetElementValue(GameDefine.EFiveElements.eTree));
        SetElementsParam("Lab_02_Ka", basePart.GetElementValue(GameDefine.EFiveElements.eFire));
        SetElementsParam("Lab_03_Do", basePart.GetElementValue(GameDefine.EFiveElements.eSoil));
        SetElementsParam("Lab_04_Kin", basePart.GetElementValue(GameDefine.EFiveElements.eGold));
        SetElementsParam("Lab_05_Sui", basePart.GetElementValue(GameDefine.EFiveElements.eWater));

        GetScript<UnityEngine.Transform>("skill_01").gameObject.SetActive(basePart.Skill != "0");
        // Template 7340066 is the id that the tree item gives the skill icon; for it, the boost
        // marker shows even on the base view.
        GetScript<UnityEngine.Transform>("skill_01/status_up").gameObject.SetActive(basePart.PartsTemplateID == 7340066);

        // Update writes the same value each frame, since m_evolBlocked is true here.
        GetScript<UIButton>("Btn_Enter").isEnabled = !bEnable;
        GetScript<UILabel>("label_set/Lab01_info").text = string.Empty;
        GetScript<UILabel>("label_set/Lab02_info").text = string.Empty;

        GetScript<UISprite>("txt_05/status_up_01").gameObject.SetActive(false);

        GetScript<UISprite>("texture01").spriteName = string.Format("icon_majin_{0}_{1}", basePart.BookId.ToString("d3"), ((int)basePart.Part).ToString("d2") );
        GetScript<UISprite>("texture02").gameObject.SetActive( false );
        GetScript<UILabel>("texture03").gameObject.SetActive( false );
    }
    
    /// <summary>
    /// Lights the cells of a 7-wide grid centred on cell 25 and tints them red, then adds green
    /// cells for templates 7340079 and 7340080. A null weapon lights no red cells.
    /// </summary>
    void SetAttackRange(MajinWeapon weapon, int tmpID = -1)
    {
        // SNodePosから攻撃範囲を計算して、該当するナンバーのマップを活性化する
        List<int> atkRange = new List<int>();
        if (weapon != null)
        {
            Attack attack = Attack.GetAttackData(weapon.AttackID);
            int basenum = 25;      // 範囲の中央
            foreach (var item in attack.Range)
            {
                // An offset at column c and row r maps to 25 + c + 7r; for example, column 1 and
                // row -1 give 19.
                int range = basenum + (item.column + item.row * 7);
                atkRange.Add(range);
            }
        }

        // Each child is hidden first, then shown again in red when its name contains one of the
        // cell numbers; the break stops at the first match.
        foreach (var item in m_atkRangeRoot.transform)
        {
            ((Transform)item).gameObject.SetActive(false);
            foreach (var num in atkRange)
            {
                // Matching is by substring on the number formatted with two digits, so cell 5 is
                // looked for as "05".
                if (((Transform)item).gameObject.name.Contains(num.ToString("D2")))
                {
                    ((Transform)item).gameObject.SetActive(true);
                    ((Transform)item).gameObject.GetComponent<UITexture>().color = atkCol;
                    break;
                }
            }
        }

        // 攻撃範囲拡大パーツなら、拡大分の範囲表示を追加
        UITexture optTexture = null;
        int[] opticalRange = null;
        // Only these two template ids carry extra cells; any other id, including the default -1,
        // leaves opticalRange null.
        if (tmpID == 7340079)
        {
            opticalRange = new int[]{ 19, 33};
        }
        else if( tmpID == 7340080)
        {
            opticalRange = new int[] { 23,11,18,32,39};
        }

        if (null != opticalRange)
        {
            foreach (var num in opticalRange)
            {
                // Extra cells are looked up by the path "Table/area_NN" and shown in green after
                // the red pass, so that pass does not hide them again.
                optTexture = GetScript<UITexture>("Table/area_"+num.ToString("D2"));
                optTexture.gameObject.SetActive( true );
                optTexture.color = atkCol2;
            }
        }

        // The range boost marker follows the same two template ids.
        GetScript<UISprite>( "battle_range/status_up_01" ).gameObject.SetActive( tmpID == 7340079 || tmpID == 7340080 );
    }

    /// <summary>
    /// Shows an element value minus 100, floored at 0, with one of three level sprites: 1 to 99
    /// lights 01, 100 to 199 lights 02, and 200 or more lights 03. For example, 250 shows 150 with
    /// sprite 02, and 80 shows 0 with none.
    /// </summary>
    void SetElementsParam( string label, int param)
    {
        int num = param - 100;
        if( num < 0 )
        {
            num = 0;
        }

        GetScript<UILabel>(label).text = num.ToString();

        // All three sprites are hidden first so a previous level does not stay visible.
        for( int i = 1; i <= 3; ++i )
        {                
            UISprite s01 = GetScript<UISprite>( string.Format("{0}_set/{1}", label , i.ToString("d2") ) );
            s01.gameObject.SetActive( false );
        }

        // A floored value of 0 leaves every level sprite hidden.
        if(num < 1)
        {
            return;
        }

        if( num >= 1 && num < 100 )
        {
            GetScript<UISprite>( label + "_set/01" ).gameObject.SetActive( true );
        }
        else if( num >= 100 && num < 200 )
        {
          GetScript<UISprite>( label + "_set/02" ).gameObject.SetActive( true );
        }
        else
        {
          GetScript<UISprite>( label + "_set/03" ).gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Wires the three buttons to their handlers and hides the negative difference labels, because
    /// LabelSetDifferenceParam writes both signs into the "+" labels.
    /// </summary>
    void Start()
    {   
        EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, this.OnTapClose); 
        EventDelegate.Add(this.GetScript<UIButton>("Btn_Enter").onClick, this.OnTapEnter);
        EventDelegate.Add(this.GetScript<UIButton>("btn_syousai ").onClick, this.OnTapDetail);

        GetScript<UILabel>("PGM_hp-").gameObject.SetActive(false);
        GetScript<UILabel>("PGM_immunity-").gameObject.SetActive(false);
        GetScript<UILabel>("PGM_defense-").gameObject.SetActive(false);
        GetScript<UILabel>("PGM_mobility-").gameObject.SetActive(false);
        GetScript<UILabel>("PGM_attack-").gameObject.SetActive(false);
        GetScript<UILabel>("PGM_speed-").gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the panel to zeros: current yen, no fee, no attack cells, both diagrams empty, all
    /// element values 0, and the enter button disabled.
    /// </summary>
    public void ClearParam()
    {
        GetScript<UILabel>("Lab02_money/score").text = (BRARIVELApp.InventoryData.Yen).ToString();
        GetScript<UILabel>("Lab03_expense/score").text = "0";
        GetScript<UILabel>("Lab_counter/score").text = "0%";
        GetScript<UILabel>("Lab_range/score").text = "0";

        foreach (var item in m_atkRangeRoot.transform)
        {
            ((Transform)item).gameObject.SetActive(false);
        }

        this.m_StatusDiagram[(int)EDiagramType.eBase].ClearParam();
        this.m_StatusDiagram[(int)EDiagramType.eEvol].ClearParam();

        // Passing 0 gives -100, floored to 0, which hides every level sprite.
        SetElementsParam("Lab_01_Moku", 0);
        SetElementsParam("Lab_02_Ka", 0);
        SetElementsParam("Lab_03_Do", 0);
        SetElementsParam("Lab_04_Kin", 0);
        SetElementsParam("Lab_05_Sui", 0);

        // The disabled look is applied at once rather than tweened, and then isEnabled is cleared
        // as well.
        GetScript<UIButton>("Btn_Enter").SetState( UIButtonColor.State.Disabled, true );
        GetScript<UIButton>("Btn_Enter").isEnabled = (false);
    }

    /// <summary>
    /// Runs the enter callback if one was set, then reports the tutorial point whether or not a
    /// callback was set.
    /// </summary>
    private void OnTapEnter()
    {
        if (m_didTapEnter != null)
        {
            m_didTapEnter(this);
        }

        TutorialController.UpdatePoint("MAJIN_EVOLUTION_TAP");
    }

    private void OnTapClose()
    {
        if (m_didTapClose != null)
        {
            m_didTapClose();
        }
    }


    private void OnTapDetail()
    {
    }
    /// <summary>
    /// Each old slot is deactivated before Destroy because Destroy takes effect only at the end of
    /// the frame, and GetComponentsInChildren skips inactive objects, so IsSelectAll and the
    /// counters ignore the old slots at once.
    /// </summary>
    private void ClearNeedItem()
    {
        foreach (var item in m_gridNeedItem.transform)
        {
            Transform transtmp = (Transform)item;
            if (transtmp.gameObject != null)
            {
                transtmp.gameObject.SetActive(false);
                Destroy(transtmp.gameObject);
            }
        }
    }

    /// <summary>
    /// Writes param0 minus param1 into the named label: empty text for 0, otherwise the signed
    /// value right-aligned in four characters inside parentheses, green when positive and red when
    /// negative. For example, 950 against 1000 gives "( -50)" in red.
    /// </summary>
    private void LabelSetDifferenceParam(string name, int param0, int param1)
    {
       int value = param0 - param1;
       if (value == 0)
       {
           GetScript<UILabel>(name).text = string.Empty;
        }
        else if (value > 0)
        {
            GetScript<UILabel>(name).text = string.Format("({0, 4})", value.ToString("+0;-0"));
            GetScript<UILabel>(name).color = new Color(0f, 1.0f, 0.0f, 1f);
        }
        else if (value < 0)
        {
            GetScript<UILabel>(name).text = string.Format("({0, 4})", value.ToString("+0;-0"));
            GetScript<UILabel>(name).color = new Color(1.0f, 0f, 0.0f, 1f);
        }
    }

    //=================================================================
    // リストアイテム マジン関係
    //=================================================================

    /// <summary>
    /// 素材にクリックされた
    /// </summary>
    /// <param name="item"></param>
    private void DidTapListitemMaterial(MajinEvolutionTree_ListItem_Material item)
    {
    }
    
    /// <summary>
    /// 選択されているアイテム数を取得
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    private int GetListItemMaterialCount(int itemID)
    {
        // Counts selected slots that hold no majin and whose item template matches itemID; slots
        // bound to a majin are left out.
        int resultCount = 0;
        foreach (var item in transform.GetComponentsInChildren<MajinEvolutionTree_ListItem_Material>())
        {
            if (item.IsSelect == false)
            {
                continue;
            }
            if (item.MaterialMajin != null)
            {
                continue;
            }
            if (item.ItemInfo.item_template_id != itemID)
            {
                continue;
            }

            resultCount++;
        }

        return resultCount;
    }

    /// <summary>
    /// マジンから該当するアイテムリストを取得
    /// </summary>
    private MajinEvolutionTree_ListItem_Material GetListitemMaterialFromMajin(Majin majin)
    {
        // Returns the first selected slot bound to majin, or null; a null majin matches the first
        // selected slot that has no majin.
        foreach (var item in transform.GetComponentsInChildren<MajinEvolutionTree_ListItem_Material>())
        {
            if (item.IsSelect == false)
            {
                continue;
            }
            if (item.MaterialMajin != majin)
            {
                continue;
            }
            return item;
        }
        return null;
    }

    /// <summary>
    /// マジン素材リストの表示を更新
    /// </summary>
    private void MaterialListItemUpdateDisp()
    {
        // Redraws every active material slot under this view.
        foreach (var item in transform.GetComponentsInChildren<MajinEvolutionTree_ListItem_Material>())
        {
            item.UpdateDisp();
        }
    }

    /// <summary>
    /// リストに依存した所持数を取得
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    private int GetMaterialStockCount(int itemID)
    {
        // Stock is the owned item count plus each majin in the deck builder list whose body
        // template equals the item's item_value0 and which is not in a deck. For example, 1 owned
        // item and two matching majins, one of them in a deck, give 2.
        int result = GameStateManager.UserData.GetItemNum(itemID);

        tm_item_info_list itemInfo = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(itemID);
        // デッキに参加していない該当マジンもカウント
        foreach (var item in GameStateManager.UserData.m_deckBuilder.majinList)
        {
            // itemInfo must exist for itemID, since its item_value0 is read for each majin in the
            // list.
            if (item.BodyTemplateID != itemInfo.item_value0)
            {
                continue;
            }
            if (GameStateManager.UserData.IsDeckJoin(item))
            {
                continue;
            }
            ++result;
        }

        return result;
    }

    /// <summary>
    /// 材料が足りているか判定する
    /// </summary>
    private bool IsMaterialComplete(MajinEvol_TreeItem tree)
    {
        // Returns false at the first item material whose stock is below its need; non-item ids and
        // an empty list leave the result true.
        foreach (var item in tree.NeedPartInfoList)
        {
            if ((item.m_tmpID & 0xFFFF0000) != (int)(GameDefine.EMecaType.eItem))   // パーツ素材以外
            {
                continue;
            }

            if (GetMaterialStockCount(item.m_tmpID) < item.m_needNum)
            {
                return false;
            }
        }

        return true;
    }

}
