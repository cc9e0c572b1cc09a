/*
 * Keeps session state in statics that scenes read and write between each other: user data, the
 * chosen stage and mission, coop and PvP flags, temporary battle lists and a 30-slot chat log.
 * Init creates UserData, Mission, Stage and StagingParam, so it must run before those are read. It
 * resets only some members; for example IsPvP, IsHost and the temp lists keep their values.
 * GameDefine.CalcCountribute reads IsCoopPlay to decide whether any contribution counts.
 */
using UnityEngine;
using System.Collections.Generic;

using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;

/// <summary>
/// ユーザ情報を保持しておくクラス
/// 現在はとくに使ってないので必要な機能をその都度おくこと。
/// </summary>
public static class GameStateManager
{
    #region Member variables
    /// <summary>
    /// UserInfoからGetで取得してください。
    /// </summary>
    public static UserInfo UserData { get; set; }

    /// <summary>
    /// 現在選択しているステージ情報
    /// </summary>
    public static OpenStageInfo Stage { get; set; }

    /// <summary>
    /// IDは1から
    /// </summary>
    public static int ScenarioProgress { get; set; }

    /// <summary>
    /// システム説明書を見れるなどに使う。
    /// </summary>
    public static int UnlockStage { get; set; }

    /// <summary>
    /// 選択しているミッション
    /// </summary>
    public static MissionInfo Mission { get; set; }

    /// <summary>
    /// INで帝都か満州を選択します
    /// </summary>
    public static bool IsKairoku { get; set; }

    /// <summary>
    /// バトルシーンに行く直前。Battle全般に関わるデータはここにいれておく。
    /// </summary>
    public static BattleStagingParam StagingParam { get; set; }

    /// <summary>
    /// バトルシーン
    /// </summary>
    public static int BattleSetUp { get; set; }

    /// <summary>
    /// 協力中か否か
    /// </summary>
    public static bool IsCoopPlay { get; set; }

    /// <summary>
    /// PvP中か否か
    /// </summary>
    public static bool IsPvP { get; set; }

    /// <summary>
    /// 協力もしくはPvP中か否か
    /// </summary>
    public static bool IsMultiplay
    {
        get
        {
            // Derived on each read, so setting IsCoopPlay or IsPvP updates it with nothing else to
            // keep in step.
            return ( IsCoopPlay || IsPvP );
        }
    }

    /// <summary>
    /// 特務中か
    /// </summary>
    public static bool IsSpecialMission { get; set; }

    /// <summary>
    /// 協力プレイ中か否か
    /// ホストルームの場合は、trueとしている
    /// </summary>
    public static bool IsHost { get; set; }

    /// <summary>
    /// 協力ミッションクエストCN
    /// </summary>
    public static int CoopQuestCN { get; set; }

    /// <summary>
    /// 協力プレイ用PhotonRoomID
    /// </summary>
    public static string CoopRoomID { get; set; }

    /// <summary>
    /// 作戦室マルチプレイ状態
    /// IsHostがfalseの時のみ使用可能
    /// </summary>
    public static int TacticsId { get; set; }

    /// <summary>
    /// 協力プレイ時の参戦か作戦室かを見分けるためのステータス
    /// </summary>
    public static GameDefine.ECoopMissionJoinType JoinType { get; set; }

    /// <summary>
    /// 協力プレイ難易度
    /// </summary>
    public static GameDefine.ECoopMissionDif CoopDifficulty { get; set; }

    /// <summary>
    /// ムービーを再生するか？
    /// </summary>
    public static bool IsMoviePlay { get; set; }

    /// <summary>
    /// 旧形式か否か
    /// </summary>
    public static bool isOldType { get; set; }

    /// <summary>
    /// 協力プレイの名前
    /// </summary>
    public static string CoopName { get; set; }

    /// <summary>
    /// URLスキームから受け取った協力プレイのルームID
    /// </summary>
    public static int CoopRoomIdFromURLScheme { get; set; }

    /// <summary>
    /// 仮保存のマジンデータ
    /// </summary>
    public static List<Battle.MajinData> tempMajinData = new List<Battle.MajinData>();

    /// <summary>
    /// 仮保存のノード位置
    /// </summary>
    public static List<SNodePos> tempNodePos = new List<SNodePos>();

    /// <summary>
    /// アイテム取得演出用の仮保存アイテムリスト
    /// </summary>
    public static List<int> tempDropList = new List<int>();

    /// <summary>
    /// アイテム取得演出用の仮保存の新規アイテムリスト
    /// </summary>
    public static List<int> tempDispNewDropList = new List<int>();

    /// <summary>
    /// 協力プレイ中に破壊した武器リスト
    /// バトル終了データ作製時にこれを入れる
    /// </summary>
    public static List<int> CoopBrokenWeaponList = new List<int>();

    /// <summary>
    ///  マルチプレイチュートリアルに行く場合
    /// </summary>
    public static bool m_isMultiPlayTutorial = false;

