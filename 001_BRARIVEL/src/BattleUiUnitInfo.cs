/*
 * Fills a battle info panel for one selected unit, either a majin or a weapon. SetUnitInfo picks
 * the squad name and line object for the unit's side, moves the panel to an anchor looked up from
 * the unit's grid position, and aims and sizes the connector line toward linePos. It then hands
 * off to SetMajinInfo or SetWeaponsInfo to fill the labels and sprites. Those two record the unit
 * in m_majin or m_weapon, which OnTapDetail later passes to the BattleUISummon given through
 * SetUiSummon. Update cycles the status label through m_Statstext with a sine fade while more than
 * one entry exists.
 */
using UnityEngine;

/// <summary>
/// ユーザー情報(UI)
/// </summary>
public class BattleUiUnitInfo : MonoBehaviour {

    /// <summary>
    /// Squad name set in SetUnitInfo and shown with the 隊 suffix by both fill methods, so
    /// SetUnitInfo must run before them.
    /// </summary>
    private string m_shoutaiName = string.Empty;
    public UITexture m_texIcon;
    public UILabel m_labName;
    public UILabel m_labLv;
    public UILabel m_labMaxHP;
    public UILabel m_labCurHP;
    public UILabel m_labStatus;
    public UIProgressBar m_barHP;
    /// <summary>
    /// Connector line that gets shown and rotated; for friendly units SetUnitInfo replaces it with
    /// the entry of m_objFriendLineList matching the player index.
    /// </summary>
    public UnityEngine.GameObject m_objUnderLine;
    public UnityEngine.GameObject m_objOverLine;
    public Texture2D[] m_texMajinIconListItem = new Texture2D[3];

    public UILabel m_labKind;
    public UILabel m_labShoutai;

    /// <summary>
    /// Indexed by PlayerIndex, and only the entry for the unit's player is shown;
    /// m_objFriendLineList must be at least as long.
    /// </summary>
    public UnityEngine.GameObject [] m_objFriendBaseList;
    public UnityEngine.GameObject [] m_objFriendLineList;
    /// <summary>
    /// When true, SetUnitInfo takes the enemy branch even for non-enemy units.
    /// </summary>
    public bool m_isEnemyInfoPanel;

    //==============================================

    public readonly string cWeaponSpriteName = "icon_devlv_0";
    public readonly string cRaritySpriteName = "icon_rarity_txt_";
    /// <summary>
    /// Followed by the type value plus one, so type 0 gives icon_majin_type_01.
    /// </summary>
    public readonly string cTypeSpriteName = "icon_majin_type_0";
    /// <summary>
    /// Followed by a position in the majin's element list, or by the fixed suffix 6.
    /// </summary>
    public readonly string cElemetSpriteName = "icon_element_0";

    // 詳細オープン用
    private BattleUISummon m_uiSummon;

    private GameObject m_objKind;
    /// <summary>
    /// After SetUnitInfo at most one of m_majin and m_weapon is non-null; OnTapDetail uses
    /// whichever is set.
    /// </summary>
    private BattleMajin m_majin;
    private BattleWeapons m_weapon;

    /// <summary>
    /// Status strings cycled by Update; m_StatstextIndex points at the one on screen.
    /// </summary>
    private string[] m_Statstext = null;
    private int m_StatstextIndex = 0;
    /// <summary>
    /// Latch that lets the text advance once per fade-out; it is cleared on each change and
    /// re-armed when alpha climbs back to 0.99 or more.
    /// </summary>
    private bool m_isChange = true;

    public GameObject m_LvTextObj;

    public UISprite m_MajinModel;
    public UISprite m_WeaponModel;
    public UISprite m_Rarity;

    public UISprite m_TypeSprite;
    public UILabel m_TypeText;

    public UISprite m_KindSprite;
    public UILabel m_KindText;

    public UISprite[] m_ElementParam;
    public UILabel[] m_ElementParamText;
    public GameObject[] m_ElementTextObj;

    public UILabel m_labChargeTurn;

