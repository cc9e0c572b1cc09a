/*
 * Holds the shared game constants and the helpers that turn server values into client enums,
 * labels and multipliers. Most name arrays are parallel to an enum and are read by that enum's
 * value, so reordering one side breaks the other. Elemental damage works in three steps:
 * GetElementBonus finds each attacking element's advantage from cWeakElements and
 * cToleranceElements. It then keeps the strongest element and asks GetElement2Bonus for a
 * multiplier from bands held by BattleMain. GetEffectiveType turns that multiplier into a label.
 * Rarity codes go through ConvRarityCN to ERarity and then to a box type. CalcCountribute depends
 * on GameStateManager.IsCoopPlay and on PhotonDataBase, and falls back to the local cCoop* values.
 */
using System;
using UnityEngine;
using BRARIVEL.Net;

/// <summary>
/// 各種ゲーム内で使われる定数を定義したclass
/// </summary>
public static class GameDefine
{
    /// <summary>
    /// eNone is -1 and Max is 3, the count of real box kinds; ConvBoxTypeCN only ever returns
    /// eBronze, eSilver or eGold.
    /// </summary>
    public enum EBoxType : int
    {
        eNone = -1,
        eBronze,                // 青箱：アイテム箱(大金庫)
        eSilver,                // 銀箱：アイテム箱（小金庫）
        eGold,                  // 金箱：アイテム箱（宝物庫）
        Max,
    }

    public static readonly int cInitHP = 8000;        // 初期設定値　子機のマジンがデフォルトで持つHP値            ※サーバー接続時は使用しない
    /// <summary>
    /// A const, so every assembly that reads it compiles the number 2 into its own code; changing
    /// it needs those callers rebuilt, unlike the static readonly fields around it.
    /// </summary>
    public const int PurchasePlatform = 2;   // 課金プラットフォーム Android:2/iOS:5/amazon:4

    public static readonly int cBattleToTalk = -1;

    public static readonly int cMajinMotionNone = -1; // マジンのモーションID 「None」

    /// <summary>
    /// The string values, not the field names, are what get stored and looked up as property keys,
    /// so a key is only found when writer and reader use the same text.
    /// </summary>
    public static class PhotonCustomPropertiesKey
    {
        public static readonly string HostName     = "HostName";       //ホストユーザー名
        public static readonly string HostRank     = "HostRank";       //ホストユーザーレベル 
        public static readonly string HostId      = "HostId";         //ホストURLID             
        public static readonly string RoomId       = "RoomId";         //部屋ID
        public static readonly string QuestCN      = "QuestCN";        //マルチミッションCN
        public static readonly string Type         = "Type";           //マルチプレイ種別 
        /// <summary>
        /// 作戦室マルチプレイ状態
        /// </summary>
        public static readonly string TacticsId    = "TacticsId";
        public static readonly string PvPRecorde   = "PvPRecorde";
        /// <summary>
        /// The stored key text is "DeckName" although the field is PvPDeckName, and DeckID below
        /// stores "DeckId"; lookups must use the text, not a guess from the field name.
        /// </summary>
        public static readonly string PvPDeckName  = "DeckName";
        /// <summary>
        /// デッキID保持キー
        /// </summary>
        public static readonly string DeckID = "DeckId";
        /// <summary>
        /// ユーザID保持キー
        /// </summary>
        public static readonly string UserId       = "UserId";
        /// <summary>
        /// ランク保持キー
        /// </summary>
        public static readonly string Rank         = "Rank";
        public static readonly string TacticsRank  = "TacticsRank";
        public static readonly string HP           = "Hp";
        public static readonly string Secret       = "Secret";
        // PVPの制限時間
        public static readonly string PvPLimitTime = "PvPLimit";
        public static readonly string PvPLeftTime  = "PvPLeft";
        public static readonly string EscapeLastPvP = "EscapeLastPvP";
    }

    /// <summary>
    /// マジンの部位名
    /// </summary>
    public static readonly string[] cMajinPartName = new string[]
    {
        "無し",
        "胴体",
        "右腕",
        "左腕",
        "脚",
        "前足",
        "後足",
        "羽"
    };

    /// <summary>
    /// 武器の種類
    /// </summary>
    public static readonly string[] cWeaponsTypeName = new string[] 
    {
          "小銃",
          "機関銃",
          "機関砲",
          "火砲",
          "罠",
          "地形兵器",
    };

    /// <summary>
    /// 武器の種類
    /// </summary>
    public enum EWeaponsType
    {
        eRifle = 0,     // 小銃
        eMachineGun,    // 機関銃
        eAutocannon,    // 機関砲
        eCannon,        // 火砲
        eMine,          // 罠
        eTerrain,       // 地形兵器

        /// <summary>
        /// cNum is 6, the entry count of cWeaponsTypeName, whose names follow the same order, so
        /// cWeaponsTypeName[(int)eMine] is the trap name at index 4.
        /// </summary>
        cNum,
    }

