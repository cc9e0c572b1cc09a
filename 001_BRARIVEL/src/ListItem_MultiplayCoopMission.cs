/*
 * Mission row in the co-op room-creation list, built on CoopMissionInfo. Awake maps each ViewType
 * to its child path and sets the popup root to the shared Screen_MultiplayCoop object. Init fills
 * the row from a quest CN, shows the new icon while the mission is uncleared and wires the tap. A
 * tap forwards the row to the callback and advances the tutorial.
 */
using System;
using BRARIVEL.Net.Master;
using UnityEngine;


public class ListItem_MultiplayCoopMission : CoopMissionInfo
{
    #region プライベートメソッド

    private Action<ListItem_MultiplayCoopMission> m_didTap;

    #endregion

    #region Unity案件

    protected override void Awake()
    {
        // Each ViewType is mapped to the path, relative to this row, of the child that displays
        // it.
        views = new System.Collections.Generic.Dictionary<ViewType, string>(){
            { ViewType.QuestName,       "Lab_02_tittle" },
            { ViewType.Level,           "Lab_03_stars/star" },
            { ViewType.Majin0Name,      "Lab_06_jouhou/Lab_06_majin_01" },
            { ViewType.Majin1Name,      "Lab_06_jouhou/Lab_06_majin_02" },
            { ViewType.Majin2Name,      "Lab_06_jouhou/Lab_06_majin_03" },
            { ViewType.Majin0Rarity,    "Lab_06_majin_01/rarity" },
            { ViewType.Majin1Rarity,    "Lab_06_majin_02/rarity" },
            { ViewType.Majin2Rarity,    "Lab_06_majin_03/rarity" },
            { ViewType.Rank,            "Lab_play_Lv/Lab_score"  },
            { ViewType.WinCondition,    "Lab_07_jouken/Lab_score"  },
            { ViewType.AP,              "AP_set/Lab_AP"  }
        };

        // Screen_MultiplayCoop.SharedInstance must exist by the time this row wakes.
        popupRootObj = Screen_MultiplayCoop.SharedInstance.gameObject;
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int questCN, Action<ListItem_MultiplayCoopMission> didTap)
    {
        Init( questCN );
        
        MissionInfo missionInfo = new MissionInfo();
        missionInfo.SetFrom( questCN );

        // The new icon stays visible until the quest is cleared.
        GetScript<Transform>( "icon_new" ).gameObject.SetActive( !missionInfo.IsClear );

        m_didTap = didTap;
        EventDelegate.Add( GetScript<UIButton>( name ).onClick, DidTapListItem );
    }

    /// <summary>
    /// タップ時のコールバック
    /// </summary>
    public void DidTapListItem()
    {
        if( m_didTap != null)
        {
            m_didTap( this );
        }
        // The tutorial point advances on every tap, even when no callback was given.
        TutorialController.UpdatePoint("COOP_CREATE_ROOM_TAP_MISSION");
    }

    #endregion
}