    protected void Awake()
    {
        // Caches the kind label's parent so SetWeaponsInfo can hide the whole kind group.
        m_objKind = m_labKind.transform.parent.gameObject;
    }

    protected void Update()
    {
        if (m_labStatus != null && m_Statstext != null && m_Statstext.Length > 1)
        {
            // The sine of frameCount * 0.25 repeats about every 25 frames, and alpha is negative
            // for half of each cycle.
            float alpha = Mathf.Sin(Time.frameCount * 0.25f);
            m_labStatus.color = new Color(m_labStatus.color.r,
                                            m_labStatus.color.g,
                                            m_labStatus.color.b, alpha);

            // The text changes only while the label is faded out, and m_isChange limits it to one
            // step per dip; with three strings the index runs 1, 2, 0, 1 across successive dips.
            if(alpha <= 0f)
            {
                if (m_isChange)
                {
                    m_isChange = false;
                    m_StatstextIndex++;
                    if (m_StatstextIndex == m_Statstext.Length)
                    {
                        m_StatstextIndex = 0;
                    }
                    m_labStatus.text = m_Statstext[m_StatstextIndex];
                }
            }
            else if(alpha >= 0.99f)
            {
                if (!m_isChange)
                    m_isChange = true;
            }
        }
    }

    // ユニットの情報をUIに描画する
    public void SetUnitInfo(BattleObjBase unit, UnityEngine.Transform linePos)
    {
        m_barHP.gameObject.SetActive(true);

        // Friendly branch; enemy units and enemy-info panels skip it.
        if(!m_isEnemyInfoPanel && (unit.Summoner != Battle.ESummonerType.eEnemy))
        {
            bool flag = false;
            for(int i = 0; i < m_objFriendBaseList.Length; i++)
            {
                // For each slot, only the friend base whose index matches PlayerIndex is shown and
                // every friend line is hidden; the matching line becomes m_objUnderLine.
                flag = (unit.PlayerIndex == i);
                m_objFriendBaseList[i].SetActive(unit.PlayerIndex == i);
                m_objFriendLineList[i].SetActive(false);
                if(flag)
                {
                    m_objUnderLine = m_objFriendLineList[i];
                    if (GameStateManager.IsCoopPlay)
                    {
                        // In co-op the name comes from the Photon player name list at the same
                        // index as the player.
                        m_shoutaiName = PhotonDataBase.GetInst().GetPlayerNameList()[i];
                    }
                    else
                    {
                        m_shoutaiName = BRARIVELApp.UserData.Name;
                    }             
                }
            }
        }
        else
        {
            if (GameStateManager.IsPvP)
            {
                // The PvP opponent's name is cut at its last 隊, so the suffix is not doubled when
                // the fill methods append it.
                int pos = PhotonNetwork.otherPlayers[0].name.LastIndexOf("隊");
                m_shoutaiName = PhotonNetwork.otherPlayers[0].name.Substring(0, pos);
            }
            else if (m_labShoutai != null)
            {
                // Outside PvP the enemy panel hides the squad label entirely; m_shoutaiName keeps
                // its previous value.
                m_labShoutai.gameObject.SetActive(false);
            }
        }
        // UIを座標を変更する
        int pos_num = Battle.scPlayerInfoPos[unit.NodePos.row][unit.NodePos.column];
        if (unit.Summoner == Battle.ESummonerType.eEnemy)
        {
            pos_num = Battle.scEnemyInfoPos[unit.NodePos.row][unit.NodePos.column];
        }
        
        GameObject playerPos = BattleMain.GetInst().m_playerUnitInfoPos[pos_num];

        transform.position = playerPos.transform.position;            
            
        // 線を変更する
        m_objUnderLine.SetActive(true);
        m_objOverLine.SetActive(false);

        m_objUnderLine.transform.position = linePos.position;
            
        // Direction from the line origin to the panel, flattened to the XY plane with X mirrored,
        // then turned into a rotation that maps it onto up, so the line's local up axis points
        // toward the panel.
        Vector3 tmpVector = base.gameObject.transform.position - linePos.position;
        tmpVector.z = 0.0f;
        tmpVector.x *= -1;

        float length = Mathf.Abs(tmpVector.magnitude);
        tmpVector = tmpVector.normalized;
        Quaternion rot = new Quaternion();
        rot.SetFromToRotation(tmpVector, Vector3.up);

        m_objUnderLine.transform.localRotation = rot;
            
        TweenHeight tween = m_objUnderLine.GetComponent<TweenHeight>();  
        // The tween's target height is the world distance scaled by 300; a distance of 0.5 gives
        // 150.
        tween.to = (int)(length * 300);

        // Cleared before the switch so OnTapDetail cannot open a previous unit; object types other
        // than majin and weapon leave both null.
        m_majin = null;
        m_weapon = null;

        // ユニットの種類
        switch (unit.ObjectType)
        {
            case Battle.EObjectType.eMajin:
                this.SetMajinInfo((BattleMajin)unit);
                break;

            case Battle.EObjectType.eWeapon:
                this.SetWeaponsInfo((BattleWeapons)unit);
                break;
        }        
    }

