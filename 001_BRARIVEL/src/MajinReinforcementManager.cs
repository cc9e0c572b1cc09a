/*
 * Drives a Unity screen where the player picks a majin from the deck, then one of its body parts,
 * and then either reinforces that part's stats or evolves a skill. UI buttons call the public On
 * handlers in a set order. The majin list and its confirm set m_baseMajinNo and m_isSelectedMajin,
 * and the part box sets m_selectPart and, through SetStatus, m_isSelectedPart; most later handlers
 * return early until both flags are true. Status, material and skill panels are rebuilt from the
 * chosen part and from fixed tables in this class, and confirm buttons are toggled by comparing
 * the money label with the expense label and owned with needed materials. Accepting reinforcement
 * deducts items, raises the part's stats, plays a timed coroutine and shows a result popup whose
 * OK resets everything through init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using static BRARIVELApp;

public class MajinReinforcementManager : MonoBehaviour {

    // 上限数
    private const int MAJIN_NO_START_POS      = 12;
    /// <summary>
    /// Sizes the three status slot arrays; most handlers loop over only the first two slots, while
    /// init walks all three and OnStatusData touches index 2 directly.
    /// </summary>
    private const int STATUS_KIND_NUM         = 3;
    /// <summary>
    /// Number of part box slots; indices into the part box arrays are MajinUtil.eMajinPart values.
    /// </summary>
    private const int MAJIN_PART_MAX          = 6;
    /// <summary>
    /// Number of capacity rows in m_statusCapacity; DispStatusCapacity casts each index 0 to 14 to
    /// MajinUtil.eStatusPartCapacity.
    /// </summary>
    private const int STATUS_CAPACITY_MAX     = 15;

    /// <summary>
    /// Name prefix for majin list items; CreateBaseMajinList appends the list index as three
    /// digits.
    /// </summary>
    private const string LISTITEM09           = "listitem_09_";
    /// <summary>
    /// Prefix for material rows, followed by a two-digit row index.
    /// </summary>
    private const string LISTITEM17           = "listitem_17_";
    /// <summary>
    /// Objects with this name survive the clearing loops in DispStatusNeedMaterial and
    /// DispSkillNeedMaterial; every other transform under those roots is destroyed.
    /// </summary>
    private const string LISTITEM17_ROOT      = "set_listitem_17_need_material";
    /// <summary>
    /// Prefix for skill list items, followed by the unpadded id passed to SetSkillList.
    /// </summary>
    private const string LISTITEM_DATA_06     = "listitem_data_06_skill_";

    /// <summary>
    /// Icon sprite prefix; CreateBaseMajinList appends BookId as three digits.
    /// </summary>
    private const string MAJIN_ICON_NAME      = "icon_majin_";
    /// <summary>
    /// Rarity sprite prefix; the zero-based Rarity plus one is appended as two digits, so Rarity 0
    /// gives icon_rarity_01.
    /// </summary>
    private const string MAJIN_RARITY_NAME    = "icon_rarity_";
    /// <summary>
    /// Name of the child copied out of m_statusRFoData[1] into the reinforcement popup by
    /// DispStatusCapacity.
    /// </summary>
    private const string POPUP1_RFO_DATA_NAME = "anime";
    private const string POPUP1_EVO_DATA_NAME = "listitem_data_06_skill_";
    private const string POPUP1_EVO_DATA_06_ROOT_NAME_01 = "haiti__Data_06_01";
    private const string POPUP1_EVO_DATA_06_ROOT_NAME_02 = "haiti__Data_06_02";

    /// <summary>
    /// Child of each majin list item whose active state marks the selection; getSelectedMajinNo
    /// treats the first active one it finds as the chosen majin.
    /// </summary>
    private const string CHECK_MARK           = "Checkmark";
    /// <summary>
    /// Tag given to every majin list item. Lookups by this tag search the whole scene, so any other
    /// active object carrying it is also destroyed by DestroyMajinList and must have a Checkmark
    /// child for OnMajinSelect.
    /// </summary>
    private const string MAJIN_LIST_TAG       = "Prefab";

    /// <summary>
    /// Child names looked up inside each capacity row by SetStatusCapacity; a row lacking any of
    /// them makes that lookup fail.
    /// </summary>
    private const string SCORE                = "score";
    private const string SCORE_ADJUST         = "score_adjust";
    private const string ARROW_DOWN           = "arrow_down";
    private const string ARROW_UP             = "arrow_up";
    private const string ARROW_DUMMY          = "arrow_dummy";
    private const string GAGE_DOWN            = "gage_down";
    private const string GAGE_UP              = "gage_up";
    private const string GAGE_NORMAL          = "gage_normal";

    /// <summary>
    /// Child names inside the material row prefab, written directly by DispSkillNeedMaterial.
    /// </summary>
    private const string MATERIAL_LV          = "score_Lv";
    private const string MATERIAL_ICON_ELEMENT = "element";
    private const string MATERIAL_ELEMENT_LABEL = "score_element";
    private const string MATERIAL_NUM         = "score_number";
    private const string SKILL_EFFECT_LABEL      = "Lab_effect_0";
    
    [SerializeField] private GameObject m_majinParts3D;
    [SerializeField] private GameObject m_majinSelectBtn;
    [SerializeField] private GameObject m_partSelectBtn;
    [SerializeField] private GameObject m_backBtn;

    /// <summary>
    /// Each mode button is a set: a highlight shown while that mode is active, plus enabled and
    /// disabled variants that the handlers switch as a pair through ChangeActiveObj.
    /// </summary>
    [SerializeField] private GameObject m_reinforecmentBtnSelectOn;
    [SerializeField] private GameObject m_reinforecmentBtnEnabled;
    [SerializeField] private GameObject m_reinforecmentBtnDisabled;

    [SerializeField] private GameObject m_evolutionBtnSelectOn;
    [SerializeField] private GameObject m_evolutionBtnEnabled;
    [SerializeField] private GameObject m_evolutionBtnDisabled;

    /// <summary>
    /// Per-slot status objects, indexed 0 to 2. Slot 0 of m_statusRFoData is the reinforcement
    /// material panel that DispStatusNeedMaterial activates, and slot 1 holds the anime child that
    /// DispStatusCapacity copies into the reinforcement popup.
    /// </summary>
    [SerializeField] private GameObject[] m_statusRFoData = new GameObject[STATUS_KIND_NUM];
    [SerializeField] private GameObject[] m_statusEVoData = new GameObject[STATUS_KIND_NUM];
    [SerializeField] private GameObject[] m_statusBtnEnabled = new GameObject[STATUS_KIND_NUM];
    [SerializeField] private GameObject[] m_statusBtnDisabled = new GameObject[STATUS_KIND_NUM];
    /// <summary>
    /// One row per MajinUtil.eStatusPartCapacity value, each holding the score, arrow and gauge
    /// children set by SetStatusCapacity.
    /// </summary>
    [SerializeField] private GameObject[] m_statusCapacity = new GameObject[STATUS_CAPACITY_MAX];
    [SerializeField] private GameObject m_statusTitleLabel;
    [SerializeField] private UILabel m_statusMajinNameLabel;
    [SerializeField] private UILabel m_statusMajinPartLabel;
    [SerializeField] private UILabel m_statusInitLabel;

    /// <summary>
    /// Parent of the reinforcement material rows; both affordability checks scan only
    /// NeedMaterialListItem components under this root.
    /// </summary>
    [SerializeField] private GameObject m_needMaterialPrefabRoot;
    [SerializeField] private GameObject m_needMaterialPrefab;

    [SerializeField] private GameObject m_selectSkillPrefabRoot;
    [SerializeField] private GameObject m_selectSkillPrefab;
    [SerializeField] private GameObject m_selectSkillConfirmBtnEnabled;
    [SerializeField] private GameObject m_selectSkillConfirmBtnDisabled;
    [SerializeField] private UILabel m_skillNameLabel;
    [SerializeField] private UILabel m_skillNeedMaterialTitleLabel;
    /// <summary>
    /// Parent of the skill evolution material rows, which take no part in the affordability checks.
    /// </summary>
    [SerializeField] private GameObject m_skillNeedMaterialPrefabRoot;
    /// <summary>
    /// Money and cost are kept as label text and parsed with int.Parse whenever affordability is
    /// checked; m_moneyLabel keeps its amount even while hidden, and the red label shows the same
    /// amount when money falls short.
    /// </summary>
    [SerializeField] private UILabel m_moneyLabel;
    [SerializeField] private UILabel m_moneyLabelRed;
    [SerializeField] private UILabel m_expenseLabel;
    [SerializeField] private GameObject m_reinforcementConfirmBtnEnabled;
    [SerializeField] private GameObject m_reinforcementConfirmBtnDisabled;
    [SerializeField] private GameObject m_evolutionConfirmBtnEnabled;
    [SerializeField] private GameObject m_evolutionConfirmBtnDisabled;

    [SerializeField] private GameObject m_popup1RFoRoot;
    [SerializeField] private GameObject m_popup1RFoStatusRoot;
    [SerializeField] private GameObject m_popup1EVoRoot;
    [SerializeField] private GameObject m_popup1EVoBeforeDataRoot;
    [SerializeField] private GameObject m_popup1EVoAfterDataRoot;
    [SerializeField] private GameObject m_popup2Root;
    [SerializeField] private GameObject m_popup1RFoOkBtn;
    [SerializeField] private GameObject m_popup1EVoOkBtn;
    [SerializeField] private GameObject m_popup1RFoNgBtn;
    [SerializeField] private GameObject m_popup1EVoNgBtn;
    [SerializeField] private GameObject m_popup2OKBtn;
    [SerializeField] private UILabel    m_popup2Label;
   
    [SerializeField] private GameObject m_majinBoxConfirmEnabled;
    [SerializeField] private GameObject m_majinBoxConfirmDisabled;
    [SerializeField] private GameObject m_majinBoxCloseBtn;
    [SerializeField] private GameObject m_partBoxCloseBtn;
    [SerializeField] private GameObject m_SelectMajinPrefabRoot;
    [SerializeField] private GameObject m_SelectMajinPrefab;
    /// <summary>
    /// Part box arrays indexed by MajinUtil.eMajinPart; m_partBoxSelectInfoPos holds the parents
    /// that receive MajinPartInfoItem instances.
    /// </summary>
    [SerializeField] private GameObject[] m_partBoxSelectBtn = new GameObject[MAJIN_PART_MAX];
    [SerializeField] private GameObject[] m_partBoxSelectDisabled = new GameObject[MAJIN_PART_MAX];
    [SerializeField] private GameObject[] m_partBoxSelectInfoPos = new GameObject[MAJIN_PART_MAX];
    [SerializeField] private GameObject   m_partBoxSelectInfoPrf;

    /// <summary>
    /// Shows the chosen majin's model; its base majin is released when a direction starts and again
    /// on the result OK.
    /// </summary>
    [SerializeField] private MajinModelView m_majinModelCtrl;
    /// <summary>
    /// Instantiated for each reinforce or evolve direction and destroyed when ExecMajinDirection
    /// ends.
    /// </summary>
    [SerializeField] private GameObject     m_prfMajinDirection;

    // 変数類
    private List<Majin>         m_majinList;
    private MajinUtil           m_majinUtil = new MajinUtil();
    /// <summary>
    /// Index into m_majinList of the chosen majin, parsed from the checked item's name; -1 means
    /// none, and init restores it.
    /// </summary>
    private int                 m_baseMajinNo = -1;
    /// <summary>
    /// Part chosen in the part box, already converted to GameDefine.EMajinPart for GetMajinPart.
    /// </summary>
    private GameDefine.EMajinPart  m_selectPart;
    /// <summary>
    /// Which of the first two status tabs is shown in reinforcement mode; OnStatusData writes it
    /// and OnReinforcement reapplies it.
    /// </summary>
    private MajinUtil.eSelectBtnSet m_selectRFoBtn;
    /// <summary>
    /// Skill picked from the skill list; OnSelectSkillConfirm and OnEvolution read it.
    /// </summary>
    private SkillList           m_skillList = new SkillList();

    /// <summary>
    /// True while reinforcement is shown and false while evolution is; OnStatusData ignores taps
    /// when false.
    /// </summary>
    private bool m_isReinForcementMode = true;
    /// <summary>
    /// Set once a majin has been confirmed; together with m_isSelectedPart it gates the mode,
    /// status and confirm handlers.
    /// </summary>
    private bool m_isSelectedMajin     = false;
    private bool m_isSelectedPart      = false;
    /// <summary>
    /// Set by OnMajinPartConfirm and cleared by SetStatus, OnMajinPartBtn and init; while it is
    /// set, OnMajinSelectConfirm leaves the chosen majin and the part buttons alone.
    /// </summary>
    private bool m_isFromSelectedPart  = false;

    /// <summary>
    /// Seconds ExecMajinDirection waits before playing the part animation, then before removing the
    /// direction and showing the result.
    /// </summary>
    private float cWaitDirection01     =   1.5f;
    private float cWaitDirection02     =   5.0f;

	// Use this for initialization
	void Start () {
        // init runs first so every panel and flag starts in the no-selection state before the
        // tutorial step and fade-in.
        init();

        TutorialController.UpdatePoint("MAJIN_REINFORCEMENT_TOP");

        FadeManager.instance.FadeIn(EFadeType.eFADE_NONE );
	}

#region 魔人選択
// 魔人選択ボタン
    public void OnMajinSelectBtn()
    {
        // Reopening the majin list starts the whole selection over: flags, labels and mode are
        // reset, and the part button is hidden.
        init();
        
        // The confirm pair gets its disabled-first order here; OnMajinSelect reverses it when an
        // item is tapped.
        m_majinUtil.ChangeActiveObj( m_majinBoxConfirmDisabled , m_majinBoxConfirmEnabled );

        CreateBaseMajinList();

        // プレハブのローカル位置を上げる
        m_SelectMajinPrefabRoot.transform.localPosition = new Vector3( 0 , 100.0f , 0.0f  );
        // The panel's clip offset is reset together with the root position set just above,
        // returning the list view to the same fixed placement each time it opens.
        m_SelectMajinPrefabRoot.GetComponent<UIPanel>().clipOffset   = new Vector2(0.0f, -130.0f ); 

        TutorialController.UpdatePoint("MAJIN_BASE_MAJIN_SELECT_BUTTON_TAP");
    }

// 魔人選択リストアイテム
    public void OnMajinSelect(GameObject obj)
    {
        // Every tagged list item is visited, and only the one whose name equals the tapped
        // object's name gets its check mark, so at most one item is marked at a time.
        GameObject[] majinList = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );

        foreach ( GameObject majinObj in majinList )
        {
            if ( obj.name == majinObj.name )
            {
                majinObj.transform.FindChild( CHECK_MARK ).gameObject.SetActive(true);
            }
            else
            {
                majinObj.transform.FindChild( CHECK_MARK ).gameObject.SetActive(false);
            }
        }
        // Any item tap switches the confirm pair to its enabled-first order.
        m_majinUtil.ChangeActiveObj( m_majinBoxConfirmEnabled , m_majinBoxConfirmDisabled );
        TutorialController.UpdatePoint("MAJIN_BASE_MAJIN_SELECT_LISTITEM_TAP");
    }
// 魔人選択決定ボタン
    public void OnMajinSelectConfirm()
    {
        // Skipped while m_isFromSelectedPart is set, so a confirmation arriving in that state
        // keeps the current majin.
        if( !m_isFromSelectedPart )
        {
            m_partSelectBtn.SetActive( true );
            // The prompt text and the selected flag are set only on the first confirmation after
            // init.
            if ( !m_isSelectedMajin )
            {
                m_statusInitLabel.text = "魔人部位を選択してください";
                m_isSelectedMajin = true;
            }
          
            // All six part buttons get the same argument order that OnMajinPartBtn uses for the
            // parts a body type allows.
            for ( int ct = 0; ct < MAJIN_PART_MAX; ct++ )
            {
                m_majinUtil.ChangeActiveObj( m_partBoxSelectBtn[ct] , m_partBoxSelectDisabled[ct] );
            }
            // The index comes from the checked item's name, so it matches the position in
            // m_majinList at the time the list was built; the model is then shown for that majin.
            m_baseMajinNo = getSelectedMajinNo();
            m_majinModelCtrl.PlayBaseMajin( m_majinList[m_baseMajinNo] , "2DUI");
        }
        TutorialController.UpdatePoint("MAJIN_BASE_MAJIN_SELECT_CONFIRM_TAP");
    }
// 魔人選択閉じるボタン
    public void OnMajinSelectClose()
    {
    }
#endregion
#region 魔人部位選択
/**
 * 魔人部位箱用の選択情報を取得する
 * param majin   : 魔人情報
 * param boxPart : 魔人部位箱の部位
 **/
    private void SetPartBoxSelectInfo(MajinUtil.eMajinPart boxPart,  Majin majin )
    {
        // 選択部位情報を削除
        DeletePartBoxSelectInfo( (int)boxPart );

        // The box slot enum is converted to GameDefine.EMajinPart to index MajinPartsArray; a null
        // entry leaves the slot empty after the deletion above.
        GameDefine.EMajinPart emajinPart = m_majinUtil.ConvertMajinPart( boxPart );
        MajinParts parts = majin.MajinPartsArray[(int)emajinPart] ;

        // 部位が選択されていないか
        if ( parts != null )
        {
            // 部位情報を指定場所に追加
            GameObject obj = (GameObject)Instantiate ( m_partBoxSelectInfoPrf );
            // Setting transform.parent keeps the world position, which would change the local
            // offset, so the prefab's local position is captured beforehand and restored
            // afterwards.
            Vector3 postmp = obj.transform.localPosition;
            obj.transform.parent = m_partBoxSelectInfoPos[(int)boxPart].transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = postmp;

            MajinPartInfoItem item = obj.GetComponent<MajinPartInfoItem>();
            item.SetPartInfo(parts );
        }
}
/**
 * 魔人部位箱用の選択情報を削除する
 * param index   : 魔人部位箱情報の場所
 **/
    private void DeletePartBoxSelectInfo( int index )
{
    // Destroy takes effect at the end of the frame, so the children can be iterated while they are
    // being destroyed.
    Transform majinPartList = m_partBoxSelectInfoPos[index].transform;
        foreach ( Transform obj in majinPartList )
        {
            Destroy(obj.gameObject);
        }
}
// 魔人部位選択ボタン
    public void OnMajinPartBtn()
    {
        // Without a confirmed majin there is no body type to choose slots from.
        if( !m_isSelectedMajin )
        {
            return;
        }
        GameDefine.EMajinType type = ((Majin)m_majinList[m_baseMajinNo]).Type;
        // Each body type enables its own part slots and fills them with part info, and all other
        // slots are switched the other way and cleared. Biped uses both weapons and the head,
        // four-legged uses body and legs, and winged uses head and wings. Any other type leaves
        // the slots as they were.
        switch ( type )
        {
            case GameDefine.EMajinType.eBiped:
                for ( int ct = 0; ct < MAJIN_PART_MAX; ct++ )
                {
                    if( ct == (int)MajinUtil.eMajinPart.RWEAPONS || ct == (int)MajinUtil.eMajinPart.LWEAPONS || ct == (int)MajinUtil.eMajinPart.HEAD )
                    {
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectBtn[ct] , m_partBoxSelectDisabled[ct] );
                        // 選択部位情報を経過する
                        SetPartBoxSelectInfo((MajinUtil.eMajinPart)ct, m_majinList[m_baseMajinNo]);
                    }
                    else
                    {
                        // 一度表示するとボタン下に表示が残るため空表示に
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectDisabled[ct] , m_partBoxSelectBtn[ct] );
                        // 選択部位情報を削除
                        DeletePartBoxSelectInfo(ct);
                    }
                }
                break;

            case GameDefine.EMajinType.e4Legged:
                for ( int ct = 0; ct < MAJIN_PART_MAX; ct++ )
                {
                    if( ct == (int)MajinUtil.eMajinPart.BODY || ct == (int)MajinUtil.eMajinPart.LEGS )
                    {
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectBtn[ct] , m_partBoxSelectDisabled[ct] );
                        // 選択部位情報を経過する
                        SetPartBoxSelectInfo((MajinUtil.eMajinPart)ct, m_majinList[m_baseMajinNo]);
                    }
                    else
                    {
                        // 一度表示するとボタン下に表示が残るため空表示に
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectDisabled[ct] , m_partBoxSelectBtn[ct] );
                        // 選択部位情報を削除
                        DeletePartBoxSelectInfo(ct);
                    }
                }
                break;

            case GameDefine.EMajinType.eWinged:
                for ( int ct = 0; ct < MAJIN_PART_MAX; ct++ )
                {
                    if( ct == (int)MajinUtil.eMajinPart.HEAD || ct == (int)MajinUtil.eMajinPart.WINGS )
                    {
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectBtn[ct] , m_partBoxSelectDisabled[ct] );
                        // 選択部位情報を経過する
                        SetPartBoxSelectInfo((MajinUtil.eMajinPart)ct, m_majinList[m_baseMajinNo]);
                    }
                    else
                    {
                        // 一度表示するとボタン下に表示が残るため空表示に
                        m_majinUtil.ChangeActiveObj( m_partBoxSelectDisabled[ct] , m_partBoxSelectBtn[ct] );
                        // 選択部位情報を削除
                        DeletePartBoxSelectInfo(ct);
                    }
                }
                break;
            default:
                break;
        }
        // Clearing the flag lets the next majin confirmation pick a majin again.
        m_isFromSelectedPart = false;
        TutorialController.UpdatePoint("MAJIN_PARTS_MAJIN_SELECT_BUTTON_TAP");
    }