    /// <summary>
    /// 武器の攻撃エフェクトの種類
    /// </summary>
    public static readonly string[] cWeaponsAtkEffectTypeName = new string[]
    {
          "fx_btl_hit07",
          "fx_btl_hit08",
          "fx_btl_hit09",
          "fx_btl_hit10",
          "fx_btl_hit11",
          "fx_btl_hit12",
          "fx_btl_hit13",
          "fx_btl_hit14",
          "fx_btl_hit15",
          "fx_btl_shot_01",
          "fx_btl_shot_02",
          "fx_btl_shot_03",
    };

    /// <summary>
    /// 武器攻撃テフェクトタイプ
    /// </summary>
    public enum EWeaponAtkEffectType
    {
        /// <summary>
        /// Values start at 1 and eNum is 13, while cWeaponsAtkEffectTypeName has 12 entries, so an
        /// effect type reads its name at value minus one: eBom uses index 0 and eMachineGun index
        /// 11.
        /// </summary>
        eBom = 1,       // 爆弾 
        eVirus,         // 疫病
        eTorabasami,    // トラばさみ
        ePitfall,       // 落下穴
        eFlare_A,       // 狼煙フレア
        eFlare_B,       // 黒煙フレア
        eCurrentFence,  // 電流柵
        eRadar,         // パトロールレーダー
        eDetection,     // センサー

        eCannon,        // 火砲
        eArtillery,     // 機関砲
        eMachineGun,    // 機関銃

        eNum,
    }

    /// <summary>
    /// eTree to eWater are 1 to 5, NONE is 0, eNothing 6 and cNum 7. In cWeakElements each
    /// element's entry is two steps ahead in the Tree, Fire, Soil, Gold, Water cycle, wrapping
    /// around, and in cToleranceElements it is three steps ahead. For example Fire (2) reads index
    /// 1 of both tables: Gold is the weak element and Water the tolerant one.
    /// </summary>
    public enum EFiveElements
    {
        NONE,
        eTree,    //木
        eFire,    //火
        eSoil,    //土
        eGold,    //金
        eWater,    //水
        eNothing,    // 無
        cNum,
    }

    /// <summary>
    /// Starts at Tree with no entry for NONE, so an element's name is at its value minus one;
    /// eNothing (6) reads "無" at index 5.
    /// </summary>
    public static readonly string[] cFiveElementsName = new string[]
    {
        "木",    //木
        "火",    //火
        "土",    //土
        "金",    //金
        "水",    //水
        "無",    //無
    };


    /// 相性属性テーブル
    /// 攻撃側の属性（木・火・土・金・水の順）ごとに、弱点を突ける属性
    public static readonly EFiveElements[] cWeakElements = new EFiveElements[]
    {
        EFiveElements.eSoil,    // 木が有利な属性
        EFiveElements.eGold,    // 火が有利な属性
        EFiveElements.eWater,   // 土が有利な属性
        EFiveElements.eTree,    // 金が有利な属性
        EFiveElements.eFire,    // 水が有利な属性
    };

    /// 攻撃側の属性（木・火・土・金・水の順）ごとに、耐性を持つ属性
    public static readonly EFiveElements[] cToleranceElements = new EFiveElements[]
    {
        EFiveElements.eGold,    // 木に耐性を持つ属性
        EFiveElements.eWater,    // 火に耐性を持つ属性
        EFiveElements.eTree,    // 土に耐性を持つ属性
        EFiveElements.eFire,    // 金に耐性を持つ属性
        EFiveElements.eSoil,    // 水に耐性を持つ属性
    };

    /// <summary>
    /// GetEffectiveType reports eDramatic for any bonus at or above this, so a 1.5 weak-hit
    /// multiplier lands exactly on it.
    /// </summary>
    public static readonly float cUpEffectiveThreshold   = 1.5f;   // 攻撃の効果がばつぐんに効くと判定する閾値
    /// <summary>
    /// Splits the rest three ways in GetEffectiveType: above 1.0 is eGood, exactly 1.0 is eNormal,
    /// below is eBad.
    /// </summary>
    public static readonly float cDownEffectiveThreshold = 1.0f;   // 攻撃の効果がいまひとつに聞くと判定する閾値

    /// 相性の「弱点」によるダメージ倍率
    public static readonly float cDamageRateWeak      = 1.5f;
    /// 相性の「耐性」によるダメージ倍率
    public static readonly float cDamageRateTolerance = 0.5f;

    public enum EHitState
    {
        eNormalHit = 0,     // 通常命中
        eMiss,              // 回避
        eCriticalHit,       // 会心の一撃

        eCoopEnemySupport,  // 敵エントリー時の効果音
    }

    public enum ELocationType
    {
        Teito = 101,     // 帝都
        Manshu = 102,     // 満州
        Multiplay = 201
    }

    /// <summary>
    /// eN to eSSR are 0 to 4 and MAX is 5, the entry count of cRarityNames, which follows the same
    /// order.
    /// </summary>
    public enum ERarity
    {
        eN = 0,
        eHN,
        eR,
        eSR,
        eSSR,
        MAX
    }

    /// <summary>
    /// Five members, matching the five names of cUnitType in the same order.
    /// </summary>
    public enum EUnitType
    {
        eSpeed = 0,
        eArmor,
        eWeight,
        eExcise,
        eMulti
    }

