/*
 * Lets the user place weapon units on a 40-node grid of 8 columns by 5 rows. Both public Init
 * overloads work on clones of the caller's units, so positions change only in this view until OK
 * passes the cloned list to the callback; Back drops them. Tapping a placed node or a waiting unit
 * selects it and shows its info, and tapping a free enabled node moves the selected unit there.
 * UpdateList and UpdateDisp then sync which units wait in the temporary grid and which node is
 * highlighted.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon;

/** 
#############################################################################
# クラス定義
#############################################################################
**/
public class Deckedit_View_WeaponDispose : UIBase
{
    public static Deckedit_View_WeaponDispose SharedInstance = null;

    /// <summary>
    /// True when opened with a whole list. In that case nodes are not disabled against the edit
    /// screen's placements.
    /// </summary>
    private bool                                  isDisposeAll = false;
    private System.Action<List<DeckeditUnitData>> m_didTap     = null;
    private List<DeckeditUnitData>                m_unitList   = null;
    /// <summary>
    /// The unit that the next tap on a free node will move. It is set only by UpdateInfo, which
    /// accepts weapons only.
    /// </summary>
    private DeckeditUnitData                      m_selectUnit = null;
    private Deckedit_Menu_WeaponInfo              m_weaponInfo = null;

    /** 
    #############################################################################
    # 初期化
    #############################################################################
    **/
    private void Awake()
    {
        if (Deckedit_View_WeaponDispose.SharedInstance != null)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        Deckedit_View_WeaponDispose.SharedInstance = this;
    }

    public void Init(DeckeditUnitData unit, System.Action<List<DeckeditUnitData>> didTap = null)
    {
        // Clears the NodeIndex of the caller's own object before cloning, so the unit starts
        // unplaced here.
        unit.NodeIndex = -1;

        this.m_didTap = didTap;
        this.m_unitList = new List<DeckeditUnitData>();
        this.m_unitList.Add(unit.Clone());

        this.Init();
        this.UpdateInfo(unit);
    }

    public void Init(List<DeckeditUnitData> list, System.Action<List<DeckeditUnitData>> didTap = null)
    {
        this.isDisposeAll = true;
        this.m_didTap = didTap;
        this.m_unitList = new List<DeckeditUnitData>();

        foreach (DeckeditUnitData data in list)
        {
            DeckeditUnitData item = data.Clone();
            this.m_unitList.Add(item);
            // Each unplaced unit is passed to UpdateInfo, so the last unplaced weapon in the list
            // ends up selected.
            if (item.NodeIndex == -1) { this.UpdateInfo(item); }
        }

        this.Init();
    }