// 魔人部位箱ボタン
    public void OnMajinPartConfirm( GameObject obj )
    {
        if( !m_isSelectedMajin )
        {
            return;
        }
        // Set before SetStatus runs; SetStatus clears it again at its end.
        m_isFromSelectedPart = true;
        m_majinUtil.ChangeActiveObj( m_majinBoxConfirmDisabled , m_majinBoxConfirmEnabled );
        // チェックマークを外す
        GameObject[] majinList = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );

        foreach ( GameObject majinObj in majinList )
        {
            // Check marks on the majin list are removed, so getSelectedMajinNo finds none until an
            // item is tapped again.
            majinObj.transform.FindChild( CHECK_MARK ).gameObject.SetActive(false);
        }
 
        // The last character of the button name is a one-based digit. The enum cast binds before
        // the subtraction, so a name ending in 3 yields eMajinPart value 2; only one digit is
        // read.
        int indexlen = obj.name.Length;
        MajinUtil.eMajinPart part =  (MajinUtil.eMajinPart)int.Parse(obj.name.Substring( indexlen-1 , 1 )) - 1;
        m_selectPart = m_majinUtil.ConvertMajinPart( part );

        // The part label copies the text of the tapped button's Label child.
        m_statusMajinPartLabel.text = ((UILabel)obj.transform.FindChild("Label").gameObject.GetComponent<UILabel>()).text;

        // SetStatus marks the part as selected, runs OnReinforcement and rebuilds all status
        // panels.
        SetStatus();

        m_selectSkillConfirmBtnEnabled.SetActive(false);
        m_selectSkillConfirmBtnDisabled.SetActive(true);

        // The reinforcement cost is fixed at 1000 and written after SetStatus. OnReinforcement
        // inside SetStatus therefore compared money against the earlier expense and the earlier
        // material rows, and the checks below repeat the test with the new values.
        m_expenseLabel.text = "1000";

        // 所持金のチェック
        bool enebaleList = true;
        // Example: money 800 and expense 1000 give -200, so the amount moves to the red label, the
        // normal label is hidden and the list is marked unusable.
        if ( int.Parse(m_moneyLabel.text) - int.Parse(m_expenseLabel.text) < 0  )
        {
            m_moneyLabelRed.text = m_moneyLabel.text;
            m_moneyLabel.gameObject.SetActive(false);
            enebaleList = false;
        }
        else
        {
            m_moneyLabelRed.text = string.Empty;
            m_moneyLabel.gameObject.SetActive(true);
        }

        // 所持マテリアルのチェック
        NeedMaterialListItem[] needMaterialList = m_needMaterialPrefabRoot.GetComponentsInChildren<NeedMaterialListItem>();
        // A single row whose owned count is below its needed count is enough to fail the check.
        foreach ( NeedMaterialListItem needMaterial in needMaterialList )
        {
            if ( needMaterial.HavinigNum - needMaterial.NeedNum < 0 )
            {
                enebaleList = false;
                break;
            }
        }
        // On failure the reinforcement confirm pair is put in disabled-first order and both
        // evolution confirms are hidden; when everything is affordable, the state OnReinforcement
        // left stays.
        if ( !enebaleList )
        {
            m_majinUtil.ChangeActiveObj( m_reinforcementConfirmBtnDisabled , m_reinforcementConfirmBtnEnabled);
            m_evolutionConfirmBtnEnabled.SetActive(false);
            m_evolutionConfirmBtnDisabled.SetActive(false);
        }
        else
        {
        }
        TutorialController.UpdatePoint("MAJIN_PARTS_MAJIN_SELECT_CONFIRM_TAP");
    }