    /// <summary>
    /// Values 0 to 4, one per entry of DifTable, so DifTable[(int)ECoopMissionDif.eJoutou] is 30
    /// and eDifficultyFive reads 80.
    /// </summary>
    public enum ECoopMissionDif
    {
        eSyotou = 0,
        eTyutou,        // hard
        eJoutou,
        eTokutou,

        eDifficultyFive,
    }

    /// <summary>
    /// 難易度ごとのテーブル値
    /// </summary>
    public static readonly int[] DifTable = new int[] { 1, 15, 30, 50, 80 };

    public enum ECoopMissionJoinType
    {
        ePlanning = 0,      //作戦室
        ejoining,           //参戦
    }

    /// <summary>
    /// 協力プレイのプレイヤー表示名
    /// </summary>
    public static readonly string[] cCoopPlayerName = new string[]
    {
        "プレイヤー",
        "ＣＯＭ０１",
        "ＣＯＭ０２",
        "ＣＯＭ０３",
    };

    /// <summary>
    /// 招待できる最大人数
    /// </summary>
    public static int cInviteSelectMax = 3;

    public static class JunkCN
    {
        /// <summary>
        /// APの回復アイテム cn:40014
        /// </summary>
        public const int APRecovery = 40014;
    }

    /// <summary>
    /// Each current code is 30000 plus the matching old code, e.g. Yen is 30004 and OldCNYen is 4;
    /// a new currency pair should keep that offset for the two sets to stay aligned.
    /// </summary>
    public static class ItemCN
    {
        /// <summary>
        /// 絶界マテリアル（有料）
        /// </summary>
        public const int Sephirah = 30001;
        /// <summary>
        /// 絶界マテリアル（無料）
        /// </summary>
        public const int FreeSephirah = 30002;
        /// <summary>
        /// 功績
        /// </summary>
        public const int Exploit = 30003;
        /// <summary>
        /// 円
        /// </summary>
        public const int Yen = 30004;
        /// <summary>
        /// スクラップ
        /// </summary>
        public const int ScrapIron = 30005;
        /// <summary>
        /// 国威
        /// </summary>
        public const int culture = 30006;
        /// <summary>
        /// 武器廠
        /// </summary>
        public const int Weaponsdisplay = 30007;
        /// <summary>
        /// 背嚢
        /// </summary>
        public const int Haversack = 30008;

        /// <summary>
        /// 【旧CN】絶界マテリアル
        /// </summary>
        public const int OldCNSephirah = 1;
        /// <summary>
        /// 【旧CN】絶界マテリアル（無料）
        /// </summary>
        public const int OldCNFreeSephirah = 2;
        /// <summary>
        /// 【旧CN】功績
        /// </summary>
        public const int OldCNExploit = 3;
        /// <summary>
        /// 【旧CN】円
        /// </summary>
        public const int OldCNYen = 4;
        /// <summary>
        /// 【旧CN】スクラップ
        /// </summary>
        public const int OldCNScrapIron = 5;
        /// <summary>
        /// 【旧CN】国威
        /// </summary>
        public const int OldCNculture = 6;
        /// <summary>
        /// 【旧CN】武器廠
        /// </summary>
        public const int OldCNWeaponsdisplay = 7;
        /// <summary>
        /// 【旧CN】背嚢
        /// </summary>
        public const int OldCNHaversack = 8;
    }

    /// <summary>
    /// Indexed by EItemType from eMaterial (0) to eLimitBreakItem (4); eEvolutionItem is 5 and
    /// falls past the last index.
    /// </summary>
    public static readonly string[] cItemTypeNames = new string[] 
    {
        //漢字読み方針　絶界マテリアル → 絶界（しかい）
          "絶界マテリアル",      //ItemType.eMaterial
          "印章",                //ItemType.eScrapMetal
          "占い用触媒",          //ItemType.eCarry
          "その他",              //ItemType.eCatalyst
          "真界マテリアル",      //ItemType.eLimitBreakItem
    };

    /// <summary>
    /// Parallel to cItemTypeNames, one category per item type index.
    /// </summary>
    public static readonly string[] cItemCategoryNames = new string[] 
    {
        "資財",
        "その他",
        "資財",
        "資財",
        "資財",
    };

    /// <summary>
    /// Indexed by ERarity value, but GetMajinInfoName reads it with a 1-based rarity minus one, so
    /// rarity 1 gives "C" and 5 gives "SSR".
    /// </summary>
    public static readonly string[] cRarityNames = new string[] 
    {
        "C",
        "HC",
        "R",
        "SR",
        "SSR",
    };

    public static readonly string[] cRarityNamesForFilter = new string[] 
    {
        "C",
        "HC",
        "R",
        "SR",
        "SSR",
    };

    /// <summary>
    /// Same order as EMajinType and cTypeName: biped, four-legged, winged.
    /// </summary>
    public static readonly string[] cMajinTypeName = new string[] {
        "人型",
        "四足",
        "飛行"
    };

