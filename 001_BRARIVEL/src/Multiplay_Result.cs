/*
 * Drives the multiplayer result screen: Start fills the quest name from the Photon room's custom
 * properties and wires sound effects to buttons, and callers then push data in through the public
 * setters. SetResultGetItem sums currency from the cached GET response and its presents and builds
 * a grid entry for each dropped catalog entry. SetScoreData fills the four standings rows, the
 * friend-request buttons and the reward-rate mark. The detail tab expects InitDetailScore first,
 * then SetDetailScore for each player, then SetTopScoreColor, which reads back the label text
 * those calls wrote. EndResult raises a flag that the owner polls through IsEnd.
 */
using Photon;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マルチプレイのリザルト画面
/// </summary>
public class Multiplay_Result : UIBase
{
    /// <summary>
    /// Each value is cast to an index into m_resultLabelList, so the inspector array order must
    /// follow this enum: money gained, money total, gunkou gained, gunkou total.
    /// </summary>
    public enum EResultLabel
    {
        eResult_Money = 0,
        eResult_TotalMoney,
        eResult_Gunkou,
        eResult_TotalGunkou,
    }

    // プレゼント箱のゲームオブジェクト保持リスト
    private List<BattleUIResultGetItem> m_dropItemList = new List<BattleUIResultGetItem>();

    // インスペクタ設定項目
    [SerializeField]
    public GameObject m_dropItemGrid;

    /// <summary>
    /// SetResultGetItem only deactivates this, and only when at least one drop entry was created;
    /// nothing here reactivates it.
    /// </summary>
    [SerializeField]
    public GameObject m_dropNoItemLabel;

    [SerializeField]
    public UILabel m_coopRoomName;

    [SerializeField]
    public UILabel m_resultRoomName;

    /// <summary>
    /// Holds three labels per player row in the order code name, name, score, so row i uses indexes
    /// i*3 to i*3+2 and four rows need twelve labels.
    /// </summary>
    [SerializeField]
    public UILabel[] m_coopLabelList;

    /// <summary>
    /// Indexed by EResultLabel, so it needs at least four labels.
    /// </summary>
    [SerializeField]
    public UILabel[] m_resultLabelList;

    /// <summary>
    /// Set by EndResult and read through IsEnd; nothing here resets it.
    /// </summary>
    private bool m_isEnd = false;

    // 詳細ラベル
    [SerializeField]
    public UILabel[] m_HekihouDetailSet;

    /// <summary>
    /// The four detail sets map to PLAYER0 through PLAYER3 in declaration order; SetDetailScore
    /// writes the contribution value into these and the raw count into the matching score set.
    /// </summary>
    [SerializeField]
    public UILabel[] m_OukaDetailSet;

    [SerializeField]
    public UILabel[] m_ShiunDetailSet;

    [SerializeField]
    public UILabel[] m_SuigyokuDetailSet;

    // 得点ラベル
    [SerializeField]
    public UILabel[] m_HekihouScoreSet;

    [SerializeField]
    public UILabel[] m_OukaScoreSet;

    [SerializeField]
    public UILabel[] m_ShiunScoreSet;

    [SerializeField]
    public UILabel[] m_SuigyokuScoreSet;

    // 詳細ラベルの合計
    [SerializeField]
    public UILabel[] m_AddDetailSetArray;

    // 順位ラベル
    [SerializeField]
    public UILabel[] m_PrizeLabelArray;

    // プレイヤー名
    [SerializeField]
    public UILabel[] m_playerNameDetail;

    // 紹介ボタン
    [SerializeField]
    public Multiplay_FriendRequestBtn[] m_friendRequestBtnArray;

    // 1位報酬の倍率表示オブジェクト
    [SerializeField]
    public GameObject m_1stPrizeMarkObj;

    // 順位　例）"2位特典 "
    [SerializeField]
    public UILabel m_lab1stPrizeMarkRank;