    private void Init()
    {
        // The 40 nodes match the 8-by-5 grid that ShowAttackNode assumes, where index = row * 8 +
        // column.
        for (int i = 0; i < 40; i++)
        {
            Deckedit_ListItem_WeaponDisposeNode item = this.InstantiatePrefab(this.GetScript<UIGrid>("PGM_node_grid").gameObject, "Deckedit_ListItem_WeaponDisposeNode").GetComponent<Deckedit_ListItem_WeaponDisposeNode>();
            item.Init(i, (Deckedit_ListItem_WeaponDisposeNode sender) =>
            {
                // An occupied node selects its unit and shows its attack range, and a disabled
                // node is ignored. A free node with a selection receives the selected unit, and
                // the view is refreshed.
                if(sender.UnitData != null){
                    this.UpdateInfo(sender.UnitData);
                    this.ShowAttackNode(sender.UnitData, sender.UnitData.NodeIndex);
                }
                else if(sender.IsEnable == false){
                    return;
                }
                else if(this.m_selectUnit != null){
                    this.m_selectUnit.NodeIndex = sender.Index;
                    this.ShowAttackNode(sender.UnitData, sender.UnitData.NodeIndex);
                    this.UpdateDisp();
                    this.UpdateList();
                    TutorialController.UpdatePoint("DECKEDIT_EDIT_WEAPON_DISPOSE_TAP_NODE"); //お手伝い
                }
            });

            // For a single unit, nodes already used on the edit screen are disabled so they cannot
            // be chosen.
            if (this.isDisposeAll == true) { continue; }

            DeckeditUnitData data = Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromNodeIndex(i);
            if(data == null) { continue; }
            item.IsEnable = false;
        }

        this.GetScript<UIGrid>("PGM_node_grid").repositionNow = true;

        foreach (DeckeditUnitData data in this.m_unitList)
        {
            Deckedit_ListItem_WeaponDisposeUnit item = this.InstantiatePrefab(this.GetScript<UIGrid>("PGM_temporary_grid").gameObject, "Deckedit_ListItem_WeaponDisposeUnit").GetComponent<Deckedit_ListItem_WeaponDisposeUnit>();
            item.Init(data, (Deckedit_ListItem_WeaponDisposeUnit sender) =>
            {
                this.UpdateInfo(sender.UnitData);
            });
        }

        this.GetScript<UIGrid>("PGM_temporary_grid").repositionNow = true;

        EventDelegate.Add(this.GetScript<UIButton>("Btn_ok").onClick, DidTapOk);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_close").onClick, DidTapBack);

        this.UpdateList();
        this.UpdateDisp();
    }

    public void UpdateList()
    {
        // Includes inactive items so that placed units can reappear once their NodeIndex is -1
        // again; only units with NodeIndex -1 stay visible.
        foreach (Deckedit_ListItem_WeaponDisposeUnit item in base.gameObject.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeUnit>(true))
        {
            item.gameObject.SetActive(item.UnitData.NodeIndex == -1);
        }

        this.GetScript<UIGrid>("PGM_temporary_grid").repositionNow = true;
    }

    public void UpdateDisp()
    {
        // Only active items are found here, so units hidden by UpdateList are not refreshed.
        foreach (Deckedit_ListItem_WeaponDisposeUnit item in this.transform.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeUnit>())
        {
            item.UpdateDisp();
        }

        foreach (Deckedit_ListItem_WeaponDisposeNode item in this.transform.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeNode>())
        {
            item.UpdateDisp();
            // Highlights the node whose unit is the selected one; empty nodes are never
            // highlighted.
            item.IsSelect = item.UnitData != null && item.UnitData == this.m_selectUnit;
        }
    }

    public void UpdateInfo(DeckeditUnitData data)
    {
        if(data.IsWeaponData == false) { return; }

        this.m_selectUnit = data;

        // The info panel is created once and reused for later selections.
        if (this.m_weaponInfo == null)
        {
            this.m_weaponInfo = this.InstantiatePrefab(this.gameObject, "Deckedit_Menu_WeaponInfo").GetComponent<Deckedit_Menu_WeaponInfo>();
        }
        this.m_weaponInfo.UpdateInfo(data.WeaponData);

        this.UpdateDisp();
    }

    public void ShowAttackNode(DeckeditUnitData unit, int index)
    {
        this.RemoveItems<Deckedit_ListItem_WeaponDisposeAttack>();

        // Converts the node index to a grid cell, so 19 gives column 3, row 2. Each AttackRange
        // offset is added to it, and cells outside columns 0–7 or rows 0–4 are skipped.
        int offsetC = index % 8;
        int offsetR = index / 8;

        foreach (SNodePos pos in unit.WeaponData.AttackRange)
        {
            int column = pos.column + offsetC;
            int row    = pos.row + offsetR;

            if (column < 0) { continue; }
            if (column > 7) { continue; }
            if (row < 0) { continue; }
            if (row > 4) { continue; }

            UIBase obj = this.InstantiatePrefab(this.GetScript<UnityEngine.Transform>("PGM_attack_root").gameObject, "Deckedit_ListItem_WeaponDisposeAttack").AddComponent<UIBase>();
            // Cells are 96 units apart around the centre: column 0 sits at x -336 and column 7 at
            // 336, row 0 at y 192 and row 4 at -192.
            obj.transform.localPosition = new Vector3(-336 + column * 96, 192 - row * 96, 0);
            obj.GetScript<UnityEngine.Transform>("Texture_" + unit.WeaponData.SkillTypeName).gameObject.SetActive(true);
        }
    }