    /// <summary>
    /// Fifteen names in EMajinRace order, so a race value is its own index here.
    /// </summary>
    public static readonly string[] cMajinRaceName = new string[] {
        "妖怪",
        "鬼神",
        "精霊",
        "魔獣",
        "神獣",
        "妖魔",
        "巨神",
        "邪霊",
        "機神",
        "魔竜",
        "邪神",
        "異形",
        "天魔",
        "大神",
        "悪魔"
    };

    public static readonly string[] cUnitType = {
        "強襲型", "重装甲型", "重装型", "偵察型", "汎用型",
    };

    /// <summary>
    /// レアリティー cn値
    /// </summary>
    public static class RarityCN
    {
        /// <summary>
        /// The hundreds digit is the tier 1 to 5 and the thousands digit the family (plain, part,
        /// item). ConvRarityCN folds the three family codes of one tier into a single ERarity, e.g.
        /// 1300 and 2300 both give eR.
        /// </summary>
        public const int C   = 100;  // 真C
        public const int HC  = 200;
        public const int R   = 300;
        public const int SR  = 400;
        public const int SSR = 500;
        public const int PartC   = 1100;  // 部品C
        public const int PartHC  = 1200;
        public const int PartR   = 1300;
        public const int PartSR  = 1400;
        public const int PartSSR = 1500;
        public const int ItemC   = 2100;  // アイテムC
        public const int ItemHC  = 2200;
        public const int ItemR   = 2300;
        public const int ItemSR  = 2400;
        public const int ItemSSR = 2500;
    }


    /// <summary>
    /// Each label picks a multiplier in CalcCountribute; eDetail_ConquerScore is the only one
    /// passed through unmultiplied.
    /// </summary>
    public enum EDetailLabel
    {
        eDetail_Attack = 0, // 攻撃
        eDetail_Block,      // 敵の攻撃を防止した
        eDetail_MajinKill,  // マジン撃破
        eDetail_WeaponKill, // 機械撃破
        eDetail_Rengeki,    // 連撃
        eDetail_FirstWin,   // 初勝利ボーナス
        eDetail_BattleStart,// 出撃ボーナス
        eDetail_BattleSupport, // 支援ボーナス
        eDetail_ConquerScore,  // 侵略スコア自体
    }

    public enum EBenedictionType
    {
        BattleEnd = 1,     // 戦闘終了時
    }

    /// <summary>
    /// GetEffectiveType returns only the first four members; eNone and eEffectiveTypeMax never come
    /// out of it.
    /// </summary>
    public enum EEffectiveType
    {
        eDramatic = 0,      // 抜群
        eGood,              // 効果的
        eNormal,            // 通常
        eBad,               // いまひとつ
        eNone,              // 使用不可

        eEffectiveTypeMax,
    }

    public static readonly int cCoopContInBattle = 5;  //3戦以降のボーナスジャンプ

    /// <summary>
    /// These integer bonuses and the two floats below are CalcCountribute's fallback multipliers
    /// when PhotonDataBase.GetInst() gives null. They are writable statics, so a runtime change
    /// affects every later call.
    /// </summary>
    public static int cCoopMajinKillBonus = 100;    //マジン撃破ボーナス
    public static int cCoopWeaponKillBonus = 50;   //機械撃破ボーナス
    public static int cCoopRengekiBonus = 25;      //連撃ボーナス
    public static int cCoopBattleStart = 100; //つねに100
    public static int cCoopBattleSupport = 100;     //つねに100
    public static int cCoopFirstWin = 500;          //つねに500

    /// <summary>
    /// With the fallback, an attack whose score times correction is 200 contributes (int)(200 *
    /// 0.1f) = 20.
    /// </summary>
    public static float cCoopAttack = 0.1f;    //こうげき
    public static float cCoopBlock = 0.1f;     //まもる

    /// <summary>
    /// PvPテスト用クエスト
    /// </summary>
    public static int cTestQuest_PvP = 14;

    /// <summary>
    /// デッキに編成できるユニットの最大数
    /// </summary>
    public static readonly int cDeckUnitMaxNum = 15;

    /// <summary>
    /// チーズのドロップ最大数
    /// </summary>
    public static readonly int cDropCheeseMaxNum = 10000;

    /// <summary>
    /// 月の力の最大値
    /// </summary>
    public static readonly float cMaxMoonPower = 10000f;

    public static readonly string[] cMajinModelFileName = 
    {
        "majin_001_hum",
        "majin_002_dog",
        "majin_test",
        "majin_004_hum",
        "majin_005_hum",
        "majin_006_hum",
        "majin_007_hum",
        "majin_008_hum",
        "majin_009_hum",
        "majin_010_hum",
        "majin_011_hum",
        "majin_012_hum",
        "majin_013_hum",
        "majin_014_hum",
        "majin_015_hum",
        "majin_016_hum",
        "majin_017_hum",
        "majin_018_hum",
        "majin_019_hum",
        "majin_020_hum",
        "majin_021_hum",
        "majin_022_hum",
        "majin_023_hum",
        "majin_024_hum",
        "majin_025_hum",
        "majin_026_hum",
        "majin_027_hum",
        "majin_028_hum",
        "majin_029_hum",
        "majin_030_hum",
    };