// 魔人部位箱閉じるボタン
    public void OnMajinPartClose()
    {
    }

// 戻るボタン
    public void OnBack()
    {
        // Leaves for the majin top scene without touching any selection state.
        Scenes.Change( ESceneID.eMAJIN_TOP );
    }

// 強化ボタン
    public void OnReinforcement()
    {
        // Needs both a majin and a part. SetStatus sets m_isSelectedPart before calling this
        // method, otherwise this guard would return.
        if( !m_isSelectedMajin || !m_isSelectedPart )
        {
            return;
        }
        m_reinforecmentBtnSelectOn.SetActive(true);
        m_evolutionBtnSelectOn.SetActive(false);
        m_majinUtil.ChangeActiveObj( m_reinforecmentBtnDisabled , m_reinforecmentBtnEnabled );
        m_majinUtil.ChangeActiveObj( m_evolutionBtnEnabled , m_evolutionBtnDisabled  );

        // The same material and money test as in OnMajinPartConfirm, evaluated against the current
        // rows and expense label.
        bool enoughMaterial = true;
        foreach ( NeedMaterialListItem needMaterial in m_needMaterialPrefabRoot.GetComponentsInChildren<NeedMaterialListItem>() )
        {
            if ( needMaterial.HavinigNum - needMaterial.NeedNum < 0 )
            {
                enoughMaterial = false;
                break;
            }
        }
        if ( !enoughMaterial || int.Parse(m_moneyLabel.text) - int.Parse(m_expenseLabel.text) < 0 )
        {
            m_majinUtil.ChangeActiveObj( m_reinforcementConfirmBtnDisabled , m_reinforcementConfirmBtnEnabled );
        }
        else
        {
            m_majinUtil.ChangeActiveObj( m_reinforcementConfirmBtnEnabled , m_reinforcementConfirmBtnDisabled );
        }
        m_evolutionConfirmBtnEnabled.SetActive(false);
        m_evolutionConfirmBtnDisabled.SetActive(false);

        m_isReinForcementMode = true;

        // Only the first two status slots are updated. The tab stored in m_selectRFoBtn gets the
        // opposite argument order and shows its reinforcement data, the other tab is switched
        // back, and both evolution panels are hidden.
        for ( int ct = 0; ct < 2; ct++ )
        {
            if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
            {
                if ( ct != (int)m_selectRFoBtn )
                {
                    m_majinUtil.ChangeActiveObj( m_statusBtnEnabled[ct] , m_statusBtnDisabled[ct] );
                }
                else
                {
                    m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[ct] , m_statusBtnEnabled[ct] );
                }
            }
            if ( m_statusRFoData[ct] != null )
            {
                m_statusRFoData[ct].SetActive( ct == (int)m_selectRFoBtn ? true : false );
            }
            if ( m_statusEVoData[ct] != null )
            {
                m_statusEVoData[ct].SetActive( false );
            }
        }
    }

