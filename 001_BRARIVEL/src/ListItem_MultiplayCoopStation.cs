/*
 * Station (location) row in the co-op room-creation list. Init shows the location name with tags
 * removed and its detail text. It collects the quests of type 601 at the current co-op difficulty
 * for this location, then keeps only the unlocked ones in Quests. The button is enabled and the
 * "none" sprite hidden when any quest matched before the unlock filter. A tap forwards the row to
 * the callback and advances the tutorial.
 */
using BRARIVEL;
using BRARIVEL.Net;
using System;
using BRARIVEL.Net.Master;
using UnityEngine;
using System.Collections.Generic;


public class ListItem_MultiplayCoopStation : UIBase
{
    #region プロパティ

    /// <summary> エリア情報 </summary>
    public MstLocation.List Location { get; private set; }

    /// <summary> 所属クエスト一覧 </summary>
    public MstQuest.List[] Quests { get; private set; }

    #endregion

    #region プライベート変数

    /// <summary> タップ時のコールバック </summary>
    private Action<ListItem_MultiplayCoopStation> m_didTap;

    #endregion

    #region Unity案件

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(BRARIVEL.Net.Master.MstLocation.List location, Action<ListItem_MultiplayCoopStation> didTap)
    {
        Location = location;
        m_didTap = didTap;

        GetScript<UILabel>("Lab_station").text = Location.NAME.RemoveTag();
        GetScript<UILabel>("Lab_info").text = Location.DETAIL;

        var button = GetScript<UIButton>(name);
        EventDelegate.Add( button.onClick, DidTapListItem );

        var isEnabled = false;

        // クエスト情報取得
        if (BRARIVEL.Net.Master.MasterDataManager.Master.QUEST != null)
        {
            var unlock = BRARIVEL.Net.Master.MasterDataManager.Master.UNLOCK;

            // The first pass keeps quests matching the current co-op difficulty, TYPE 601 and this
            // location.
            Quests = Array.FindAll(BRARIVEL.Net.Master.MasterDataManager.Master.QUEST.LIST, (p) =>
            {
                return (p.DIFFICULTY == (int)GameStateManager.CoopDifficulty &&
                 p.TYPE == 601 &&
                 p.LOCATION_CN == Location.CN);
            });

            // isEnabled is decided before the unlock filter: a station whose three quests are all
            // locked is still enabled, with an empty Quests.
            isEnabled = (Quests != null) && (Quests.Length > 0);

            Quests = Array.FindAll(Quests, (p) =>
            {
                // If the unlock master is null, every quest is dropped.
                return (unlock != null) && unlock.Satisfy(p.UNLOCK_CN);
            });
        }
        // If the quest master is null, Quests is set to an empty array, so callers never see null
        // after Init.
        if(Quests == null)
        {
            Quests = new MstQuest.List[0];
        }

        button.isEnabled = isEnabled;
        GetScript<UISprite>("none").gameObject.SetActive(!isEnabled);
    }
    
    /// <summary>
    /// タップ時のコールバック
    /// </summary>
    private void DidTapListItem()
    {
        if (m_didTap != null)
        {
            m_didTap(this);
        }
        // The tutorial point advances on every tap, even when no callback was given.
        TutorialController.UpdatePoint("COOP_CREATE_ROOM_TAP_STATION");
    }

    #endregion
}