    public static readonly string[] cMotionTypeName = new string[]
    {
        "summon", "attack", "wait", "wait2"
    };

    /// <summary>
    /// Same order as EMajinType, so cTypeName[(int)EMajinType.e4Legged] is "dog".
    /// </summary>
    public static readonly string[] cTypeName = new string[]
    {
        "hum", "dog", "flight"
    };

    // 待機モーションのインデックス
    public static readonly int cIdleMotionIdx = 0;
    // 移動モーションのインデックス
    public static readonly int cRunMotionIdx = 2;

    // 味方パーツ登録数
    public static readonly int[] cDefaultPartsNum = new int[]
    {
        1,        // 人型
        2,        // 四足
        4         // 飛行
    };

    // マジンのタイプごとに装備できる部位（胴体・右腕・左腕・脚・前足・後足・羽）
    public static readonly bool[,] cEnableSetPartTbl = new bool[,]
    {
        { true, true,  true,  true,  false, false, false },   // 人型
        { true, false, false, false, true,  true,  false },   // 四足
        { true, true,  true,  true,  false, false, true  },   // 飛行
    };

    // 限界突破の値
    public static int cValueLimitBreak = 5;

    // バイナリファイルの拡張子
    public static readonly string cBytesFileExt = ".bytes";
    // Live2Dアセットの置き場所
    public static readonly string cPathLive2DAssetBase = "Adv2/Live2D";
    // ADV用テクスチャの置き場所
    public static string cAdvTextureFolderPath = "Adv2/Textures/";

    // 再生するムービーファイル
    public static readonly string[] cMovieFileList = new string[]
    {
        "BRARIVEL_OP.mp4",
        "BRARIVEL_cutin_stopworld.mp4",
        "BRARIVEL_cutin_toden.mp4",
        "BRARIVEL_cutin_asia.mp4",
    };

    // エリア名
    public static readonly string[] cAreaName = new string[]
    {
        "テスト",
        "赤坂",
        "戸山",
        "市ヶ谷",
        "浜松",
        "上野",
        "広尾",
        "青山",
        "中野",
        "日本橋",
        "高輪",
        "品川",
        "目黒",
        "その他",
        "赤坂哈爾浜",
        "戸山海拉爾",
        "市ヶ谷斉斉哈爾",
        "浜松牡丹江",
        "上野黒河",
        "広尾吉林",
        "青山新京",
        "中野満州里",
        "日本橋佳木斯",
        "高輪延吉",
        "品川図們",
        "目黒奉天",
        "駒沢錦州",
        "碑文谷大連",
        "自由ヶ丘旅順",
    };

    public enum EJunkType
    {
        eItem = 1,
		eConductor = 2,
        eEtc = 3,
    }

    /// <summary>
    /// ミッションタイプ
    /// </summary>
    /// <remarks>
    /// スコアイベントテーブルでも使っているので order に依存させてはいけません
    /// </remarks>
    public enum EMissionType
    {
        /// <summary>
        /// 事変
        /// </summary>
        eJihen = 0,
        /// <summary>
        /// 特務
        /// </summary>
        eTokumu,
    };

    // mission type for server
    /// <summary>
    /// ミッションタイプ（サーバー用）
    /// </summary>
    /// <remarks>
    /// スコアイベントテーブルでも使っているので変えてはいけません
    /// </remarks>
    public enum ENetMissionType
    {
        /// <summary>
        /// 事変
        /// </summary>
        eJihen = 101,
        /// <summary>
        /// 特務（特務マスタで type = 1 を検索して指定する）
        /// </summary>
        eTokumuBlack = 201,
        /// <summary>
        /// 特務（隠しボス）
        /// </summary>
        /// <remarks>
        /// 暫定的に特務白として扱う。自由探索は扱わない。
        /// </remarks>
        eTokumuWhite = 301,
        /// <summary>
        /// 特務（隠しボスの自由探索）
        /// </summary>
        eTokumuWhiteFreeMission = 302,
        /// <summary>
        /// 特務 赤色　探索型
        /// </summary>
        eTokumuRedSearch = 401,
        /// <summary>
        /// 特務 赤色　殲滅型
        /// </summary>
        eTokumuRedExtermination = 402,
        /// <summary>
        /// 特務 赤色　採取型
        /// </summary>
        eTokumuRedCollection = 403,
        /// <summary>
        /// 特務 赤色　決戦型
        /// </summary>
        eTokumuRedLarge = 404,
        /// <summary>
        /// 作戦
        /// </summary>
        eCoop = 601,
    };
    /// <summary>
    /// 現在はつかってない
    /// </summary>
    public enum ESpecialEffects
    {
        eNone = 0,
        eDebuffArmor,        //防御ダウン
    }

    // 攻撃属性（1から、ヒットエフェクトの種類と同じ並び）
    public enum EAttribute
    {
        CANNON = 1, RIFLE, BLOWS, BOMB, SLASH, MACHINEGUN,
    }