// 進化ボタン
    public void OnEvolution()
    {
        if( !m_isSelectedMajin || !m_isSelectedPart )
        {
            return;
        }
        m_reinforecmentBtnSelectOn.SetActive(false);
        m_evolutionBtnSelectOn.SetActive(true);

        m_majinUtil.ChangeActiveObj( m_reinforecmentBtnEnabled , m_reinforecmentBtnDisabled );
        m_majinUtil.ChangeActiveObj( m_evolutionBtnDisabled , m_evolutionBtnEnabled  );
        m_reinforcementConfirmBtnEnabled.SetActive(false);
        m_reinforcementConfirmBtnDisabled.SetActive(false);

        // Evolution can be confirmed only once a skill with a non-empty name has been chosen and
        // money covers the expense label; materials are not part of this test.
        if ( m_skillList.SkillName.Length > 0 && int.Parse(m_moneyLabel.text) - int.Parse(m_expenseLabel.text) >= 0 )
        {
            m_majinUtil.ChangeActiveObj( m_evolutionConfirmBtnEnabled , m_evolutionConfirmBtnDisabled );
        }
        else
        {
            m_majinUtil.ChangeActiveObj( m_evolutionConfirmBtnDisabled , m_evolutionConfirmBtnEnabled );
        }
        m_isReinForcementMode = false;

        // Both of the first two slots get the same button order and show their evolution data, so
        // evolution mode has no tab selection.
        for ( int ct = 0; ct < 2; ct++ )
        {
            if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
            {
                m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[ct] , m_statusBtnEnabled[ct] );
            }
            if ( m_statusRFoData[ct] != null )
            {
                m_statusRFoData[ct].SetActive( false );
            }
            if ( m_statusEVoData[ct] != null )
            {
                m_statusEVoData[ct].SetActive( true );
            }
        }
        
    }