    public void HideAttackNode()
    {
        this.RemoveItems<Deckedit_ListItem_WeaponDisposeAttack>();
    }

    public Deckedit_ListItem_WeaponDisposeNode GetNodeDataFromIndex(int index)
    {
        foreach (Deckedit_ListItem_WeaponDisposeNode node in this.transform.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeNode>())
        {
            if (node.Index != index) { continue; }
            return node;
        }
        return null;
    }

    public DeckeditUnitData GetUnitDataFromNodeIndex(int index)
    {
        foreach(DeckeditUnitData data in this.m_unitList)
        {
            if (data.NodeIndex != index) { continue; }
            return data;
        }
        return null;
    }

    public Deckedit_ListItem_WeaponDisposeNode GetNodeDataFromNear(Vector3 pos)
    {
        foreach (Deckedit_ListItem_WeaponDisposeNode node in SharedInstance.transform.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeNode>())
        {
            // Returns the first node within 0.1 world units of pos, searched under the shared
            // instance, or null.
            if ((node.gameObject.transform.position - pos).magnitude > 0.1f) { continue; }
            return node;
        }
        return null;
    }

    private bool IsChange()
    {
        foreach(DeckeditUnitData item in this.m_unitList)
        {
            //比較設定
            DeckeditUnitData data = Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromUnitData(item);
            // Units the edit screen does not know are ignored. Any node move on a known unit
            // counts as a change.
            if(data == null) { continue; }

            if(data.NodeIndex != item.NodeIndex){ return true; }
        }

        return false;
    }

    private bool IsOutput()
    {
        foreach (DeckeditUnitData item in this.m_unitList)
        {
            // True when any unit is still unplaced, which makes OK ask for confirmation first.
            if(item.NodeIndex != -1){ continue; }
            return true;
        }

        return false;
    }
    /** 
    #############################################################################
    # イベント
    #############################################################################
    **/
    /// <summary>
    /// DidTapOk
    /// </summary>
    private void DidTapOk()
    {
        Sound_Manager.SE.PlaySE("01_enter");

        if(this.IsOutput() == true)
        {
            PopupYN popup = PopupManager.Create<PopupYN>("PopupYN");
            popup.Init(Localization.Get("DECKEDIT_WEAPON_DISPOSE_00"),()=>{
                // The callback gets this view's cloned list, including unplaced units, and the
                // view is destroyed afterwards.
                if (this.m_didTap != null) { this.m_didTap(this.m_unitList); }
                Destroy(this.gameObject);
            },()=>{

            });
        }else{
            if (this.m_didTap != null) { this.m_didTap(this.m_unitList); }
            Destroy(this.gameObject);
        }

        // Reported on each OK tap, before the popup is answered.
        TutorialController.UpdatePoint("DECKEDIT_EDIT_WEAPON_DISPOSE_TAP_OK");//お手伝い
    }

    /// <summary>
    /// DidTapBack
    /// </summary>
    private void DidTapBack()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

        // With unchanged positions the view closes without asking. Otherwise the moves are
        // discarded only after a yes.
        if (this.IsChange() == true)
        {
            PopupYN popup = PopupManager.Create<PopupYN>("PopupYN");
            popup.Init(Localization.Get("DECKEDIT_WEAPON_DISPOSE_01"), () =>
            {
                Destroy(this.gameObject);
            }, () =>
            {

            });
        }else{
            Destroy(this.gameObject);
        }
    }
}