    public enum EItemType
    {
        /// <summary>
        ///  マテリアル　C_C
        /// </summary>
        eMaterial = 0,
        /// <summary>
        ///  印　C_S
        /// </summary>
        eScrapMetal,
        /// <summary>
        ///  占いの素材　C_THEME
        /// </summary>
        eCarry,
        /// <summary>
        ///  育成素材　C_MINE
        /// </summary>
        eCatalyst,
        /// <summary>
        ///  印　C_IMPR
        /// </summary>
        eLimitBreakItem,
        /// <summary>
        ///  教導マテリアル　C_GENE
        /// </summary>
        eEvolutionItem,
        /// <summary>
        /// the number of item types
        /// </summary>
        cNum
    };

    public enum EItemEffectType
    {
        /// <summary>
        /// なし
        /// </summary>
        eNone = 0,
        /// <summary>
        /// 回復（効果値のパーセント分回復）
        /// </summary>
        eHeal,
        /// <summary>
        /// 永続蘇生（効果値のパーセント分回復）
        /// </summary>
        eRevive,
        /// <summary>
        /// 認錯除去
        /// </summary>
        eCCCancel,
        /// <summary>
        /// 攻撃力アップ
        /// </summary>
        eAttackUp,
        /// <summary>
        /// 防御力アップ
        /// </summary>
        eDefenceUp,
    };

    /// <summary>
    /// cNum is 7, the column count of cEnableSetPartTbl. cMajinPartName keeps "無し" at index 0, so a
    /// part's display name is at its value plus one: eBody (0) reads "胴体" at 1.
    /// </summary>
    public enum EMajinPart
    {
        eBody,        //胴体
        eRightArm,    //右腕
        eLeftArm,     //左腕
        eLeg,      //脚
        eFrontFoot,//前足
        eHindFoot, //後足
        eWing,     //羽

        cNum,
    }

    /// <summary>
    /// Rows of cEnableSetPartTbl and entries of cDefaultPartsNum follow this order. For example,
    /// [(int)e4Legged, (int)eFrontFoot] is true and [(int)e4Legged, (int)eRightArm] is false.
    /// eHumanoid is declared after cNum as an alias of eBiped (0), so cNum stays 3.
    /// </summary>
    public enum EMajinType
    {
        eBiped,     //人型、二足歩行。
        e4Legged,   //四足　
        eWinged,    //飛行型

        cNum,
        eHumanoid = eBiped,
    };

    // DiagramParamの並び（HP, 免疫, 装甲, 移動, 攻撃, 速度）
    public enum EDiagramParam
    {
        eSpd = 5,
    };

    // テンプレートIDの上位16ビット
    public enum EMecaType
    {
        eItem = 0x600000,
    };

    /// <summary>
    /// Fifteen members in cMajinRaceName order.
    /// </summary>
    public enum EMajinRace
    {
        eYoukai,    /*妖怪　*/
        eDemon,     /*鬼神　*/
        eSeirei,    /*精霊　*/
        eBeast,     /*魔獣　*/
        eSinjuu,    /*神獣　*/
        eYouma,     /*妖魔　*/
        eKyosin,    /*巨神　*/
        eJarei,     /*邪霊　*/
        eDevine,    /*機神　*/
        eDragon,    /*魔竜　*/
        eElder,     /*邪神　*/
        eVariant,   /*異形　*/
        eTenma,     /*天魔  */
        eGod,       /*大神  『神』は使用不可なので大神に変更*/
        eDevil,     /*悪魔  */
    };

    public enum EWeaponMoveType
    {
        OnWeapon,           //その武器に乗る
        ThroughWeapon,      //そのまま通過
        DontThroughWeapon   //その武器を通過しない
    };

    /// <summary>
    /// 路線の種類
    /// </summary>
    public enum ERosenType
    {
        ON_GROUND = 0,      // 地上
        UNDERGROUND,        // 地下
        /// <summary>
        /// eKANJO is an alias with value 0, so a switch on ERosenType cannot list both it and
        /// ON_GROUND as case labels.
        /// </summary>
        eKANJO = ON_GROUND,
    }

    /// <summary>
    /// スポットの戦闘終了判定 (ESpotState)
    /// </summary>
    public enum KindOfSpotClearJudgement
    {
        /// <summary>
        /// WIN takes its number from ESpotState.eOccupy, so the two stay equal if that value
        /// changes.
        /// </summary>
        WIN = (int)ESpotState.eOccupy,
    }

    public static readonly int cHomeLive2DChara = 2;        // ホーム画面　1体目

    /// <summary>
    /// サーバーの属性値をクライアントの属性に変換する
    /// </summary>
    public static EFiveElements GetServerElement2ClientElement(int servElement)
    {
        // Server codes 1 to 5 equal the client enum values; every other code, including 0 and 6,
        // becomes eNothing, never NONE.
        switch (servElement)
        {
            case 1: return EFiveElements.eTree;
            case 2: return EFiveElements.eFire;
            case 3: return EFiveElements.eSoil;
            case 4: return EFiveElements.eGold;
            case 5: return EFiveElements.eWater;
            default: return EFiveElements.eNothing;
        }
    }