// ステータスデータ
    public void OnStatusData( GameObject obj )
    {
        // Tab switching works only after both selections and only in reinforcement mode.
        if( !m_isSelectedMajin || !m_isSelectedPart )
        {
            return;
        }
        if( !m_isReinForcementMode )
        {
            return;
        }
        int indexlen = obj.name.Length;
        // The tapped object's name ends in a one-based slot digit; a name ending in 2 selects slot
        // index 1.
        int clickData = int.Parse(obj.name.Substring( indexlen-1 , 1 ));
        // 1から2へ
        for ( int ct = 0; ct < 2; ct++ )
        {
            if ( ct == clickData-1 )
            {
                if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
                {
                    m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[ct] , m_statusBtnEnabled[ct] );
                }
                if ( m_isReinForcementMode )
                {
                    if ( m_statusRFoData[ct] != null )
                    {
                        m_statusRFoData[ct].SetActive( true );
                    }
                }
                else
                {
                    if ( m_statusEVoData[ct] != null )
                    {
                        m_statusEVoData[ct].SetActive( true );
                    }
                }
            }
            else
            {
                if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
                {
                    m_majinUtil.ChangeActiveObj( m_statusBtnEnabled[ct] , m_statusBtnDisabled[ct] );
                }
                if ( m_isReinForcementMode )
                {
                    if ( m_statusRFoData[ct] != null )
                    {
                        m_statusRFoData[ct].SetActive( false );
                    }
                }
                else
                {
                    if ( m_statusEVoData[ct] != null )
                    {
                        m_statusEVoData[ct].SetActive( false );
                    }
                }
            }
        }
        // Slot 2 is outside the tab loop and always gets the same argument order, whichever tab
        // was tapped.
        if ( m_statusBtnEnabled[2] != null && m_statusBtnDisabled[2] != null)
        {
            m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[2] , m_statusBtnEnabled[2] );
        }
        // Stored so that a later OnReinforcement restores this tab; the cast applies before one is
        // subtracted.
        m_selectRFoBtn = (MajinUtil.eSelectBtnSet)clickData-1;
    }
#endregion
#region 進化
// どのスキルへ選択
    public void OnSelectSkill(GameObject obj)
    {
        // The clicked object is the skill item root that SetSkillList registered as the delegate
        // parameter, so its SkillListItem is found there.
        SkillListItem item = obj.GetComponent<SkillListItem>();
        m_skillList.Set( item.SkillName , item.SkillEffectArr , item.SkillLevelNum );
        m_selectSkillConfirmBtnEnabled.SetActive(true);
        m_selectSkillConfirmBtnDisabled.SetActive(false);
    }
// スキル選択決定
    public void OnSelectSkillConfirm()
    {
        m_skillNeedMaterialTitleLabel.text = "強化必要マテリアル";

        DispSkillNeedMaterial();

        m_reinforcementConfirmBtnEnabled.SetActive(false);
        m_reinforcementConfirmBtnDisabled.SetActive(false);
        // Enables the evolution confirm directly; no money or material test runs on this path.
        m_majinUtil.ChangeActiveObj( m_evolutionConfirmBtnEnabled , m_evolutionConfirmBtnDisabled );

        // The evolution popup previews the same skill at its current level and at one level
        // higher, for example level 1 before and level 2 after.
        SkillListItem beforeSkillItem = m_popup1EVoBeforeDataRoot.GetComponent<SkillListItem>();
        SkillListItem afterSkillItem = m_popup1EVoAfterDataRoot.GetComponent<SkillListItem>();
        beforeSkillItem.Set( m_skillList.SkillName , m_skillList.SkillEffectArr , m_skillList.SkillLevelNum );
        afterSkillItem.Set( m_skillList.SkillName , m_skillList.SkillEffectArr , m_skillList.SkillLevelNum + 1 );

        // スキル名表示
        m_skillNameLabel.text = m_skillList.SkillName;
    }
// スキル選択クローズ
    public void OnSelectSkillClose()
    {
    }

#endregion

#region 強化確認
// 強化確認Popup1
    public void OnReinforcementConfirm()
    {
        if( !m_isSelectedMajin || !m_isSelectedPart )
        {
            return;
        }
        // The popup's status area was filled by DispStatusCapacity when the part was chosen.
        m_popup1RFoRoot.SetActive(true);
        TutorialController.UpdatePoint("MAJIN_REINFORCEMENT_CONFIRM_TAP");
    }
// 進化確認Popup
    public void OnEvolutionConfirm()
    {
        if( !m_isSelectedMajin || !m_isSelectedPart )
        {
            return;
        }
        m_popup1EVoRoot.SetActive(true);
    }
// 強化確認OK
    public void OnPopup1RFoOk()
    {
        // The popup closes before the part is looked up, so a null part ends the flow with no data
        // changed.
        TutorialController.UpdatePoint("MAJIN_REINFORCEMENT_CONFIRM_ACCEPT");
        m_popup1RFoRoot.SetActive(false);

        Majin majin = m_majinList[m_baseMajinNo];
        MajinParts majinParts = majin.GetMajinPart(m_selectPart);

        // 魔人の部位を取得できていない
        if ( majinParts == null )
        {
            return;
        }

        // Works on the user's item list in place; each matching entry is read, given its new
        // number and written back to its slot.
        List<UserInfo.SItemInfo> itemList = GameStateManager.UserData.m_itemInfoList;
        // マテリアル減らす
        for( int ct = 0; ct < itemList.Count; ct++ )
        {
            // These four template IDs are the same ones whose owned counts DispStatusNeedMaterial
            // reads. Three lose one item and the last loses two, matching the fourth argument that
            // method passes to NeedMaterialListItem.Set.
            if ( itemList[ct].templateID == 6291488 )
            {
                UserInfo.SItemInfo dataTmp = itemList[ct];
                dataTmp.SetNumber( itemList[ct].number - 1 );
                itemList[ct] = dataTmp;
            }
            if ( itemList[ct].templateID == 6291461 )
            {
                UserInfo.SItemInfo dataTmp = itemList[ct];
                dataTmp.SetNumber( itemList[ct].number - 1 );
                itemList[ct] = dataTmp;
            }
            if ( itemList[ct].templateID == 6291456 )
            {
                UserInfo.SItemInfo dataTmp = itemList[ct];
                dataTmp.SetNumber( itemList[ct].number - 1 );
                itemList[ct] = dataTmp;
            }
            if ( itemList[ct].templateID == 6291478 )
            {
                UserInfo.SItemInfo dataTmp = itemList[ct];
                dataTmp.SetNumber( itemList[ct].number - 2 );
                itemList[ct] = dataTmp;
            }
        }

        // The stat changes equal the deltas DispStatusCapacity previews: HP +100, attack +35,
        // weight +10, nerves -3. Example: MaxHP 500 becomes 600.
        majinParts.MaxHP += 100;
        majinParts.Power += 35;
        majinParts.Weight += 10;
        majinParts.Neurotransmission -= 3;

        // The result popup appears only after both waits in the coroutine.
        StartCoroutine( ExecMajinDirection( "魔人を強化しました！" ) );
    }
// 進化確認OK
    public void OnPopup1EVoOk()
    {
        // Evolution changes no data in this method; it closes the popup and plays the same
        // direction with a different message.
        m_popup1EVoRoot.SetActive(false);

        StartCoroutine( ExecMajinDirection( "スキルを進化しました！" ) );
    }

    /// <summary>
    /// Runs on this MonoBehaviour, so it stops if the object is disabled or destroyed. It releases
    /// the model, plays a sound, spawns the direction, waits cWaitDirection01, animates the chosen
    /// majin's parts, plays a second sound, waits cWaitDirection02, destroys the direction and
    /// shows the result popup, about 6.5 seconds with the default fields.
    /// </summary>
    IEnumerator ExecMajinDirection( string popupMessage )
    {
        // 魔人モデルリリース
        m_majinModelCtrl.ReleaseBaseMajin();

        // 強化SE再生
        Sound_Manager.SE.PlaySE( ESEKind.eEXP_UP );

        GameObject obj = (GameObject)Instantiate( m_prfMajinDirection );
        MajinDirection majinModel = obj.GetComponent<MajinDirection>();

        yield return new WaitForSeconds( cWaitDirection01 );

        // The majin is taken again from m_majinList by m_baseMajinNo, so it is the one whose part
        // was just changed.
        majinModel.PlayMajinParts(m_majinList[m_baseMajinNo]);

        // 強化SE再生
        Sound_Manager.SE.PlaySE( ESEKind.eOWN_PHASE );

        yield return new WaitForSeconds( cWaitDirection02 );

        Destroy( obj );

        // ポップアップ表示
        m_popup2Label.text = popupMessage;
        m_popup2Root.SetActive(true);
    }