    /// <summary>
    /// ｳﾏ情報をUIに描画
    /// </summary>
    /// <param name="majin"></param>
    private void SetMajinInfo(BattleMajin majin)
    {
        m_majin = majin;

        Majin majinData = majin.MajinData;
        //-------------------------------------

        m_labName.text = majinData.Name;

        m_LvTextObj.SetActive(true);
        m_labLv.text = majinData.Lv.ToString();

        m_labMaxHP.text = majinData.MaxHP.ToString();

        m_MajinModel.gameObject.SetActive(true);
        m_MajinModel.spriteName = majinData.TempDemonData.AssetModelName;

        m_WeaponModel.gameObject.SetActive(false);

        m_Rarity.gameObject.SetActive(true);
        m_Rarity.spriteName = cRaritySpriteName + majinData.TempDemonData.Rarity.ToString();

        // Type is used twice: as a zero-based index into cMajinTypeName, then incremented for the
        // one-based sprite suffix.
        int type = (int)majinData.TempDemonData.Type;
        m_TypeText.gameObject.SetActive(true);
        m_TypeText.text = GameDefine.cMajinTypeName[type];

        type++;

        m_TypeSprite.gameObject.SetActive(true);
        m_TypeSprite.spriteName = cTypeSpriteName + type.ToString();

        m_labCurHP.text = majin.HP.ToString();

        if (m_labShoutai != null)
        {
            m_labShoutai.text = m_shoutaiName + "隊";
        }

        float hp = majin.HP;
        float maxhp = majinData.MaxHP;
        // Fill ratio of current over max HP; 300 of 1200 gives 0.25.
        m_barHP.value = hp / maxhp;

        m_objKind.SetActive(true);

        m_KindSprite.gameObject.SetActive(true);
        m_KindSprite.spriteName = majinData.TempDemonData.AssetRaceName;

        // Race is treated as one-based here, so race 1 reads cMajinRaceName[0].
        m_labKind.text = GameDefine.cMajinRaceName[majinData.TempDemonData.Race - 1];

        #region とりあえず素材の属性

        // Index counts down from slot 1 to slot 0 as nonzero elements are found, so at most two
        // are shown, and eni is the position in ElementsList that picks the sprite. Slot 1 starts
        // with suffix 6 and is overwritten if any element is found.
        int Index = 1;
        int eni = 0;

        m_ElementParam[0].gameObject.SetActive(false);
        m_ElementParam[1].gameObject.SetActive(true);
        m_ElementParam[1].spriteName = cElemetSpriteName + "6";


        for (int i = 0; i < m_ElementParamText.Length; i++)
        {
            m_ElementParamText[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ElementTextObj.Length; i++)
        {
            m_ElementTextObj[i].SetActive(false);
        }

        // Example: ElementsList {0, 5, 0, 3} fills slot 1 with sprite suffix 1 and text 5, then
        // slot 0 with suffix 3 and text 3, and stops once Index reaches -1.
        foreach (int type2 in majinData.ElementsList)
        {

            if(type2 != 0)
            {
                m_ElementParam[Index].gameObject.SetActive(true);
                m_ElementParam[Index].spriteName = cElemetSpriteName + eni.ToString();
                m_ElementTextObj[Index].SetActive(true);
                m_ElementParamText[Index].gameObject.SetActive(true);
                m_ElementParamText[Index].text = type2.ToString();

                Index--;
            }

            if(Index < 0)
            {
                break;
            }
            eni++;
        }

        #endregion

        m_labStatus.gameObject.SetActive(true);

        // Entry 0 is shown at once; Update takes over only if more than one string was returned.
        m_Statstext = majin.GetCCStatusString();
        m_StatstextIndex = 0;
        m_labStatus.text = m_Statstext[0];

        // Shows current over max charge turns, e.g. Critical 2/5.
        m_labChargeTurn.text = "Critical " + majin.GetChargeTurn() + "/" + majin.GetChargeMaxTurn();
    }

    /// <summary>
    /// 武器情報をUIに描画
    /// </summary>
    /// <param name="weapons"></param>
    private void SetWeaponsInfo(BattleWeapons weapons)
    {
        Weapons wepData = weapons.WeaponsData;
        m_weapon = weapons;
        //-------------------------------------
        m_labName.text = wepData.Name;
        
        m_LvTextObj.SetActive(false);

        m_MajinModel.gameObject.SetActive(false);
        m_WeaponModel.gameObject.SetActive(true);
        m_WeaponModel.spriteName = cWeaponSpriteName + wepData.Lv.ToString();


        m_Rarity.gameObject.SetActive(true);
        // The weapon's rarity sprite name comes whole from its data rather than from
        // cRaritySpriteName.
        m_Rarity.spriteName = weapons.PlayerWeaponsData.BRARIVELWeaponData.RarityFrameText;

        m_TypeSprite.gameObject.SetActive(false);
        m_TypeText.gameObject.SetActive(false);

        m_labMaxHP.text = wepData.MaxHP.ToString();
        m_labCurHP.text = weapons.HP.ToString();

        // とりあえず素材の属性
        for(int i = 0; i < m_ElementParam.Length; i++)
        {
            m_ElementParam[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ElementParamText.Length; i++)
        {
            m_ElementParamText[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ElementTextObj.Length; i++)
        {
            m_ElementTextObj[i].SetActive(false);
        }



        // After every element slot is hidden, only slot 1 comes back, with the fixed suffix 6, the
        // same default a majin without elements gets.
        m_ElementParam[1].gameObject.SetActive(true);
        m_ElementParam[1].spriteName = cElemetSpriteName + "6";


        if (m_labShoutai != null)
        {
            m_labShoutai.text = m_shoutaiName + "隊";
        }

        float hp = weapons.HP;
        float maxhp = wepData.MaxHP;
        m_barHP.value = hp / maxhp;
        
        // Weapons have no kind, type or status, so the kind group and status label are hidden and
        // the charge text is cleared.
        m_objKind.SetActive(false);

        m_labStatus.gameObject.SetActive(false);
        m_labChargeTurn.text = string.Empty;
    }

    // 詳細オープン用のデリゲート生成用のメソッド
    public void SetUiSummon(BattleUISummon uiSummon)
    {
        // Must be called before OnTapDetail, which dereferences m_uiSummon whenever a unit is
        // recorded.
        m_uiSummon = uiSummon;
    }

    /// <summary>
    /// ボタンタッチで武器/ﾏｼﾞﾝ情報を開く
    /// </summary>
    public void OnTapDetail()
    {
        // Opens the detail window with the majin's BtlData or the weapon's player data, depending
        // on which was last shown.
        if (m_majin != null)
        {
            m_uiSummon.OpenDetailWindow(m_majin.BtlData);
        }

        if (m_weapon != null)
        {
            m_uiSummon.OpenDetailWindow(m_weapon.PlayerWeaponsData);
        }
    }

}