    /// <summary>
    /// 属性の強さから相性ボーナス倍率を求める
    /// </summary>
    /// <param name="isPlus">有利ならtrue、不利ならfalse</param>
    public static float GetElement2Bonus(int elementPower, bool isPlus)
    {
        // The bands and multipliers come from the BattleMain instance, so this needs a battle
        // instance to exist when it runs.
        BattleMain battle = BattleMain.GetInst();

        // The checks run from TH01 to TH05 and the first threshold that the power does not exceed
        // picks the multiplier; a power above TH05 falls through to 1.0.
        if (isPlus)
        {
            if (elementPower <= battle.cElementPowerTH01) return battle.cAdvantElementBonus01;
            if (elementPower <= battle.cElementPowerTH02) return battle.cAdvantElementBonus02;
            if (elementPower <= battle.cElementPowerTH03) return battle.cAdvantElementBonus03;
            if (elementPower <= battle.cElementPowerTH04) return battle.cAdvantElementBonus04;
            if (elementPower <= battle.cElementPowerTH05) return battle.cAdvantElementBonus05;
        }
        else
        {
            if (elementPower <= battle.cElementPowerTH01) return battle.cHandicapElementBonus01;
            if (elementPower <= battle.cElementPowerTH02) return battle.cHandicapElementBonus02;
            if (elementPower <= battle.cElementPowerTH03) return battle.cHandicapElementBonus03;
            if (elementPower <= battle.cElementPowerTH04) return battle.cHandicapElementBonus04;
            if (elementPower <= battle.cElementPowerTH05) return battle.cHandicapElementBonus05;
        }

        return 1.0f;
    }

    /// <summary>
    /// 攻撃側と防御側の属性から相性ボーナス倍率を求める
    /// </summary>
    public static float GetElementBonus(int[] atkMajinElement, int[] defMajinElement)
    {
        // advantage is reset for each element, so each element's bonus sign depends only on its
        // own affinity against the defender.
        int advantage = 0;
        int maxPower = 0;
        float bonus = 1.0f;

        // Both arrays are read by element value: atkMajinElement at 1 to 5, and defMajinElement at
        // the table values, also 1 to 5. Each array needs at least six entries, and index 0 (NONE)
        // is never read.
        for (int element = (int)EFiveElements.eTree; element <= (int)EFiveElements.eWater; element++)
        {
            int power = atkMajinElement[element];
            advantage = 0;

            if (power > 0)
            {
                // Tables begin at Tree, hence element minus one.
                if (defMajinElement[(int)cWeakElements[element - 1]] > 0)
                {
                    advantage++;
                }
                if (defMajinElement[(int)cToleranceElements[element - 1]] > 0)
                {
                    advantage--;
                }
            }

            // While the element's advantage is neutral it cannot change the bonus, so a 1:1
            // balance of weak and tolerant hits stays at 1.0.
            if (advantage == 0)
            {
                continue;
            }

            // 一番強い属性を採用する。同じ強さなら不利な倍率を上書きする
            if (power > maxPower || (power == maxPower && power != 0 && bonus < 1.0f))
            {
                maxPower = power;
                bonus = GetElement2Bonus(power, advantage > 0);
            }
        }

        // Stays 1.0 when every element has zero power or a neutral advantage.
        return bonus;
    }

    /// <summary>
    /// 相性ボーナス倍率から効果の種類を求める
    /// </summary>
    public static EEffectiveType GetEffectiveType(float ElementBonus)
    {
        // Examples: 1.5 gives eDramatic, 1.2 eGood, 1.0 eNormal and 0.5 eBad.
        if (ElementBonus >= cUpEffectiveThreshold)
        {
            return EEffectiveType.eDramatic;
        }
        if (ElementBonus > cDownEffectiveThreshold)
        {
            return EEffectiveType.eGood;
        }
        if (ElementBonus < cDownEffectiveThreshold)
        {
            return EEffectiveType.eBad;
        }
        return EEffectiveType.eNormal;
    }