// 強化確認NG
    public void OnPopup1RFoNg()
    {
        m_popup1RFoRoot.SetActive(false);
    }
// 進化確認NG
    public void OnPopup1EVoNg()
    {
        m_popup1EVoRoot.SetActive(false);
    }
#endregion
#region 処理完了確認
    /// <summary>
    /// Closing the result resets all selection state through init and then releases the model, so
    /// the player must pick a majin again.
    /// </summary>
    public void OnPopup2Ok()
    {
        m_popup2Root.SetActive(false);
        init();
        // 魔人モデルリリース
        m_majinModelCtrl.ReleaseBaseMajin();
        TutorialController.UpdatePoint("MAJIN_REINFORCEMENT_POPUP_OK_TAP");
    }
#endregion
#region private function *****
/**
 * 初期化処理
 **/
    private void init()
    {
        // Hides the parts view and the part button; the majin and the part must be chosen again.
        m_majinParts3D.SetActive(false);
        m_partSelectBtn.SetActive(false);

        m_reinforecmentBtnSelectOn.SetActive(false);
        m_evolutionBtnSelectOn.SetActive(false);
        // Mode and confirm buttons go back to the disabled-first order, and both evolution
        // confirms are hidden.
        m_majinUtil.ChangeActiveObj( m_reinforecmentBtnDisabled , m_reinforecmentBtnEnabled );
        m_majinUtil.ChangeActiveObj( m_evolutionBtnDisabled , m_evolutionBtnEnabled  );
        m_majinUtil.ChangeActiveObj( m_reinforcementConfirmBtnDisabled , m_reinforcementConfirmBtnEnabled);
        m_evolutionConfirmBtnEnabled.SetActive(false);
        m_evolutionConfirmBtnDisabled.SetActive(false);

        m_popup1RFoRoot.SetActive(false);
        m_popup1EVoRoot.SetActive(false);

        m_popup2Root.SetActive(false);

        // Unlike the mode handlers, this loop walks all three status slots.
        for ( int ct = 0; ct < STATUS_KIND_NUM; ct++ )
        {
            if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
            {
                m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[ct] , m_statusBtnEnabled[ct] );
            }
            if ( m_statusRFoData[ct] != null )
            {
                m_statusRFoData[ct].SetActive(false);
            }
            if ( m_statusEVoData[ct] != null )
            {
                m_statusEVoData[ct].SetActive(false );
            }
        }
        m_statusMajinNameLabel.text = string.Empty;

        // The skill label shows the unselected text until OnSelectSkillConfirm writes a skill
        // name.
        m_skillNameLabel.text = "未選択";
        m_skillNeedMaterialTitleLabel.text = string.Empty;

        // Money comes from InventoryData.Yen and expense becomes 0; later checks parse these
        // labels, so they must stay numeric.
        m_moneyLabel.text = InventoryData.Yen.ToString();
        m_moneyLabelRed.text = string.Empty;
        m_expenseLabel.text = "0";

        // Every flag returns to its starting value, so each gated handler returns early until a
        // majin is confirmed again.
        m_isReinForcementMode = true;
        m_isSelectedMajin     = false;
        m_isSelectedPart      = false;
        m_isFromSelectedPart  = false;
        m_baseMajinNo         = -1;

    }
/**
 * 魔人リスト削除
 **/

    private void DestroyMajinList()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive list items are not
        // destroyed by this pass.
        GameObject[] majinList = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
        foreach( GameObject obj in  majinList )
        {
            Destroy(obj);
        }
    }
/**
 * 魔人リスト生成
 **/
    private void CreateBaseMajinList()
    {
        DestroyMajinList();

        // m_majinList refers to the deck builder's list object itself. Each entry gets one item,
        // in list order, so an item's name index equals its list index.
        m_majinList = GameStateManager.UserData.m_deckBuilder.majinList;
        for ( int ct = 0; ct < m_majinList.Count; ct++ )
        {
            GameObject obj = (GameObject)Instantiate ( m_SelectMajinPrefab );
            obj.transform.parent = m_SelectMajinPrefabRoot.transform;

            // 表示位置を調整
            int linenum = ct/3 * -150 ;
            // Three columns 150 apart: index % 3 of 0, 1 and 2 sits at x -150, 0 and 150, and each
            // row of three is 150 lower. Example: index 4 is row 1, column 1, at (0, -150).
            if ( ct % 3 == 1 )
            {
                obj.transform.localPosition = new Vector3(   0 , linenum , 0 );
            }
            else if ( ct % 3 == 2 )
            {
                obj.transform.localPosition = new Vector3( 150 , linenum , 0 );
            }
            else
            {
                obj.transform.localPosition = new Vector3(-150 , linenum , 0 );
            }
            // Parenting keeps the world transform, so the local scale is set back to one.
            obj.transform.localScale = Vector3.one;
            obj.tag = MAJIN_LIST_TAG;
            // Example: index 7 becomes listitem_09_007, which getSelectedMajinNo parses back to 7.
            obj.name = LISTITEM09 + ct.ToString("D3");

            // 魔人情報の取得
            MajinListItem majinItem = obj.GetComponent<MajinListItem>();
            Majin baseMajinData = m_majinList[ct];
            string iconName = MAJIN_ICON_NAME + baseMajinData.BookId.ToString("D3");
            string starName = MAJIN_RARITY_NAME + ( (int)baseMajinData.Rarity + 1 ).ToString("D2");

            majinItem.Set(baseMajinData.Name, baseMajinData.Lv, iconName, starName );

            // Lets dragging an item scroll the list's scroll view.
            UIDragScrollView dragScroll = obj.GetComponent<UIDragScrollView>();
            dragScroll.scrollView = m_SelectMajinPrefabRoot.GetComponent<UIScrollView>();

            obj.transform.FindChild( CHECK_MARK ).gameObject.SetActive(false);

            // The delegate calls OnMajinSelect by name, with this item as its single GameObject
            // parameter; the string must match the method name.
            EventDelegate del = new EventDelegate( this , "OnMajinSelect" );
            EventDelegate.Parameter para = del.parameters[0];
            para.obj = obj;
            UIButton uiBtn = obj.GetComponent<UIButton>();
            uiBtn.onClick.Add( del );
        }
    }
// 選択している魔人のNoを返す
    private int getSelectedMajinNo()
    {
        // Returns the index of the first item with an active check mark, or -1 when none is
        // checked; OnMajinSelect keeps at most one checked.
        GameObject[] majinList = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
        foreach ( GameObject majinObj in majinList )
        {
            if ( majinObj.transform.FindChild( CHECK_MARK ).gameObject.activeSelf )
            {
                return int.Parse(majinObj.name.Substring( MAJIN_NO_START_POS ));
            }
        }
        return -1;
    }
/**
 * スキルリストの生成
 * 
 */
    private void SetSkillList( int id, string skillName ,string[] skillEffect, int skillLevelNum)
    {		
        GameObject obj = (GameObject)Instantiate ( m_selectSkillPrefab );
        obj.transform.parent = m_selectSkillPrefabRoot.transform;
        
        // Two columns: even ids at x -160 and odd ids at 170. Each pair of ids forms a row 210
        // lower, starting at y 20. Example: id 3 sits at (170, -190).
        int linenum = id %2 == 0 ? -160 : 170;
        int tablenum = id/2 * -210 + 20;	
        obj.transform.localPosition = new Vector3( linenum, tablenum , 0 );
        obj.transform.localScale = Vector3.one;
        // The name is the prefix plus the unpadded id, for example listitem_data_06_skill_1.
        obj.name = LISTITEM_DATA_06 + id;

        // ボタンの登録
        EventDelegate del = new EventDelegate( this , "OnSelectSkill" );
        EventDelegate.Parameter para = del.parameters[0];
        para.obj = obj;

        // The click comes from the Btn_skill child, but the parameter is the item root, which
        // carries SkillListItem.
        UIButton uibtn = obj.transform.FindChild("Btn_skill").gameObject.GetComponent<UIButton>();
        uibtn.onClick.Add( del );

        // ボタンの設定
        SkillListItem item = obj.GetComponent<SkillListItem>();
        item.Set(skillName, skillEffect, skillLevelNum );
        obj.SetActive(true);
    }
