/*
 * Tracks the state of one mission run and answers questions about its master quest record. SetFrom
 * copies a master quest entry into the object and resets result counters and log pages; most
 * derived properties then read the stored m_quest or the global master and response caches.
 * LoadMissionScript runs as a coroutine: it loads the script named by FileName and splits it into
 * lines, to be executed from NextExecLine. Section and battle lookups depend on m_indexMstSection
 * and IsClearBattle. Progress calls fall back to GameStateManager.ScenarioProgress when
 * SelectStage has no stage entry. Static helpers scan the quest master to count or build missions
 * for a spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRARIVEL.Net;

/// <summary>
/// ミッション情報.
/// </summary>
public class MissionInfo
{
    /// <summary>
    /// 状態.
    /// </summary>
    public static class EType
    {
        public const int Diary = 9001;     // 日記ミッションのクエストCN.
    }
    /// <summary>
    /// Script lifecycle: LoadMissionScript sets eStarted once the script text is split, and Init
    /// returns it to eNone.
    /// </summary>
    public enum EState
    {
        eNone,      // なし.
        eLoadScript,     // スクリプトのロード中.
        eStarted,      // 実行中.
    }
    /// <summary>
    /// Whole script text after trimming; m_sScriptTextList holds the same text split on CRLF and is
    /// read from NextExecLine onward.
    /// </summary>
    public string m_sScriptText;
    public string[] m_sScriptTextList;
    /// <summary>
    /// Keyed by stage ID; when SelectStage is not a key, the progress methods use the global
    /// scenario progress instead.
    /// </summary>
    public Dictionary<int, SStageInfo> m_listStageInfo = new Dictionary<int, SStageInfo>();      // 読み込み済みステージ一覧.
    public List<int> m_openStageList = new List<int>();     // エリア構成用ステージ一覧.
    /// <summary>
    /// Kept free of duplicates by UnlockArea; Init does not clear it.
    /// </summary>
    List<int> m_listUnlockAreaID = new List<int>(); //!< 解禁エリアID一覧.
    /// <summary>
    /// Holds each NPC ID at most once, because AddEnemyNpc ignores an ID already present.
    /// </summary>
    List<int> m_listBattleNpc = new List<int>();    // バトルシーン上に存在していたNPCのIDリスト.
    public bool IsClosedBetaLimited;     //!< ＣＢ期間中の制限状態.

    /// <summary>
    /// 時間.
    /// </summary>
    public struct STime
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
    }

    private STime m_curTime;
    /// <summary>
    /// Log pages in the order they were added; SetFrom and Init clear them.
    /// </summary>
    private List<LogPage> m_listPage = new List<LogPage>();
    Result m_result;
    BRARIVEL.Net.Master.MstQuest.List m_quest;
    /// <summary>
    /// Zero-based index into m_quest.SECTION, advanced by IncIndexMstSection and restored from
    /// suspend data by SetFromSuspend.
    /// </summary>
    int m_indexMstSection = 0;  //!< マスタクエストのインデックス.

    /// <summary>
    /// 結果リソース.
    /// </summary>
    public class Result
    {
        public int m_moneyWin; // 勝利報酬.
        public int m_moneyReward; // 初勝利報酬.
        public int m_scnEXP;        // 獲得経験値.
        public List<int> m_lootNum;

        /// <summary>
        /// Creates both lists up front so SetFrom can clear them without null checks.
        /// </summary>
        public Result()
        {
            m_lootNum = new List<int>();
            m_rewardNum = new List<int>();
        }
        public List<int> m_rewardNum;
    }

    /// <summary>
    /// Leaves m_quest and m_result null until SetFrom or Init runs; properties that check m_quest
    /// for null return their defaults meanwhile.
    /// </summary>
    public MissionInfo()
    {
    }

    /// <summary>
    /// Same as the empty constructor followed by SetFrom; q must not be null, since SetFrom reads
    /// its fields directly.
    /// </summary>
    public MissionInfo( BRARIVEL.Net.Master.MstQuest.List q )
    {
        SetFrom( q );
    }

    //----------------------------------

    // CN.
    public int CN
    {
        get;
        private set;
    }
    
    // ファイル.
    public string FileName
    {
        get;
        set;
    }

    // 次の実行行.
    public int NextExecLine
    {
        get;
        set;
    }

    // 選択されたステージ.
    public int SelectStage
    {
        get;
        set;
    }

    // 状態.
    public EState State
    {
        get;
        set;
    }

    // エリアID.
    public int AreaID
    {
        get;
        set;
    }

    // 解禁エリアID一覧.
    public List<int> UnlockAreaID
    {
        get
        {
            // Returns the live list, so changes made by a caller change this mission's unlocked
            // areas.
            return m_listUnlockAreaID;
        }
    }

    // 次のエリアID.
    public int NextAreaID
    {
        get;
        set;
    }

    // エリア移動.
    public bool IsAreaMove
    {
        get;
        set;
    }

    // ミッションの名前.
    public string MissionName
    {
        get;
        set;
    }

    // 時間.
    public STime CurTime
    {
        get
        {
            return m_curTime;
        }
        set
        {
            m_curTime = value;
        }
    }

    //!< 勝利リソースのアクセサ.
    public Result ResultInfo
    {
        get
        {
            return m_result;
        }
        set
        {
            m_result = value;
        }
    }

    // 移動料金.
    public int Fare
    {
        get;
        set;
    }

    // 難易度.
    public int Difficulty
    {
        get;
        set;
    }

    //!< チャプターナンバー.
    public int Chapter
    {
        get;
        set;
    }

    //!< チャプターの文字列.
    public string ChapterString
    {
        get
        {
            // Chapter 0 gives the introduction label; any other number is converted with
            // Util.NumberToKanji and placed into the chapter format.
            return (Chapter == 0) ? Localization.Get("MISSION_INTRODUCTION") : string.Format(Localization.Get("MISSION_CHAPTER"), Util.NumberToKanji(Chapter));
        }
    }

    //!< セクションナンバー.
    public int Section
    {
        get;
        set;
    }

    //!< セクションの文字列.
    public string SectionString
    {
        get
        {
            return string.Format(Localization.Get("MISSION_SECTION"), Util.NumberToKanji(Section));
        }
    }

    //!< 詳細.
    public string Detail
    {
        get;
        set;
    }

    //!< タイプ.
    public int Type
    {
        get;
        set;
    }

    //!< 自由クエストフラグ.
    public bool IsFreeMission
    {
        get;
        set;
    }

    //!< 見回り番.
    public bool IsPatrolMission
    {
        get
        {
            // Reads TYPE from the stored master entry rather than from Type, so the result is
            // false until SetFrom has stored an entry.
            if( m_quest != null )
            {
                return (m_quest.TYPE == 302);
            }
            return false;
        }
    }

    // サスペンドフラグ.
    public bool IsSuspend
    {
        get;
        set;
    }

    // バトルを終了していれば true.
    public bool IsClearBattle
    {
        get;
        set;
    }

    //!< チェックポイント数.
    public int CountCheckPoint
    {
        get;
        set;
    }

    //!< 前回のチェックポイント.
    public int PreCheckPoint
    {
        get;
        set;
    }

    //!< 禍話.
    public bool IsAkahuda
    {
        get
        {
            // True for the four type codes 401 to 404; IsTokumu, BattleTimes and AssetIconName
            // branch on this.
            return Type == 401 || Type == 403 || Type == 402 || Type == 404;
        }
    }

    //!< マスタクエスト番地をインクリメント.
    public void IncIndexMstSection()
    {
        // Moves to the next master section; GetCurMstSection and GetMstQuestBattleNearSection both
        // read from this index.
        m_indexMstSection++;
    }

    //!< マスタクエスト番地を取得.
    public int IndexMstSection
    {
        get
        {
            return m_indexMstSection;
        }
    }

    /// <summary>
    /// Set to false by Init and SetFrom.
    /// </summary>
    public bool IsSectionStarted
    {
        get;
        set;
    }

    //!< ステージポストワープ中.
    public bool IsInStagePostWarp
    {
        get;
        set;
    }

    //!< ワープを飛ばしてきたか？
    public bool IsWarpSkip
    {
        get;
        set;
    }

    //!< 出現する魔神.
    public List<DemonAppearanceData> DemonAppearance
    {
        get
        {
            // A new list is built on each access, so changing it does not affect the mission; it
            // is empty when there is no master entry or no DEMON array.
            List<DemonAppearanceData> dummy = new List<DemonAppearanceData>();
            if( m_quest == null || m_quest.DEMON == null )
            {
                return dummy;
            }

            foreach( BRARIVEL.Net.Master.MstQuest.Demon demon in m_quest.DEMON )
            {
                dummy.Add( new DemonAppearanceData( demon.NAME, demon.RARITY ) );
            }

            return dummy;
        }
    }

    //!< ミッション選択画面時のみ使うっぽい？アイコンパス.
    public string AssetIconPath
    {
        get
        {
            return @"Icon/Other/";
        }
    }

    //!< ミッション選択画面時のみ使うっぽい？アイコンファイル名.
    public string AssetIconName
    {
        get
        {
            string assetName = "icon_other_";
            // Worked example: Type 101 with Chapter 3 and Section 12 gives icon_other_02_0312,
            // because the d2 format pads 3 to 03.
            if( Type == 101 )
            {
                assetName += "02";
            }
            else if( Type == 201 )
            {
                assetName += "03";
            }
            else if( Type == 301 || Type == 302)
            {
                assetName += "04";
            }
            else if( IsAkahuda )
            {
                // Types 401 to 404 return early, appending the quest CN in place of chapter and
                // section.
                return "icon_other_04_" + m_quest.CN;
            }
            assetName += "_" + Chapter.ToString( "d2" ) + Section.ToString( "d2" );
            return assetName;
        }
    }

    //!< タイプ名.
    public string TypeName
    {
        get
        {
            // Maps the type code to a localisation key. Types 301 and 302 share one label, as do
            // 401 to 404; any other code gives an empty string.
            if( Type == 101 )
            {
                return Localization.Get( "MISSION_JIHEN" );
            }
            else if( Type == 201 )
            {
                return Localization.Get( "MISSION_KUROHUDA" );
            }
            else if( Type == 301 || Type == 302)
            {
                return Localization.Get( "MISSION_SIROHUDA" );
            }
            else if( Type == 401 || Type == 402 || Type == 404 || Type == 403 )
            {
                return Localization.Get( "MISSION_AKAHUDA" );
            }

            return string.Empty;
        }
    }
    //!< ストーリーNoの文字列.
    public string StoryNoText
    {
        get
        {
            // For type 201 only the section number appears; every other type shows both chapter
            // and section through MISSION_SENARIO_TEXT.
            if( IsKurohuda )
            {
                return string.Format(Localization.Get("MISSION_SECTION"), Util.NumberToKanji(Section));
            }
            return string.Format(Localization.Get("MISSION_SENARIO_TEXT"), Util.NumberToKanji(Chapter), Util.NumberToKanji(Section));
        }
    }

    //!< はじめに挑戦するか.
    public bool IsFirstTry
    {
        get;
        set;
    }

    //!< クリア時間.
    public int ClearTime
    {
        get;
        set;
    }

    //!< クエストマスターデータ.
    public BRARIVEL.Net.Master.MstQuest.List MstQuestInfo
    {
        get
        {
            return m_quest;
        }
    }

    //!< ログのページデータ配列を取得.
    public LogPage[] GetLogDataList()
    {
        // Returns a copy as an array, so adding to it does not add pages to the mission log.
        return m_listPage.ToArray();
    }

    //!< ログページを追加.
    public void AddLogData( LogPage logData )
    {
        m_listPage.Add( logData );
    }

    //!< ログページを全て削除.
    public void ClearLogData()
    {
        m_listPage.Clear();
    }

    //!< マスタクエスト情報を取得.
    public BRARIVEL.Net.Master.MstQuest.Section GetCurMstSection()
    {
        BRARIVEL.Net.Master.MstQuest.Section curMstSection = null;
        // When the current battle is cleared, the lookup moves one section ahead. With
        // m_indexMstSection 2 and IsClearBattle true it reads SECTION[3], which needs at least
        // four sections; otherwise null is returned.
        if (m_quest != null && m_quest.SECTION.Length > m_indexMstSection + (IsClearBattle ? 1 : 0))
        {
            curMstSection = m_quest.SECTION[m_indexMstSection + (IsClearBattle ? 1 : 0)];
        }

        return curMstSection;
    }

    //!< バトルをした回数.
    public int BattleTimes
    {
        get
        {
            // Counts battles in the whole quest, not only those already fought. Types 401 to 404
            // count map locations with a non-zero BATTLE_CN. Other types sum BATTLE lengths across
            // sections, so sections holding 2, none and 3 battles give 5. A missing quest, map or
            // section array gives 0.
            int total = 0;

            if (m_quest == null)
            {
                return total;
            }

            if (IsAkahuda)
            {
                // マスタデータがNULLであれば実施不可.
                if (m_quest.MAP == null || m_quest.MAP.LOCATION == null)
                {
                    return total;
                }

                foreach (BRARIVEL.Net.Classes.Quest.Location location in m_quest.MAP.LOCATION)
                {
                    if (location.BATTLE_CN != 0)
                    {
                        ++total;
                    }
                }
            }
            else 
            {
                if (m_quest.SECTION == null)
                {
                    return total;
                }

                for (int i = 0; i < m_quest.SECTION.Length; ++i)
                {
                    if (m_quest.SECTION[i].BATTLE == null)
                    {
                        continue;
                    }

                    total += m_quest.SECTION[i].BATTLE.Length;
                }
            }

            return total;
        }
    }

    //!< 現在の戦闘のセットアップを行っているマスタクエストの戦闘情報を取得.
    public BRARIVEL.Net.Master.MstQuest.Battle GetCurMstQuestBattle()
    {
        // Uses the CN held in GameStateManager.BattleSetUp and searches only the section chosen by
        // GetCurMstSection.
        return GetMstQuestBattleFromCN( GameStateManager.BattleSetUp );
    }

    //!< 指定した戦闘CNのマスタクエスト戦闘情報を取得
    public BRARIVEL.Net.Master.MstQuest.Battle GetMstQuestBattleFromCN( int cn )
    {
        BRARIVEL.Net.Master.MstQuest.Section section = GetCurMstSection();
        if( section == null || section.BATTLE == null )
        {
            return null;
        }

        // Returns the first battle whose NO equals cn, or null when none matches.
        return System.Array.Find( section.BATTLE, i => i.NO == cn );
    }

    //!< 近くのマスタクエスト戦闘情報を取得.
    public BRARIVEL.Net.Master.MstQuest.Battle GetMstQuestBattleNearSection(int cn)
    {
        BRARIVEL.Net.Master.MstQuest.Battle battle = null;
        BRARIVEL.Net.Master.MstQuest.Section section = null;

        // Unlike GetCurMstSection, this search starts at m_indexMstSection whatever IsClearBattle
        // says. It walks forward through later sections and returns the first battle whose NO
        // matches; earlier sections are never searched.
        if( m_quest != null && m_quest.SECTION.Length > m_indexMstSection ) // 配列が存在しているか (4の時は5配列までしかない)
        {
            for( int i = m_indexMstSection; i < m_quest.SECTION.Length; i++)
            {
                section = m_quest.SECTION[i];
                if( section == null || section.BATTLE == null )
                {
                    continue;
                }

                battle = System.Array.Find(section.BATTLE, delegate (BRARIVEL.Net.Master.MstQuest.Battle data) { return data.NO == cn; });
                if( battle != null )
                {
                    break;
                }
            }
        }

        return battle;
    }

    //!< CSV読み込みのタイプ種類.
    public bool IsTokumu
    {
        get
        {
            // True for free missions (types 301 and 302), type 201 and types 401 to 404.
            return (IsFreeMission || IsKurohuda || IsAkahuda );
        }
    }
    public bool IsJihen
    {
        get
        {
            return IsJihenType( Type );
        }
    }
    public bool IsKurohuda
    {
        get
        {
            return Type == 201;
        }
    }

    //!< クリアフラグ.
    public bool IsClear
    {
        get
        {
            // Without cached quest responses the mission counts as not cleared.
            if( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST == null || BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST == null )
            {
                return false;
            }

            BRARIVEL.Net.ResQuest.Quest q = Array.Find(BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST, delegate (BRARIVEL.Net.ResQuest.Quest data) { return data.CN == CN; });
            if (q != null)
            {
                // The entry is found by this mission's CN in the cached response; a CLEAR count of
                // one or more means cleared.
                return q.CLEAR >= 1;
            }

            return false;
        }
    }

    //!< 黒口の場合の解禁済みクエスト
    public MissionInfo UnlockedKurohuda
    {
        // Walks every unlock entry whose QUEST terms name this mission's CN. For each, it checks
        // every master quest whose UNLOCK_CN is that entry's CN. It returns the first that is type
        // 201, unlocked and not cleared, or null when none is found or the unlock master is
        // missing.
        get {
            // 解禁クエストのマスターデータ
            BRARIVEL.Net.Master.MstUnlock unlockMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
            if( unlockMaster != null )
            {
                // 条件を満たしているクエストですフラグが立っている場合は対象ミッション.
                foreach( BRARIVEL.Net.Master.MstUnlock.Info info in unlockMaster.LIST )
                {
                    foreach( BRARIVEL.Net.Master.MstUnlock.Terms terms in info.QUEST )
                    {
                        if( CN == terms.CN )
                        {
                            // QUEST
                            BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;
                            // Array.FindAll returns an empty array rather than null when nothing
                            // matches, so in that case the inner loop simply does nothing.
                            BRARIVEL.Net.Master.MstQuest.List[] lt = Array.FindAll( questMaster.LIST, delegate ( BRARIVEL.Net.Master.MstQuest.List q ) { return (q.UNLOCK_CN == info.CN);  } );
                            if( lt != null )
                            {
                                foreach( BRARIVEL.Net.Master.MstQuest.List qm in lt )
                                {
                                    MissionInfo msInfo = new MissionInfo();
                                    msInfo.SetFrom( qm.CN );
                                    if( msInfo.IsKurohuda && msInfo.IsUnlock && !msInfo.IsClear )
                                    {
                                        return msInfo;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
    }

    //!< 黒口の場合の次のクエスト.
    public MissionInfo NextKurohuda
    {
        // Scans the quest master in list order, building a MissionInfo for each entry until it
        // finds the first type 201 quest whose unlock condition is not yet satisfied. Returns null
        // if every such quest is unlocked or a master table is missing.
        get {
            MissionInfo lookMissionInfo = null;
            
            // 解禁クエストのマスターデータ
            BRARIVEL.Net.Master.MstUnlock unlockMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
            // クエストのマスターデータ.
            BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;

            if( questMaster != null && questMaster.LIST != null && unlockMaster != null && unlockMaster.LIST != null )
            {
                // 見つからないミッションのうち最初に発見出来たタグです.
                foreach( BRARIVEL.Net.Master.MstQuest.List l in questMaster.LIST )
                {
                    MissionInfo msInfo = new MissionInfo();
                    msInfo.SetFrom( l.CN );
                    if( msInfo.IsKurohuda && !msInfo.IsUnlock )
                    {
                        lookMissionInfo = msInfo;
                        break;
                    }
                }
            }

            return lookMissionInfo;
        }
    }
    //!< 解禁フラグ.
    public bool IsUnlock
    {
        get
        {
            // クエストの解禁条件になるクエストはCNが連番とは限らないのでね
            BRARIVEL.Net.Master.MstUnlock unlocks = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
            if( unlocks != null )
            {
                // Delegates to the unlock master with this quest's UNLOCK_CN; SetFrom must have
                // run first so that m_quest is set.
                return unlocks.Satisfy( m_quest.UNLOCK_CN );
            }

            return false;
        }
    }
    public string NotHaveItemText
    {
        get {
            string unHaveItems = string.Empty;
            // Lists, one per line, the name of each needed item the inventory lacks. An inventory
            // entry counts only if its Count reaches the needed Count, so holding 2 of an item
            // that needs 3 still lists it.
            List<BRARIVEL.ItemData> itemList = NeededItemData;
            foreach( BRARIVEL.ItemData v in itemList )
            {
                // The JunkData cast is tried first, so junk requirements are checked against
                // JunkList and all other items against ItemList.
                var jd = v as BRARIVEL.JunkData;
                if( jd != null )
                {
                    BRARIVEL.JunkData junk = BRARIVELApp.InventoryData.JunkList.Find(q => { return (q.CN == jd.CN) && (q.Count >= jd.Count); });
                    unHaveItems += ( junk == null ) ? v.Name +"\n" : string.Empty;
                }
                else
                {
                    BRARIVEL.ItemData item = BRARIVELApp.InventoryData.ItemList.Find(q => { return (q.CN == v.CN) && (q.Count >= v.Count); });
                    unHaveItems += ( item == null ) ? v.Name +"\n" : string.Empty;
                }
            }
            return unHaveItems;
        }
    }
    public bool HasItem
    {
        get {
            // Starts true and ANDs in one check per requirement, so a mission with no required
            // items yields true; each item is checked by the same rules as in NotHaveItemText.
            bool isHaveItem = true;
            List<BRARIVEL.ItemData> itemList = NeededItemData;
            foreach( BRARIVEL.ItemData v in itemList )
            {
                var jd = v as BRARIVEL.JunkData;
                if( jd != null )
                {
                    BRARIVEL.JunkData junk = BRARIVELApp.InventoryData.JunkList.Find(q => { return (q.CN == jd.CN) && (q.Count >= jd.Count); });
                    isHaveItem &= ( junk != null );
                }
                else
                {
                    BRARIVEL.ItemData item = BRARIVELApp.InventoryData.ItemList.Find(q => { return (q.CN == v.CN) && (q.Count >= v.Count); });
                    isHaveItem &= ( item != null );
                }
            }
            return isHaveItem;
        }
    }

    //!< 必要アイテムリストを得る
    public List<BRARIVEL.ItemData> NeededItemData
    {
        get
        {
            // Finds the price entry whose CN equals the quest's PRICE_CN and lists its ITEM
            // requirements followed by its JUNK requirements. No matching entry, or no price
            // master, gives an empty list.
            List<BRARIVEL.ItemData> itemData = new List<BRARIVEL.ItemData>();
            // 素材マスター及びクエストマスター.
            BRARIVEL.Net.Master.MstPrice pricetMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.PRICE;
            BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;
            if( pricetMaster != null && pricetMaster.LIST != null )
            {
                BRARIVEL.Net.Master.MstPrice.List pit = Array.Find( pricetMaster.LIST, delegate(BRARIVEL.Net.Master.MstPrice.List pr) { return pr.CN == m_quest.PRICE_CN; } );
                if( pit != null )
                {
                    if( pit.ITEM != null )
                    {
                        foreach( BRARIVEL.Net.Master.MstPrice.Item it in pit.ITEM )
                        {
                            itemData.Add( new BRARIVEL.ItemData( it.CN, it.COUNT ) );
                        }
                    }
                    if( pit.JUNK != null )
                    {
                        foreach( BRARIVEL.Net.Master.MstPrice.Junk jk in pit.JUNK )
                        {
                            itemData.Add( new BRARIVEL.JunkData( jk.CN, jk.COUNT ) );
                        }
                    }
                }
            }

            return itemData;
        }
    }
    //!< 解禁クエストの必要条件文を取得.
    public string UnlockText
    {
        get {
            // Builds one line for each quest term of every unlock entry matching this quest's
            // UNLOCK_CN. Each line is filled from a MissionInfo loaded for that term's CN, using
            // its type name, story number text and name.
            string unLockText = "";

            // 解禁クエストのマスターデータ
            BRARIVEL.Net.Master.MstUnlock unlocks = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
            if( unlocks != null )
            {
                BRARIVEL.Net.Master.MstUnlock.Info[] lt = Array.FindAll( unlocks.LIST, delegate(BRARIVEL.Net.Master.MstUnlock.Info u) { return u.CN == m_quest.UNLOCK_CN; } );
                
                if( lt != null )
                {
                    foreach( BRARIVEL.Net.Master.MstUnlock.Info l in lt )
                    {
                        foreach( BRARIVEL.Net.Master.MstUnlock.Terms t in l.QUEST )
                        {
                            MissionInfo msInfo = new MissionInfo();
                            // SetFrom(int) asserts that the CN exists in the quest master.
                            msInfo.SetFrom( t.CN );
                            unLockText += string.Format( Localization.Get("HOME_KUROHUDA_UNLOCK_TEXT_FORMAT"), msInfo.TypeName, msInfo.StoryNoText, msInfo.MissionName)  + "\n";
                        }
                    }
                }
                return unLockText;
            }
            
            return unLockText;
        }
    }

    //!< ミッションのレベルラベルを文字列で取得.
    public string LevelText
    {
        get {
            // Ten entries, two per label, indexed directly by LEVEL. LEVEL 0 or 1 gives
            // MISSION_CAUTION_NORMAL and LEVEL 4 or 5 gives MISSION_CAUTION_02, so LEVEL has to
            // lie within 0 to 9.
            string[] lvTxtAry = new string[]{
                Localization.Get( "MISSION_CAUTION_NORMAL" ),
                Localization.Get( "MISSION_CAUTION_NORMAL" ),
                Localization.Get( "MISSION_CAUTION_03" ),
                Localization.Get( "MISSION_CAUTION_03" ),
                Localization.Get( "MISSION_CAUTION_02" ),
                Localization.Get( "MISSION_CAUTION_02" ),
                Localization.Get( "MISSION_CAUTION_01" ),
                Localization.Get( "MISSION_CAUTION_01" ),
                Localization.Get( "MISSION_CAUTION_LARGE" ),
                Localization.Get( "MISSION_CAUTION_LARGE" ), };
           return lvTxtAry[m_quest.LEVEL];
        }
    }

    //!< ミッションのレベル取得.
    public float LevelStar
    {
        get
        {
            // Scales LEVEL by a tenth, so LEVEL 7 gives 0.7.
            return m_quest.LEVEL * 0.1f;
        }
    }

    //!< AP消費.
    public int AP
    {
        get
        {
            if( m_quest != null )
            {
                return m_quest.AP;
            }

            return 0;
        }
    }

    //!< イベント達成データ一覧.
    public List<EventAchieveData> EventAchieveDataList
    {
        get
        {
            // Built anew from the master entry on every access.
            return EventAchieveData.Create( m_quest );
        }
    }

    //!< 開始終了日付が存在しているか.
    public bool IsOpened
    {
        get
        {
            // Asks the cached activity response whether this quest CN is open.
            return BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.IsOpenQuest( m_quest.CN );
        }
    }
    
    //!< 開始日時(日付型).
    public string OPEN
    {
        get
        {
            if( m_quest == null )
            {
                return string.Empty;
            }

            // Only the first activity entry for this quest CN supplies the date; a null list gives
            // an empty string.
            BRARIVEL.Net.ResActv.Quest[] lt = BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.GetListDataFromQuestCN( m_quest.CN );
            if( lt != null )
            {
                return lt[0].OPEN_DATE;
            }
            
            return string.Empty;
        }
    }
    //!< 終了日時(日付型).
    public string CLOSE
    {
        get
        {
            if( m_quest == null )
            {
                return string.Empty;
            }

            BRARIVEL.Net.ResActv.Quest[] lt = BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.GetListDataFromQuestCN( m_quest.CN );
            if( lt != null )
            {
                return lt[0].CLOSE_DATE;
            }
            
            return string.Empty;
        }
    }
    //!< 終了日時(文字列).
    public string LimitText
    {
        get
        {
            // CLOSE is parsed with DateTime.Parse, which throws FormatException on an empty
            // string, so this needs a quest with activity data. The result uses a Japanese year,
            // month and day pattern with 24-hour time.
            return System.DateTime.Parse( CLOSE ).ToString( "yyyy年M月d日 HH:mm" );
        }
    }



    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        // Returns the mission to an empty state, with no stage selected (-1) and difficulty 1.
        // Unlocked areas, the battle NPC list, IsSuspend and IsClearBattle are left as they are.
        FileName = string.Empty;
        MissionName = string.Empty;
        m_sScriptText = string.Empty;
        m_sScriptTextList = null;
        NextExecLine = 0;
        m_listStageInfo.Clear();
        m_openStageList.Clear();
        SelectStage = -1;
        State = EState.eNone;
        AreaID = 0;
        Fare = 0;
        Section = 0;
        Chapter = 0;
        Difficulty = 1;
        m_curTime = new STime();
        m_result = new Result();
        m_indexMstSection = 0;
        m_listPage.Clear();
        IsSectionStarted = false;
        // Clearing m_quest makes master-backed properties such as AP, LocationCN and
        // IsPatrolMission fall back to their defaults.
        m_quest = null;
    }

    /// <summary>
    /// ミッションスクリプトの読み込み.
    /// </summary>
    public IEnumerator LoadMissionScript(Action callback)
    {
        // 外だし.
        TextAsset script = null;    // スクリプト.
        
        // 読み込みを待つ.
        bool isWait = true;
        bool isErr = false;
        // The asset loader reports through a callback. isWait stays true until that callback
        // fires, and the loop below yields one frame at a time until then.
        AssetBundleManager.GetAsset( "Adv2/Text/Mission", (assetObj, isError ) => {
            isWait = false;
            
            // データがない場合は無視.
            if( isError )
            {
                isErr = true;
                return;
            }

            // The loaded object is a GameObject carrying a TextAssets component, from which the
            // script is picked by FileName; FileName must therefore be set, for example by
            // SetFrom, before this runs.
            GameObject obj = assetObj as GameObject;
            TextAssets textAsset = obj.GetComponent<TextAssets>();
            script = textAsset.GetAsset( FileName );
        }, false );

        while( isWait)
        {
            yield return null;
        }

        // A load error, or a FileName with no matching script, ends the coroutine without calling
        // callback or changing State.
        if( isErr || script == null )
        {
            yield return false;
            yield break;
        }

        // テキストデータの読み込み.
        string sScriptText = script.text;
        m_sScriptText = sScriptText.Trim();
        // Splitting only on CRLF means a script saved with bare LF line endings arrives as a
        // single line.
        m_sScriptTextList = m_sScriptText.Split(new string[] { "\r\n" }, StringSplitOptions.None); // 文字列を\r\nで分割し、Listに入れる

        // 0行目からスタート.
        NextExecLine = 0;

        // The callback runs before State becomes eStarted, so any code it triggers still sees the
        // previous state.
        if( callback != null )
        {
            callback();
        }

        // 実行中に変更.
        State = EState.eStarted;
    }

    //!< ミッションの進行値を取得.
    public int GetMissionProgress()
    {
        // Falls back to the global GameStateManager.ScenarioProgress when SelectStage has no stage
        // entry, for example after Init sets it to -1.
        if( !m_listStageInfo.ContainsKey( SelectStage ) )
        {
            return GameStateManager.ScenarioProgress;
        }

        return m_listStageInfo[SelectStage].progress;
    }

    //!< ミッションの進行値をインクリメント.
    public void IncMissionProgress()
    {
        if( !m_listStageInfo.ContainsKey( SelectStage ) )
        {
            GameStateManager.ScenarioProgress++;
        }
        else
        {
            // The entry is read, changed and stored back under the same key; the write-back is
            // what keeps the change when SStageInfo is a value type.
            SStageInfo info = m_listStageInfo[ SelectStage ];
            info.progress++;
            m_listStageInfo[ SelectStage ] = info;
        }
    }

    //!< ミッションの進行値をセット.
    public void SetMissionProgress( int progress )
    {
        if( !m_listStageInfo.ContainsKey( SelectStage ) )
        {
            GameStateManager.ScenarioProgress = progress;
        }
        else
        {
            SStageInfo info = m_listStageInfo[ SelectStage ];
            info.progress = progress;
            m_listStageInfo[ SelectStage ] = info;
        }
    }

    /// <summary>
    /// With no stage entry for SelectStage, clearing advances the global scenario progress by one
    /// instead of setting a clear flag.
    /// </summary>
    public void ClearStage()
    {
        if (!m_listStageInfo.ContainsKey(SelectStage))
        {
            GameStateManager.ScenarioProgress++;
        }
        else
        {
            SStageInfo info = m_listStageInfo[SelectStage];
            info.isClear = true;
            m_listStageInfo[SelectStage] = info;
        }
    }

    //!< ステージ情報を破棄.
    public void RemoveStageInfo( int stageID )
    {
        // Unknown stage IDs are ignored.
        if( m_listStageInfo.ContainsKey( stageID ) )
        {
            m_listStageInfo.Remove( stageID );
        }
    }

    //!< エリアを解禁する.
    public void UnlockArea( int areaID )
    {
        // Adds the area only if it is absent, so unlocking the same ID twice leaves one entry and
        // LockArea's single Remove clears it fully.
        bool alreadyExist = false;
        foreach( int id in m_listUnlockAreaID )
        {
            if( id == areaID)
            {
                alreadyExist = true;
                break;
            }
        }

        if( !alreadyExist )
        {
            m_listUnlockAreaID.Add( areaID );
        }
    }

    //!< エリアをロックする.
    public void LockArea( int areaID )
    {
        bool alreadyExist = false;
        foreach( int id in m_listUnlockAreaID )
        {
            if( id == areaID )
            {
                alreadyExist = true;
                break;
            }
        }

        if( alreadyExist )
        {
            m_listUnlockAreaID.Remove( areaID );
        }
    }

    //!< エリアの解禁情報を取得.
    public bool IsUnlockArea( int areaID )
    {
        if( m_listUnlockAreaID == null )
        {
            return false;
        }

        return m_listUnlockAreaID.Contains( areaID );
    }

    //!< NET mngからパースしたデータを、このクラスにそのままセットする
    public void SetFrom( int cn )
    {
        BRARIVEL.Net.Master.MstQuest.List queMaster = null;
            
        // Linear search of the quest master by CN; the assert flags a CN with no entry before the
        // overload below copies its fields.
        queMaster = Array.Find( BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST.LIST, delegate(BRARIVEL.Net.Master.MstQuest.List data) { return data.CN == cn; });
        BradeRel.Unity.CSDebug.Assert( queMaster != null );
            
        SetFrom( queMaster );
            
    }

    public void SetFrom( BRARIVEL.Net.Master.MstQuest.List q )
    {
        // Keeps the master entry for the derived properties and copies its scalar fields;
        // m_indexMstSection, IsClearBattle and IsSuspend are not touched here.
        m_quest = q;

        CN = q.CN;
        MissionName = q.NAME;
        Type = q.TYPE;
        Chapter = q.CHAPTER_NO;
        Section = q.STORY_NO;
        Detail = q.DETAIL;
        FileName = q.SCRIPT;
        Difficulty = q.DIFFICULTY;

        IsFreeMission = (q.TYPE == 301 || q.TYPE == 302);
        IsSectionStarted = false;

        // Reuses the existing Result and zeroes its counters and lists, so any Result reference
        // held elsewhere sees the reset.
        if( m_result == null )
        {
            m_result = new Result();
        }

        m_result.m_moneyWin = 0;
        m_result.m_moneyReward = 0;
        m_result.m_scnEXP = 0;
        m_result.m_lootNum.Clear();
        m_result.m_rewardNum.Clear();

        // ログリセット.
        m_listPage.Clear();
    }

    /// <summary>
    /// サスペンドデータをマスタクエストデータに変換する
    /// </summary>
    public void SetFromSuspend( BRARIVEL.Net.ResQuest.Suspend suspend )
    {
        // SetFrom runs first because it resets results and logs. The section index is then
        // restored from the one-based SECTION_NO, so SECTION_NO 3 becomes index 2.
        SetFrom( suspend.QUEST_CN );

        m_indexMstSection = suspend.SECTION_NO - 1;

        IsSuspend = true;
        // Any cleared battle in the suspend data makes GetCurMstSection look one section further
        // ahead.
        IsClearBattle = suspend.BATTLE_CLEARED.Length > 0;
    }

    //!< 戦闘シーン上に呼ばれたNPCを記憶しておく.
    public void AddEnemyNpc( int npcId )
    {
        if( m_listBattleNpc.Contains( npcId ) )
        {
            return;
        }

        m_listBattleNpc.Add( npcId );
    }

    //!< NPCを削除する.
    public void RemoveEnemyNpc( int npcId )
    {
        if( m_listBattleNpc.Contains( npcId ) )
        {
            m_listBattleNpc.Remove( npcId );
        }
    }

    //!< 指定したNPCカードが戦闘シーンに呼ばれているか.
    public bool ContainsEnemyNpc( int npcId )
    {
        return m_listBattleNpc.Contains( npcId );
    }

    //!< 指定したタイプが禍話であるか.
    public static bool IsTokumuType( int type )
    {
        // True for types 201, 301, 302 and 401 only; codes 402 to 404 are not included.
        return ( type == 201 || type == 401 || type == 302 || 301 == type );
    }

    //!< 指定したタイプが獣偏であるか.
    public static bool IsJihenType( int type )
    {
        return ( type == 101 );
    }

    //!< 指定したスポットで保持しているクエスト数を取得.
    public static int GetQuestCount( int spotId )
    {
        // Counts quests at this spot that pass IsTokumuType, have a satisfied unlock condition,
        // are not type 201, and have no entry yet in the cached quest responses. Three qualifying
        // quests with one already cached give 2; with no cached responses, all three are counted.
        int counter = 0;

        // 解禁クエストのマスターデータ
        BRARIVEL.Net.Master.MstUnlock unlockMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
        // クエストのマスターデータ.
        BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;
        if( questMaster != null && questMaster.LIST != null && unlockMaster != null )
        {
            foreach( BRARIVEL.Net.Master.MstQuest.List l in questMaster.LIST )
            {
                if( IsTokumuType( l.TYPE ) 
                    && spotId == l.LOCATION_CN 
                    && unlockMaster.Satisfy( l.UNLOCK_CN ) 
                    && ( l.TYPE != 201 ) ) // 黒表は影響しない.
                {
                    // レスポンスキャッシュから対象ステージデータが存在するかを探す。
                    if( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST != null && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST != null )
                    {
                        BRARIVEL.Net.ResQuest.Quest q = Array.Find( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST, delegate (BRARIVEL.Net.ResQuest.Quest data) { return data.CN == l.CN; } );
                        counter += (q == null) ? 1 : 0;
                    }
                    else
                    {
                        // 万が一、レスポンスがありませんでした
                        counter++;
                    }
                }
            }
        }

        return counter;
    }

    //!< 指定したスポットで保持しているクエスト数を全て生成.
    public static void CreateTokumu( int spotId, Action<MissionInfo> act )
    {
        // 解禁クエストのマスターデータ
        BRARIVEL.Net.Master.MstUnlock unlockMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
        // クエストのマスターデータ.
        BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;
        if( questMaster != null && questMaster.LIST != null )
        {
            foreach( BRARIVEL.Net.Master.MstQuest.List l in questMaster.LIST )
            {
                if( l.TYPE == 201 ) // 黒表は影響しない.
                {
                    continue;
                }

                if (l.TYPE == 401) // 赤いふだは影響しない.
                {
                    continue;
                }

                // After types 201 and 401 are skipped above, IsTokumuType leaves only types 301
                // and 302 to be built here.
                if( IsTokumuType( l.TYPE ) 
                    && spotId == l.LOCATION_CN 
                    && unlockMaster.Satisfy( l.UNLOCK_CN ) )
                {
                    MissionInfo msInfo = new MissionInfo();
                    msInfo.SetFrom( l );

                    if( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST != null && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST != null )
                    {
                        BRARIVEL.Net.ResQuest.Quest q = Array.Find( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST, delegate (BRARIVEL.Net.ResQuest.Quest data) { return data.CN == l.CN; } );
                        // IsFirstTry is true when the cached responses hold no entry for the
                        // quest, or when there are no cached responses at all.
                        msInfo.IsFirstTry = (q == null);
                    }
                    else
                    {
                        msInfo.IsFirstTry = true;
                    }
                    
                    // Each qualifying quest is handed to act as soon as it is built, in quest
                    // master order.
                    act( msInfo ); // デリゲートに渡すのはセンス無いけど、PreviewはRemoveでデリゲート解除出来ないので泣く.
                }
            }
        }
    }

    //!< 獣界情報のクエストを取得.
    public static MissionInfo CreateJihen()
    {
        // Scans the whole list without stopping, so the result reflects the last type 101 quest
        // with LOCATION_CN 0 and a satisfied unlock; if that quest's cached CLEAR equals 1, the
        // result is null.
        MissionInfo msInfo = null;

        // 解禁クエストのマスターデータ
        BRARIVEL.Net.Master.MstUnlock unlockMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.UNLOCK;
        // クエストのマスターデータ.
        BRARIVEL.Net.Master.MstQuest questMaster = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST;

        if( questMaster != null && questMaster.LIST != null )
        {
            foreach( BRARIVEL.Net.Master.MstQuest.List l in questMaster.LIST )
            {
                // スポットに依存しない, unlockが解除されている場合.
                if( l.TYPE == 101 && l.LOCATION_CN == 0 && unlockMaster.Satisfy( l.UNLOCK_CN ))
                {
                    msInfo = new MissionInfo();
                    msInfo.SetFrom( l );

                    if( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST != null && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST != null )
                    {
                        BRARIVEL.Net.ResQuest.Quest q = Array.Find( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.LIST, delegate (BRARIVEL.Net.ResQuest.Quest data) { return data.CN == l.CN; } );
                        msInfo.IsFirstTry = (q == null);
                        if( q != null && q.CLEAR == 1 )
                        {
                            msInfo = null;
                        }

                    }
                    else
                    {
                        msInfo.IsFirstTry = true;
                    }
                }
            }
        }

        return msInfo;
    }

    //!< ローカルクエストCNを開示.
    public int LocationCN
    {
        get
        {
            if( m_quest != null )
            {
                return m_quest.LOCATION_CN;
            }

            return 0;
        }
    }
}



/// <summary>
/// 魔神出現エリア
/// </summary>
public class DemonAppearanceData
{
    /// <summary>
    /// Name and rarity are copied from the quest master's DEMON entries by
    /// MissionInfo.DemonAppearance.
    /// </summary>
    public string Name; // NPCカードの名前
    public int Rarity;  // NPCカードのレアリティ

    public DemonAppearanceData( string name, int rarity)
    {
        this.Name = name;
        this.Rarity = rarity;
    }
    
    // NPCカードのレアリティアイコンのパス
    public string AssetRarityName
    {
        get {
            // Rarity is zero-padded to three digits, so rarity 5 gives icon_rarity_txt_005.
            return "icon_rarity_txt_" + this.Rarity.ToString("d3");
        }
    }
    
    
}