    /// <summary>
    /// 文字列からオフセット座標を作る（読めない値は0）
    /// </summary>
    public static Vector3 GetOffsetByString(string strX, string strY, string strZ)
    {
        float x = 0f;
        float y = 0f;
        float z = 0f;

        // TryParse sets its output to 0 when the text fails to parse, so "abc" yields 0 just as an
        // empty string does, while "1.5" yields 1.5.
        if (!string.IsNullOrEmpty(strX)) float.TryParse(strX, out x);
        if (!string.IsNullOrEmpty(strY)) float.TryParse(strY, out y);
        if (!string.IsNullOrEmpty(strZ)) float.TryParse(strZ, out z);

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// レアリティ付きのマジン名
    /// </summary>
    public static string GetMajinInfoName(tm_majin_info_list item)
    {
        // rarity is 1-based here while ERarity is 0-based: rarity 3 reads index 2, "R", so a 0 or
        // out-of-range rarity falls off the array.
        return cRarityNames[item.rarity - 1] + item.name;
    }

    /// <summary>
    /// 秒数を「分:秒」の文字列にする
    /// </summary>
    public static string GetTimeString(float time)
    {
        // Example: 125.7 seconds gives 2 minutes and 5 seconds, "02:05"; D2 only pads, so 6000
        // seconds prints "100:00".
        int minutes = (int)(time / 60f);
        int seconds = (int)(time % 60f);
        return minutes.ToString("D2") + ":" + seconds.ToString("D2");
    }

    /// <summary>
    /// 協力プレイの貢献度を計算する
    /// </summary>
    public static int CalcCountribute(EDetailLabel labelKind, int score, float correction)
    {
        // Contribution only counts in coop play; every label returns 0 elsewhere.
        if (!GameStateManager.IsCoopPlay)
        {
            return 0;
        }

        // Correction scales the raw score before the per-label multiplier, and each result is
        // truncated by the int cast, e.g. 7 * 0.1 becomes 0.
        float baseScore = score * correction;
        PhotonDataBase photonDb = PhotonDataBase.GetInst();
        // Chooses the source of every multiplier below: the server-side CoopParam values when a
        // PhotonDataBase instance exists, otherwise the cCoop* defaults.
        bool hasCoopParam = photonDb != null;
        int contribute = 0;

        switch (labelKind)
        {
            case EDetailLabel.eDetail_Attack:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_ATTACK_CONT_PARAM);
                else
                    contribute = (int)(baseScore * cCoopAttack);
                break;
            case EDetailLabel.eDetail_Block:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_BLOCK_CONT_PARAM);
                else
                    contribute = (int)(baseScore * cCoopBlock);
                break;
            case EDetailLabel.eDetail_MajinKill:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_MAJIN_KILL_CONT);
                else
                    contribute = (int)(baseScore * cCoopMajinKillBonus);
                break;
            case EDetailLabel.eDetail_WeaponKill:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_WEAPON_KILL_CONT);
                else
                    contribute = (int)(baseScore * cCoopWeaponKillBonus);
                break;
            case EDetailLabel.eDetail_Rengeki:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_RENGEKI_CONT);
                else
                    contribute = (int)(baseScore * cCoopRengekiBonus);
                break;
            case EDetailLabel.eDetail_FirstWin:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_FIRST_WIN_CONT);
                else
                    contribute = (int)(baseScore * cCoopFirstWin);
                break;
            case EDetailLabel.eDetail_BattleStart:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_BATTLE_START_CONT);
                else
                    contribute = (int)(baseScore * cCoopBattleStart);
                break;
            case EDetailLabel.eDetail_BattleSupport:
                if (hasCoopParam)
                    contribute = (int)(baseScore * photonDb.CoopParam.COOP_BATTLE_SUPPORT_CONT);
                else
                    contribute = (int)(baseScore * cCoopBattleSupport);
                break;
            // Taken as is with no multiplier: score 300 with correction 1.0 contributes 300.
            case EDetailLabel.eDetail_ConquerScore:
                contribute = (int)baseScore;
                break;
        }

        // Every EDetailLabel member has a case, so 0 only comes back for a value cast in from
        // outside the enum.
        return contribute;
    }

    /// <summary>
    /// レアリティのcn値をレアリティに変換する
    /// </summary>
    public static ERarity ConvRarityCN(int cn)
    {
        // C-tier codes and any unlisted number share the default, eN; e.g. 2400 gives eSR and 42
        // gives eN.
        switch (cn)
        {
            case RarityCN.HC:
            case RarityCN.PartHC:
            case RarityCN.ItemHC:
                return ERarity.eHN;
            case RarityCN.R:
            case RarityCN.PartR:
            case RarityCN.ItemR:
                return ERarity.eR;
            case RarityCN.SR:
            case RarityCN.PartSR:
            case RarityCN.ItemSR:
                return ERarity.eSR;
            case RarityCN.SSR:
            case RarityCN.PartSSR:
            case RarityCN.ItemSSR:
                return ERarity.eSSR;
            default:
                return ERarity.eN;
        }
    }

    /// <summary>
    /// レアリティのcn値から箱の種類を求める
    /// </summary>
    public static EBoxType ConvBoxTypeCN(int cn)
    {
        // R maps to a silver box, SR and SSR to gold, and C or unknown codes to bronze, so ItemSSR
        // (2500) gives eGold.
        switch (ConvRarityCN(cn))
        {
            case ERarity.eR:
                return EBoxType.eSilver;
            case ERarity.eSR:
            case ERarity.eSSR:
                return EBoxType.eGold;
            default:
                return EBoxType.eBronze;
        }
    }

    /// <summary>
    /// 指定時刻がサーバー時刻より後なら名前を赤く表示する
    /// </summary>
    public static bool IsNameRed(string time)
    {
        if (string.IsNullOrEmpty(time))
        {
            return false;
        }
        // DateTimeOffset.Parse throws FormatException on text it cannot read, and text without an
        // offset is taken in the local time zone before comparing with the server time.
        return DateTimeOffset.Parse(time) > NetworkManager.ServerTime;
    }
}