/**
 * ステータスの初期値の取得
 */
    private void SetStatus()
    {
        // ステータスを強化画面へ
        for ( int ct = 0; ct < 2; ct++ )
        {
            // Slot 0 becomes the selected tab and slot 1 is switched off, in whichever panel type
            // the current mode uses.
            if ( ct == 0 )
            {
                if ( m_statusBtnEnabled[ct] != null && m_statusBtnDisabled[ct] != null)
                {
                    m_majinUtil.ChangeActiveObj( m_statusBtnDisabled[ct] , m_statusBtnEnabled[ct] );
                }
                if ( m_isReinForcementMode )
                {
                    if ( m_statusRFoData[ct] != null )
                    {
                        m_statusRFoData[ct].SetActive( true );
                    }
                }
                else
                {
                    if ( m_statusEVoData[ct] != null )
                    {
                        m_statusEVoData[ct].SetActive( true );
                    }
                }
            }
            else
            {
                m_majinUtil.ChangeActiveObj( m_statusBtnEnabled[ct] , m_statusBtnDisabled[ct] );
                if ( m_isReinForcementMode )
                {
                    if ( m_statusRFoData[ct] != null )
                    {
                        m_statusRFoData[ct].SetActive( false );
                    }
                }
                else
                {
                    if ( m_statusEVoData[ct] != null )
                    {
                        m_statusEVoData[ct].SetActive( false );
                    }
                }
            }
            
        }
        m_statusInitLabel.text = string.Empty;
        // The majin name label is the unit type string followed by the name.
        m_statusMajinNameLabel.text = m_majinList[m_baseMajinNo].GetUnitType() + m_majinList[m_baseMajinNo].Name;
        m_isFromSelectedPart = false;
        // m_isSelectedPart must be true before OnReinforcement runs, or its guard returns; the tab
        // is reset to SET1 for it, and DispStatus runs only afterwards.
        m_isSelectedPart = true;
        m_selectRFoBtn = MajinUtil.eSelectBtnSet.SET1;
        OnReinforcement();
        DispStatus();
    }
// ステータス表示
    private void DispStatus()
    {
        // 必要マテリアルの表示
        DispStatusNeedMaterial();

        // 魔人ステータス状態を表示
        DispStatusCapacity();

        // 進化後のスキルを表示
        DispEvolutionDetail();
    }
// ステータス能力を表示
    private void DispStatusCapacity()
    {
        // Returns before any row is written when the part is missing, leaving the previous values
        // and the previous popup copy.
        Majin majinData = m_majinList[m_baseMajinNo];
        MajinParts majinParts = majinData.GetMajinPart(m_selectPart);
        // 魔人の部位を取得できていない
        if ( majinParts == null )
        {
            return;
        }

        // Each row shows the part's value plus the delta one reinforcement would add, with the
        // delta beside it; rows without a delta show the plain value. Example: Power 70 shows 105
        // with +35.
        for ( int ct = 0; ct < STATUS_CAPACITY_MAX; ct++ )
        {
            int dispNum = 0;
            int zokuseiTmp = 0;
            switch( ( MajinUtil.eStatusPartCapacity )ct )
            {
                case MajinUtil.eStatusPartCapacity.LEVEL :
                    dispNum = majinParts.Lv;
            break;
                case MajinUtil.eStatusPartCapacity.COST :
                    dispNum = majinParts.Cost;
            break;
                case MajinUtil.eStatusPartCapacity.RARITY :
                    dispNum = majinParts.Rarity;
            break;
                case MajinUtil.eStatusPartCapacity.HP :
                    dispNum = majinParts.MaxHP;
                    zokuseiTmp = 100;
            break;
                case MajinUtil.eStatusPartCapacity.ATTACK :
                    dispNum = majinParts.Power;
                    zokuseiTmp = 35;
            break;
                case MajinUtil.eStatusPartCapacity.WEIGHT :
                    dispNum = majinParts.Weight;
                    zokuseiTmp = 10;
            break;
                case MajinUtil.eStatusPartCapacity.ARMOR :
                    dispNum = majinParts.Armor;
            break;
                case MajinUtil.eStatusPartCapacity.IMMUNITY :
                    dispNum = majinParts.Immunity;
            break;
                case MajinUtil.eStatusPartCapacity.NERVES :
                    dispNum = majinParts.Neurotransmission;
                    zokuseiTmp = -3;
            break;
                case MajinUtil.eStatusPartCapacity.EXCISE :
                    dispNum = majinParts.MoveRange;
            break;
                case MajinUtil.eStatusPartCapacity.SPEED :
                    dispNum = majinParts.Speed;
            break;
                case MajinUtil.eStatusPartCapacity.COUNTER :
                    dispNum = majinParts.CounterRate;
            break;
                // Both the value and the delta are scaled by GameDefine.cDamageRateWeak and
                // truncated toward zero by the int cast. With a rate of 1.5, Power 70 gives 105
                // and the delta 35 gives 52, shown as 157.
                case MajinUtil.eStatusPartCapacity.ELEMENT_ATTACK :
                    dispNum = (int)( majinParts.Power * GameDefine.cDamageRateWeak );
                    zokuseiTmp = (int)( 35 * GameDefine.cDamageRateWeak );
            break;
                case MajinUtil.eStatusPartCapacity.RANGE :
                    // With no weapon the range row shows 0 and no delta.
                    if ( majinParts.Weapon == null )
                    {
                        break;
                    }
                    dispNum = Attack.GetAttackData(majinParts.Weapon.AttackID).MaxRange;
            break;
                case MajinUtil.eStatusPartCapacity.CORRECTING_AIMING :
                    dispNum = majinParts.Sighting;
            break;
            }

            // Enum values not handled in the switch also show 0 with no delta.
            SetStatusCapacity( ( MajinUtil.eStatusPartCapacity )ct, dispNum + zokuseiTmp , zokuseiTmp );
        }
        // The reinforcement popup's status area is emptied and refilled with a fresh copy of slot
        // 1's anime child, placed at the origin with unit scale.
        Transform RFodata = m_popup1RFoStatusRoot.transform;
        foreach ( Transform RFoChild in RFodata )
        {
            Destroy(RFoChild.gameObject);
        }
        GameObject obj = (GameObject)Instantiate( m_statusRFoData[1].transform.FindChild(POPUP1_RFO_DATA_NAME).gameObject );
        obj.transform.parent = m_popup1RFoStatusRoot.transform;
        obj.transform.localPosition = new Vector3( 0, 0 , 0 );
        obj.transform.localScale = Vector3.one;
        obj.name = POPUP1_RFO_DATA_NAME;
        obj.SetActive(true);

    }