    /// <summary>
    /// SetPrize fills this with the own row's rank label text, e.g. "2位" becomes "2位特典 ".
    /// </summary>
    private static string cPrizeMarkRank = "{0}特典 ";

    /// <summary>
    /// One object per player row, toggled by SetJigunDisp; its children sprite_01 and sprite_02
    /// mark the own row and a friend's row.
    /// </summary>
    [SerializeField]
    public GameObject[] m_myArmyDispObjList;

    /// <summary>
    /// Indexed by the local player's PlayerNum in SetDetailName.
    /// </summary>
    [SerializeField]
    public GameObject[] m_detailMyArmyObjList;

    /// <summary>
    /// Applied by SetTopScoreColor to the highest entries of each detail column.
    /// </summary>
    [SerializeField]
    public Color m_topScoreColor = Color.green;


    void Start()
    {
        // Without a Photon room the two room-name labels keep whatever text they already have.
        if (PhotonNetwork.room != null)
        {
            ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.room.customProperties;
            // The quest CN must be present as a property and parse as an int, or this line throws.
            string qCN = hash[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString();
            BRARIVEL.Net.Master.MstQuest.List info = BRARIVEL.Net.Master.MasterDataManager.Master.QUEST.GetQuestDetailedInfo(int.Parse(qCN));
            if (info != null)
            {
                m_coopRoomName.text = info.NAME;
                m_resultRoomName.text = info.NAME;
            }
        }
        // ボタンイベント登録

        string[] enterButtonNames = new string[] { "button_shousai", "button_description" };
        // Sounds are attached by child name, so renaming a button in the prefab silently drops its
        // sound.
        SetButtons(enterButtonNames, PlaySE_Enter);
        string[] cancelButtonNames = new string[] { "button_back", "btn_close", "button_end"};
        SetButtons(cancelButtonNames, PlaySE_Cancel);
        string[] tapButtonNames = new string[] { "button_senseki", "button_kouken" };
        SetButtons(tapButtonNames, PlaySE_Tap);

    }

    /// <summary>
    /// A name that GetScript can't find returns null and is skipped, so only buttons present under
    /// this UI get the callback.
    /// </summary>
    private void SetButtons(string[] names, EventDelegate.Callback callback)
    {
        foreach (string buttonName in names)
        {
            UIButton button = GetScript<UIButton>(buttonName);
            if (button != null)
            {
                EventDelegate.Add(button.onClick, callback);
            }
        }
    }

    private void PlaySE_Enter()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
    }