    /// <summary>
    /// ナビゲーションリストでプレイヤー部隊を表示してるかどうか
    /// </summary>
    public static bool m_isNavigationPlayerArmy = false;

    /// <summary>
    ///  ChatLog表示データ
    /// </summary>
    public static ChatMessageData[] m_chatDataList = new ChatMessageData[30];

    #endregion

    #region Public methods

    /// <summary>
    /// ゲーム進行データ初期化
    /// </summary>
    public static void Init()
    {
        // Only IsCoopPlay among the mode flags is reset here.
        IsCoopPlay = false;

        UserData = new UserInfo();
        UserData.Init();
        
        ScenarioProgress = 0;

        StagingParam = new BattleStagingParam();
        StagingParam.request = false;

        BattleSetUp = 0;

        UnlockStage = 0;

        IsNextScenarioEndBattle = false;

        CoopQuestCN = 0;

        JoinType = GameDefine.ECoopMissionJoinType.ePlanning;
        CoopDifficulty = GameDefine.ECoopMissionDif.eSyotou;

        IsMoviePlay = true; 

        //ステージを覚えておく
        Mission = new MissionInfo();
        Mission.Init();

        Stage = new OpenStageInfo();
        Stage.Init();

        // Called last so that a re-Init also empties the chat log.
        InitChatLog();
    }

    /// <summary>
    /// ChatLog Data初期化
    /// </summary>
    public static void InitChatLog()
    {
        for (int i = 0; i < m_chatDataList.Length; i++)
        {
            m_chatDataList[i].color = 0;
            m_chatDataList[i].text = string.Empty;
            m_chatDataList[i].name = string.Empty;
            m_chatDataList[i].time = string.Empty;
        }
    }

    /// <summary>
    /// ChatLog 保存
    /// </summary>
    public static void AddChatLog(ChatMessageData data)
    {
        // A slot counts as free when its text equals string.Empty. A message with empty text
        // therefore leaves its slot looking free, and the next message overwrites it.
        for (int i = 0; i < m_chatDataList.Length; i++)
        {
            if (m_chatDataList[i].text == string.Empty)
            {
                m_chatDataList[i].color = data.color;
                m_chatDataList[i].text = data.text;
                m_chatDataList[i].name = data.name;
                m_chatDataList[i].time = data.time;
                return;
            }
        }

        // With all 30 slots used, each entry moves down one, the oldest at index 0 is dropped, and
        // the new message goes into index 29, keeping oldest-first order.
        for (int i = 0; i < m_chatDataList.Length - 1; i++)
        {
            m_chatDataList[i].color = m_chatDataList[i + 1].color;
            m_chatDataList[i].text = m_chatDataList[i + 1].text;
            m_chatDataList[i].name = m_chatDataList[i + 1].name;
            m_chatDataList[i].time = m_chatDataList[i + 1].time;
        }
        
        m_chatDataList[m_chatDataList.Length - 1].color = data.color;
        m_chatDataList[m_chatDataList.Length - 1].text = data.text;
        m_chatDataList[m_chatDataList.Length - 1].name = data.name;
        m_chatDataList[m_chatDataList.Length - 1].time = data.time;
    }

    /// <summary>
    /// ChatLogを削除する
    /// </summary>
    public static void ClearChatLog()
    {
        // Does the same as InitChatLog.
        for (int i = 0; i < m_chatDataList.Length; i++)
        {
            m_chatDataList[i].color = 0;
            m_chatDataList[i].text = string.Empty;
            m_chatDataList[i].name = string.Empty;
            m_chatDataList[i].time = string.Empty;
        }
    }

    /// <summary>
    /// ゲーム最後の戦闘所ではfalse
    /// </summary>
    public static bool IsNextScenarioEndBattle { get; set; }

    /// <summary>
    /// フェスの空襲 ポイントの増える匣で挑戦している匣のcn
    /// </summary>
    public static List<int> MadeCoopRoomId = new List<int>();

    /// <summary>
    /// キャンペーンからもらったIDを記録しておくリスト（重複防止）
    /// </summary>
    public static List<KeyValuePair<string, string>> ReceivedCampaignIds = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// pvpの受け渡し用
    /// 入れるもん
    /// 0.自分のユーザID
    /// 1.相手のユーザID
    /// </summary>
    public static int[] PvPUserIds = new int[2];

    public static List<Container> CoopGetItem = new List<Container>();

    /// <summary>
    /// PvPで行動AP方式を採用しているかどうか
    /// </summary>
    public static int UseApPvP
    {
        get
        {
            // Returns 0 when CONFIG or its VALUE is null, so callers see the non-AP setting until
            // the config data is present.
            if (MasterDataManager.Master.CONFIG != null &&
                MasterDataManager.Master.CONFIG.VALUE != null)
            {
                return MasterDataManager.Master.CONFIG.VALUE.PVP_USE_AP; 
            }
            return 0;
        }
         
    }
    #endregion
}