// ステータスの状態設定
// amount  ステータス能力数字
// diff    補正数
    private void SetStatusCapacity( MajinUtil.eStatusPartCapacity  status, int amount , int diff )
    {
        // The row is picked by the enum's integer value, so the enum order must match the order of
        // m_statusCapacity.
        Transform parent = m_statusCapacity[(int)status].transform;
        parent.FindChild( SCORE ).GetComponent<UILabel>().text = amount.ToString();
        parent.FindChild( SCORE_ADJUST ).GetComponent<UILabel>().text = m_majinUtil.GetDispDiff( diff );

        GameObject arrowUp = parent.FindChild( ARROW_UP ).gameObject;
        GameObject arrowDown = parent.FindChild( ARROW_DOWN ).gameObject;
        GameObject arrowdummy = parent.FindChild( ARROW_DUMMY ).gameObject;
        GameObject gageup = parent.FindChild( GAGE_UP ).gameObject;
        GameObject gagedown = parent.FindChild( GAGE_DOWN ).gameObject;
        GameObject gageNormal = parent.FindChild( GAGE_NORMAL ).gameObject;
        // The normal gauge is always shown at width 60. A positive diff adds a 10-wide up gauge at
        // x 280 and a negative one a 10-wide down gauge at x 270, whatever the diff's size.
        gageNormal.SetActive(true);
        gageNormal.GetComponent<UISprite>().width = 60;
        if ( diff > 0 )
        {
            m_majinUtil.ChangeActiveObj( arrowUp , arrowDown );
            arrowdummy.SetActive(false);
            m_majinUtil.ChangeActiveObj( gageup , gagedown );
            gageup.GetComponent<UISprite>().width = 10;
            gageup.transform.localPosition = new Vector3( 280 , 0 , 0 );
        }
        else if ( diff < 0 )
        {
            m_majinUtil.ChangeActiveObj( arrowDown , arrowUp );
            arrowdummy.SetActive(false);
            m_majinUtil.ChangeActiveObj( gagedown, gageup );
            gagedown.GetComponent<UISprite>().width = 10;
            gagedown.transform.localPosition = new Vector3( 270 , 0 , 0 );
        }
        else
        {
            // A zero diff shows only the dummy arrow and hides both change gauges.
            arrowUp.SetActive(false);
            arrowDown.SetActive(false);
            arrowdummy.SetActive(true);
            gageup.SetActive(false);
            gagedown.SetActive(false);
        }
    }

    // 進化後の能力などを表示
    private void DispEvolutionDetail()
    {
        // Two fixed skills are listed: id 0 at level 1 with three effect lines, and id 1 at level
        // 2 with one line, whose array leaves the other two entries null.
        string[] skillEffect = new string[3 ];

        skillEffect[0] = "敵の攻撃を一度だけ無効化する";
        skillEffect[1] = "火属性を無効化する";
        skillEffect[2] = "水属性に2倍のダメージを与える";

        // リストアイテム設置
        SetSkillList( 0 , "キャットテンション" , skillEffect , 1 );
        
        skillEffect = new string[3 ];

        skillEffect[0] = "ボスキャラに大ダメージを与える";
        // リストアイテム設置
        SetSkillList( 1 , "ボスキラー" , skillEffect , 2 );

    }

    // マテリアル表示
    private void DispStatusNeedMaterial()
    {
        // Clears every transform under the material root except objects named LISTITEM17_ROOT.
        // GetComponentsInChildren includes the root itself and nested children, so the root
        // survives only when it carries that name.
        m_statusRFoData[0].SetActive(true);
        Transform[] dataList = m_needMaterialPrefabRoot.GetComponentsInChildren<Transform>();
        foreach ( Transform disableObj in dataList )
        {
            if ( disableObj.gameObject.name != LISTITEM17_ROOT )
            {
                Destroy( disableObj.gameObject );
            }
        }
        // Four rows 40 apart going down, for example row 3 at y -120, named listitem_17_00 to
        // listitem_17_03.
        for ( int ct = 0; ct < 4; ct++ )
        {
            GameObject obj = (GameObject)Instantiate( m_needMaterialPrefab );
            obj.transform.parent = m_needMaterialPrefabRoot.transform;
            obj.transform.localPosition = new Vector3( 0 , ct * -40, 0 );
            obj.transform.localScale = Vector3.one;
            obj.name = LISTITEM17 + ct.ToString("D2");

            NeedMaterialListItem needMat = obj.GetComponent<NeedMaterialListItem>();
            int needNum = 0;

            // Each row reads the user's owned count for one template ID and passes it as the last
            // argument to Set; the fourth argument is 1, 1, 1 and 2, the same amounts
            // OnPopup1RFoOk deducts.
            switch ( ct )
            {
            case 0:
                // ユーザーの所持数取得
                needNum = GameStateManager.UserData.GetItemNum(6291488);
                needMat.Set(6291489, 2 ,"icon_mat_04_01", 1 , needNum );
                break;
            case 1:
                // ユーザーの所持数取得
                needNum = GameStateManager.UserData.GetItemNum(6291461);
                needMat.Set(6291462, 2 ,"icon_mat_01_01", 1 , needNum );
                break;
            case 2:
                // ユーザーの所持数取得
                needNum = GameStateManager.UserData.GetItemNum(6291456);
                needMat.Set(6291457, 2 ,"icon_mat_00_01", 1 , needNum );
                break;
            default:
                // ユーザーの所持数取得
                needNum = GameStateManager.UserData.GetItemNum(6291478);
                needMat.Set(6291477, 1 ,"icon_mat_02_02", 2 , needNum );
                break;
            }
        }
    }
    // スキル進化必要マテリアルを表示
    private void DispSkillNeedMaterial()
    {
        m_skillNeedMaterialPrefabRoot.SetActive(true);
        // Uses the same clearing rule as DispStatusNeedMaterial, applied to the skill material
        // root.
        Transform[] dataList = m_skillNeedMaterialPrefabRoot.GetComponentsInChildren<Transform>();

        foreach ( Transform disableObj in dataList )
        {
            if ( disableObj.gameObject.name != LISTITEM17_ROOT )
            {
                Destroy( disableObj.gameObject );
            }
        }
        // Three rows whose labels and icons are written directly rather than through
        // NeedMaterialListItem.Set, so no owned counts are read from the user's data for them.
        for ( int ct = 0; ct < 3; ct++ )
        {
            GameObject obj = (GameObject)Instantiate( m_needMaterialPrefab );
            obj.transform.parent = m_skillNeedMaterialPrefabRoot.transform;
            obj.transform.localPosition = new Vector3( 0 , ct * -40, 0 );
            obj.transform.localScale = Vector3.one;
            obj.name = LISTITEM17 + ct.ToString("D2");

            GameObject lvObj = obj.transform.FindChild( MATERIAL_LV ).gameObject;
            GameObject iconObj = obj.transform.FindChild( MATERIAL_ICON_ELEMENT ).gameObject;
            GameObject elementObj = obj.transform.FindChild( MATERIAL_ELEMENT_LABEL ).gameObject;
            GameObject numObj = obj.transform.FindChild( MATERIAL_NUM ).gameObject;

            // Each row gets a fixed level, icon sprite, element label and count text.
            switch( ct )
            {
            case 0:
                lvObj.GetComponent<UILabel>().text = "Lv.2";
                iconObj.GetComponent<UISprite>().spriteName = "icon_mat_01_02";
                elementObj.GetComponent<UILabel>().text = "（火）";
                numObj.GetComponent<UILabel>().text = "x2";
                break;
            case 1:
                lvObj.GetComponent<UILabel>().text = "Lv.2";
                iconObj.GetComponent<UISprite>().spriteName = "icon_mat_04_02";
                elementObj.GetComponent<UILabel>().text = "（水）";
                numObj.GetComponent<UILabel>().text = "x1";
                break;
            default:
                lvObj.GetComponent<UILabel>().text = "Lv.1";
                iconObj.GetComponent<UISprite>().spriteName = "icon_mat_03_01";
                elementObj.GetComponent<UILabel>().text = "（金）";
                numObj.GetComponent<UILabel>().text = "x2";
                break;
            }
        }
    }
    
#endregion
}