    private void PlaySE_Cancel()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
    }

    private void PlaySE_Tap()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
    }

    // リザルト画面の処理を実行
    public void ExecResult()
    {
        // Only plays the enter sound; no result state changes here.
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
    }

    // リザルト画面を沈める
    public void EndResult()
    {
        m_isEnd = true;
    }

    public bool IsEnd()
    {
        return m_isEnd;
    }

    public void SetResultGetItem(int[] benedictionCN)
    {
        // Clears the shared tempDispNewDropList at the start of each call.
        GameStateManager.tempDispNewDropList.Clear();

        int addMoney = 0;
        int addGunkou = 0;
        // Reads the cached GET response, so that request must have completed before this is
        // called.
        BRARIVEL.Net.ResGet getResponse = BRARIVEL.Net.NetworkManager.ResponseCache.GET;
        foreach (BRARIVEL.Net.ResGet.GetItem item in getResponse.ITEM)
        {
            BRARIVEL.ItemData itemData = new BRARIVEL.ItemData(item.CN, item.COUNT);
            // CN 3 and 30003 add to the gunkou sum, and CN 4 and 30004 to the money sum; other CNs
            // are left out of the totals. E.g. items (4,100), (30004,50), (3,7) give money 150 and
            // gunkou 7.
            switch (itemData.CN)
            {
            case 3:
            case 30003:
                addGunkou += itemData.Count;
                break;
            case 4:
            case 30004:
                addMoney += itemData.Count;
                break;
            }
        }
        SetResultLabel(EResultLabel.eResult_Money, addMoney.ToString());
        // The total labels show the inventory values as they stand, without adding the gained
        // amounts, unlike SetResultData.
        SetResultLabel(EResultLabel.eResult_TotalMoney, BRARIVELApp.InventoryData.Yen.ToString());
        SetResultLabel(EResultLabel.eResult_Gunkou, addGunkou.ToString());
        SetResultLabel(EResultLabel.eResult_TotalGunkou, BRARIVELApp.InventoryData.Exploit.ToString());

        // Each entry becomes one grid item, flagged as new when NEW is above zero, opened at once
        // and kept in m_dropItemList.
        foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in getResponse.MATERIAL)
        {
            BRARIVEL.MaterialData data = new BRARIVEL.MaterialData(item.CN);
            BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
            resultItem.SetParam(data, item.NEW > 0);
            resultItem.SetButtonEvent(DidTapAction);
            resultItem.QuickOpen();
            this.m_dropItemList.Add(resultItem);

        }
        foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in getResponse.JUNK)
        {
            BRARIVEL.JunkData data = new BRARIVEL.JunkData(item.CN);
            BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
            resultItem.SetParam(data, item.NEW > 0);
            resultItem.SetButtonEvent(DidTapAction);
            resultItem.QuickOpen();
            this.m_dropItemList.Add(resultItem);
        }
        foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in getResponse.JUNK)
        {
            BRARIVEL.DemonPartsData data = new BRARIVEL.DemonPartsData(item.CN, 1, 40);
            BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
            resultItem.SetParam(data, item.NEW > 0);
            resultItem.SetButtonEvent(DidTapActionPart);
            resultItem.QuickOpen();
            this.m_dropItemList.Add(resultItem);
        }

        // Presents keep adding to the same sums, and the four labels are rewritten after each
        // present, so the last present leaves the grand totals on screen.
        foreach (BRARIVEL.Net.ResGet.GetPresent present in BRARIVEL.Net.NetworkManager.ResponseCache.GET.PRESENT)
        {
            foreach (BRARIVEL.Net.ResGet.GetItem item in present.ITEM)
            {
                BRARIVEL.ItemData itemData = new BRARIVEL.ItemData(item.CN, item.COUNT);
                switch (itemData.CN)
                {
                case 3:
                case 30003:
                    addGunkou += itemData.Count;
                    break;
                case 4:
                case 30004:
                    addMoney += itemData.Count;
                    break;
                }
            }
            SetResultLabel(EResultLabel.eResult_Money, addMoney.ToString());
            SetResultLabel(EResultLabel.eResult_TotalMoney, BRARIVELApp.InventoryData.Yen.ToString());
            SetResultLabel(EResultLabel.eResult_Gunkou, addGunkou.ToString());
            SetResultLabel(EResultLabel.eResult_TotalGunkou, BRARIVELApp.InventoryData.Exploit.ToString());

            foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in present.MATERIAL)
            {
                BRARIVEL.MaterialData data = new BRARIVEL.MaterialData(item.CN);
                // Presents create one grid item per unit of COUNT, unlike the direct drops above:
                // COUNT 3 gives three identical entries, and COUNT 0 or less gives none.
                for (int i = 0; i < item.COUNT; i++)
                {
                    BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
                    resultItem.SetParam(data, item.NEW > 0);
                    resultItem.SetButtonEvent(DidTapAction);
                    resultItem.QuickOpen();
                    this.m_dropItemList.Add(resultItem);
                }
            }
            foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in present.JUNK)
            {
                BRARIVEL.JunkData data = new BRARIVEL.JunkData(item.CN);
                for (int i = 0; i < item.COUNT; i++)
                {
                    BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
                    resultItem.SetParam(data, item.NEW > 0);
                    resultItem.SetButtonEvent(DidTapAction);
                    resultItem.QuickOpen();
                    this.m_dropItemList.Add(resultItem);
                }
            }
            foreach (BRARIVEL.Net.ResGet.GetCatalogItem item in present.JUNK)
            {
                BRARIVEL.DemonPartsData data = new BRARIVEL.DemonPartsData(item.CN, 1, 40);
                for (int i = 0; i < item.COUNT; i++)
                {
                    BattleUIResultGetItem resultItem = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result").GetComponent<BattleUIResultGetItem>();
                    resultItem.SetParam(data, item.NEW > 0);
                    resultItem.SetButtonEvent(DidTapActionPart);
                    resultItem.QuickOpen();
                    this.m_dropItemList.Add(resultItem);
                }
            }
        }
        // プレゼント総数によってレイアウトがおかしいのでここで更新を掛けておく
        m_dropItemGrid.GetComponent<UIGrid>().enabled = false;
        m_dropItemGrid.GetComponent<UIGrid>().enabled = true;

        // 入手プレゼント数に応じて表示を切り替える
        if (m_dropItemList.Count > 0)
        {
            m_dropNoItemLabel.SetActive(false);
        }

        var uranai = GetScript<Transform>("sprite_uranai");
        if (uranai != null)
        {
            // The fortune sprite is hidden and the method returns when no benediction CN is given;
            // otherwise only the first CN is used.
            if (benedictionCN == null || benedictionCN.Length < 1) {
                uranai.gameObject.SetActive(false);
                return;
            }

            // Looks for a master entry with that CN and TYPE 1; no match hides the sprite, and a
            // match shows it with the entry's DETAIL text.
            var benedictionMst = Array.Find(BRARIVEL.Net.Master.MasterDataManager.Master.BENEDICTION.LIST, (p) => { return p.CN == benedictionCN[0] && p.TYPE == 1; });
            bool isActive = benedictionMst != null;
            uranai.gameObject.SetActive(isActive);
            if (isActive)
            {
                var uranaiText = GetScript<UILabel>("anime/PGM_kouka");
                if (uranaiText != null)
                {
                    uranaiText.text = benedictionMst.DETAIL;
                }
            }
        }
    }


    /// <summary>
    /// All four arrays are read at the same row index, so nameArray, scoreArray and userIDArray
    /// must be at least as long as codeNameArray; rows past its length are blanked, and only the
    /// first four rows are used.
    /// </summary>
    public void SetScoreData(string[] codeNameArray, string[] nameArray, int[] scoreArray, int[] userIDArray)
    {
        int place = 1;
        for (int i = 0; i < 4; i++)
        {
            if (codeNameArray.Length >= i + 1)
            {
                SetCoopLabel(i * 3, codeNameArray[i]);
                SetCoopLabel(i * 3 + 1, nameArray[i]);
                // A negative score is shown as "-".
                if (scoreArray[i] >= 0)
                {
                    SetCoopLabel(i * 3 + 2, scoreArray[i].ToString());
                }
                else
                {
                    SetCoopLabel(i * 3 + 2, "-");
                }
                // 同じ得点数だったら前と同じ順位表示
                if (i > 0)
                {
                    // place starts at 1 and rises by one at each score change, e.g. scores 900,
                    // 900, 500 write "1位" into the second row's rank label and make place 2 at the
                    // third row; a row whose score differs from the previous one keeps the rank
                    // text already in its label.
                    if (scoreArray[i] == scoreArray[i - 1])
                    {
                        m_PrizeLabelArray[i].text = place.ToString() + "位";
                    }
                    else
                    {
                        place++;
                    }
                }
                // 自分のユーザーIDだったら自軍表示、友達だったら特に表示しない
                // 紹介ボタン表示
                if (userIDArray[i] == BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID)
                {
                    SetJigunDisp(i, true, true);
                    m_friendRequestBtnArray[i].gameObject.SetActive(false);
                    SetPrize(m_PrizeLabelArray[i].text);
                }
                else if (userIDArray[i] < 0)
                {
                    m_friendRequestBtnArray[i].gameObject.SetActive(false);
                    SetJigunDisp(i, false, false);
                }
                else if (Array.Find(BRARIVELApp.FriendData.LIST, (ii) => { return ii.ID == userIDArray[i]; }) != null)
                {
                    m_friendRequestBtnArray[i].gameObject.SetActive(false);
                    SetJigunDisp(i, true, false);
                }else
                {
                    m_friendRequestBtnArray[i].gameObject.SetActive(true);
                    m_friendRequestBtnArray[i].Init(userIDArray[i], codeNameArray[i]);
                    SetJigunDisp(i, false, false);
                }
            }
            else
            {
                SetCoopLabel(i * 3, string.Empty);
                SetCoopLabel(i * 3 + 1, string.Empty);
                SetCoopLabel(i * 3 + 2, string.Empty);
                // Unused rows also hide the friend button; their army marker is left as it is.
                m_friendRequestBtnArray[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetResultData(int addMoney, int addGunkou)
    {
        SetResultLabel(EResultLabel.eResult_Money, addMoney.ToString());
        // Unlike SetResultGetItem, the totals add the gained amounts to the inventory values, e.g.
        // 200 gained with 1000 yen held shows 1200.
        SetResultLabel(EResultLabel.eResult_TotalMoney, (addMoney + BRARIVELApp.InventoryData.Yen).ToString());
        SetResultLabel(EResultLabel.eResult_Gunkou, addGunkou.ToString());
        SetResultLabel(EResultLabel.eResult_TotalGunkou, (BRARIVELApp.InventoryData.Exploit + addGunkou).ToString());
    }

    private void SetPrize(string rank)
    {
        // The mark starts hidden and is shown only when the bonus reward holds a 30003 item whose
        // combined power ends up above 1.001.
        m_1stPrizeMarkObj.SetActive(false);

        if (BRARIVEL.Net.NetworkManager.ResponseCache.BONUS == null ||
            BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.REWARD == null)
        {
            return;
        }

        BRARIVEL.Net.ResBonus.BonusItem rwd = BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.REWARD;

        float bustPowMax = 1f;
        bool shown = false;

        if (null != rwd.ITEM)
        {
            foreach (BRARIVEL.Net.ResBonus.BonusCatarogItem itm in rwd.ITEM)
            {
                BRARIVEL.ItemData itemData = new BRARIVEL.ItemData(itm.CN, itm.COUNT);

                if (30003 == itemData.CN)
                {
                    // POWER is read in ten-thousandths and multiplied across matching items: POWER
                    // 15000 gives 1.5 and shows the mark, while 10000 gives 1.0 and does not. Once
                    // set, shown stays true even if a later item lowers the product.
                    bustPowMax *= (itm.BONUS.POWER / 10000f);

                    if (bustPowMax > 1.001f)
                    {
                        shown = true;
                    }
                }
            }
        }

        if (!shown)
        {
            return;
        }

        m_1stPrizeMarkObj.SetActive(true);
        m_lab1stPrizeMarkRank.text = string.Format(cPrizeMarkRank, rank);
    }

    // 協力結果ラベルセット
    public void SetCoopLabel(int index, string text)
    {
        // There is no bounds check, so index must be below the inspector array length, e.g. 0 to
        // 11 for four rows.
        m_coopLabelList[index].text = text;
    }

    // リザルトラベルセット
    public void SetResultLabel(EResultLabel labelKind, string text)
    {
        // The enum value is used directly as the array index.
        m_resultLabelList[(int)labelKind].text = text;
    }

    // 自分の軍はあっち行ってこっち行って表示する
    public void SetJigunDisp(int playerNum, bool bVisible, bool bJigun)
    {
        // Out-of-range player numbers and empty slots are ignored.
        if (playerNum < 0 || playerNum >= m_myArmyDispObjList.Length)
        {
            return;
        }

        GameObject dispObj = m_myArmyDispObjList[playerNum];
        if (dispObj == null)
        {
            return;
        }
        // Hiding the container skips the child toggles below, so the children keep their previous
        // states.
        dispObj.SetActive(bVisible);
        if (!bVisible)
        {
            return;
        }
        // The chosen marker is enabled and the other is disabled, so repeated calls can switch a
        // row between the own and friend markers.
        string searchName =  bJigun ? "sprite_01" : "sprite_02";
        Transform childObj = dispObj.transform.Find(searchName);
        if (childObj != null)
        {
            childObj.gameObject.SetActive(true);
        }

        // 自軍ならば他の子供は無効にしておく

        searchName = !bJigun ? "sprite_01" : "sprite_02";
        childObj = dispObj.transform.Find(searchName);
        if (childObj != null)
        {
            childObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before SetDetailScore: players who never report keep "-", which SetTopScoreColor
    /// skips instead of parsing.
    /// </summary>
    public void InitDetailScore()
    {
        // -を初期値として入れておく
        foreach (var label in m_HekihouDetailSet)
        {
            label.text = "-";
        }
        foreach (var label in m_HekihouScoreSet)
        {
            label.text = "-";
        }
        foreach (var label in m_OukaDetailSet)
        {
            label.text = "-";
        }
        foreach (var label in m_OukaScoreSet)
        {
            label.text = "-";
        }
        foreach (var label in m_ShiunDetailSet)
        {
            label.text = "-";
        }
        foreach(var label in m_ShiunScoreSet)
        {
            label.text = "-";
        }
        foreach (var label in m_SuigyokuDetailSet)
        {
            label.text = "-";
        }
        foreach (var label in m_SuigyokuScoreSet)
        {
            label.text = "-";
        }
        foreach(var label in m_AddDetailSetArray)
        {
            label.text = "-";
        }

        foreach(var label in m_playerNameDetail)
        {
            label.text = string.Empty;
        }
    }

    public void SetDetailName()
    {
        // The local PlayerNum must be a valid index into m_detailMyArmyObjList; this only
        // activates an entry and never deactivates the others.
        int num = (int)PhotonDataBase.GetInst().GetMyPhotonSerializeView().PlayerNum;
        m_detailMyArmyObjList[num].SetActive(true);
    }

    public void SetDetailScore(PhotonDataBase.ePlayerNum playerNum, NW_BattleController nwBattleCtrl)
    {
        int[] detailResult = nwBattleCtrl.GetDetailResultArray();
        int sum = 0;
        // Detail index i writes the CalcCountribute value into the player's detail label and the
        // raw count into the score label, so each label array must be at least as long as the
        // result array.
        for (int i = 0; i < detailResult.Length; i++)
        {
            int score = detailResult[i];
            int anyScore = GameDefine.CalcCountribute((GameDefine.EDetailLabel)i, detailResult[i],nwBattleCtrl.ContCorrection);
            switch (playerNum)
            {
                case PhotonDataBase.ePlayerNum.PLAYER0:
                    m_HekihouDetailSet[i].text = anyScore.ToString();
                    m_HekihouScoreSet[i].text = score.ToString();
                    break;
                case PhotonDataBase.ePlayerNum.PLAYER1:
                    m_OukaDetailSet[i].text = anyScore.ToString();
                    m_OukaScoreSet[i].text = score.ToString();
                    break;
                case PhotonDataBase.ePlayerNum.PLAYER2:
                    m_ShiunDetailSet[i].text = anyScore.ToString();
                    m_ShiunScoreSet[i].text = score.ToString();
                    break;
                case PhotonDataBase.ePlayerNum.PLAYER3:
                    m_SuigyokuDetailSet[i].text = anyScore.ToString();
                    m_SuigyokuScoreSet[i].text = score.ToString();
                    break;
            }
            // The total sums the contribution values, not the raw counts.
            sum += anyScore;
        }
        // The enum value is used as the index, so it must fall inside m_AddDetailSetArray and
        // m_playerNameDetail.
        m_AddDetailSetArray[(int)playerNum].text = sum.ToString();
        // ユーザー名つける
        m_playerNameDetail[(int)playerNum].text = nwBattleCtrl.m_playerName;
    }

    /// <summary>
    /// スコア詳細項目のトップをほかと色変えて表示する
    /// </summary>
    public void SetTopScoreColor()
    {
        // The column count follows m_HekihouDetailSet, so the other three sets must be at least as
        // long.
        for (int i = 0; i < m_HekihouDetailSet.Length; i++)
        {
            int topScore = 0;
            List<int> topPlayerNo = new List<int>();
            // The first pass finds the largest value above zero and skips "-" entries; text that
            // isn't an integer makes int.Parse throw.
            for (int no = 0; no < 4; no++)
            {
                string detailScoreStr = string.Empty;
                switch ((PhotonDataBase.ePlayerNum)no)
                {
                    case PhotonDataBase.ePlayerNum.PLAYER0:
                        detailScoreStr = m_HekihouDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER1:
                        detailScoreStr = m_OukaDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER2:
                        detailScoreStr = m_ShiunDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER3:
                        detailScoreStr = m_SuigyokuDetailSet[i].text;
                        break;
                }

                if (detailScoreStr == "-")
                {
                    continue;
                }

                if (int.Parse(detailScoreStr) > topScore)
                {
                    topScore = int.Parse(detailScoreStr);
                    topPlayerNo.Clear();
                    topPlayerNo.Add(no);
                }

            }

            // The second pass adds every player whose value equals that maximum, so ties are all
            // colored; e.g. values 40, 55, "-", 55 color PLAYER1 and PLAYER3.
            for (int no = 0; no < 4; no++)
            {
                string detailScoreStr = string.Empty;
                switch ((PhotonDataBase.ePlayerNum)no)
                {
                    case PhotonDataBase.ePlayerNum.PLAYER0:
                        detailScoreStr = m_HekihouDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER1:
                        detailScoreStr = m_OukaDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER2:
                        detailScoreStr = m_ShiunDetailSet[i].text;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER3:
                        detailScoreStr = m_SuigyokuDetailSet[i].text;
                        break;
                }

                if (detailScoreStr == "-")
                {
                    continue;
                }

                if (int.Parse(detailScoreStr) == topScore)
                {
                    // 重複にも対応しておく
                    topPlayerNo.Add(no);
                }
            }

            // Only the color is set; labels that are not at the top keep their current color, so
            // an earlier highlight is not undone.
            foreach (var playerNo in topPlayerNo)
            {
                switch ((PhotonDataBase.ePlayerNum)playerNo)
                {
                    case PhotonDataBase.ePlayerNum.PLAYER0:
                        m_HekihouDetailSet[i].color = m_topScoreColor;
                        m_HekihouScoreSet[i].color = m_topScoreColor;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER1:
                        m_OukaDetailSet[i].color = m_topScoreColor;
                        m_OukaScoreSet[i].color = m_topScoreColor;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER2:
                        m_ShiunDetailSet[i].color = m_topScoreColor;
                        m_ShiunScoreSet[i].color = m_topScoreColor;
                        break;
                    case PhotonDataBase.ePlayerNum.PLAYER3:
                        m_SuigyokuDetailSet[i].color = m_topScoreColor;
                        m_SuigyokuScoreSet[i].color = m_topScoreColor;
                        break;
                }
            }
        }

    }

    // アイテム詳細ポップアップ表示
    public void DidTapAction(BattleUIResultGetItem item)
    {
        // Opens the item detail popup from the entry's ItemData; a null entry does nothing.
        if (item != null)
        {
            Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
            PopupItemDetail popupItemDetail = PopupManager.Create<PopupItemDetail>("PopupItemDetail");
            popupItemDetail.Init(item.ItemData, null, false);
        }
    }
    public void DidTapActionPart(BattleUIResultGetItem item)
    {
        if (item != null)
        {
            Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
            // Opens the details screen for the entry's DemonParts instead of the item popup.
            MajinDetails_Screen.Open(item.DemonParts, null);
        }
    }

}
