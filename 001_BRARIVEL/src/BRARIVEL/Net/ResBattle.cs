using System;
using UnityEngine;
using BRARIVEL.Net.Classes;
using LitJson;

namespace BRARIVEL.Net
{
    /// <summary>
    /// バトルレスポンス
    /// </summary>
    public class ResBattle : ResponseBase
    {
        #region Property

        /// <summary>
        /// クエスト番号
        /// </summary>
        public int CN { get; set; }

        /// <summary>
        /// クエスト名
        /// </summary>
        public string NAME { get; set; }

        /// <summary>
        /// クエスト詳細
        /// </summary>
        public string DETAIL { get; set; }

        /// <summary>
        /// クエストタイプ
        /// 1=初期　2=対人　3=巫蠱の儀　4=ドロップイベント　5=経験値イベント
        /// </summary>
        public int TYPE { get; set; }

        /// <summary>
        /// 制限時間
        /// </summary>
        public int LIMIT_TIME { get; set; }

        /// <summary>
        /// プレイヤーランク獲得経験値
        /// </summary>
        public int RANK_EXP { get; set; }

        /// <summary>
        /// シーンスクリプト
        /// </summary>
        public string SCENE_SCRIPT { get; set; }

        /// <summary>
        /// 勝利条件
        /// </summary>
        public string WIN_COND { get; set; }

        /// <summary>
        /// 敵情報
        /// </summary>
        public Enemy ENEMY { get; set; }

        /// <summary>
        /// ドロップ情報
        /// </summary>
        public DropList DROP { get; set; }

        /// <summary>
        /// 魔人情報
        /// </summary>
        public DemonInfo[] DEMON { get; set; }

        /// <summary>
        /// 武器情報
        /// </summary>
        public WeaponInfo[] WEAPON { get; set; }

        /// <summary>
        /// 敵軍デッキ情報
        /// </summary>
        public EnemyDeck ENEMY_DECK { get; set; }

        /// <summary>
        /// 敵軍デッキ情報
        /// </summary>
        public class EnemyDeck
        {
            #region Property

            /// <summary>
            /// 魔人情報
            /// </summary>
            public DeckDemon[] DEMON { get; set; }

            /// <summary>
            /// 武器情報
            /// </summary>
            public DeckWeapon[] WEAPON { get; set; }

            #endregion
            #region Function

            /// <summary>
            /// 編成魔人情報の取得
            /// </summary>
            public DeckDemon GetDeckDemonData(int no)
            {
                // Matching is by placement order NO, not by demon number CN. Returns null when no
                // entry matches, and a null DEMON array throws.
                return Array.Find<DeckDemon>(this.DEMON, i => i.NO == no);
            }

            /// <summary>
            /// 編成武器情報の取得
            /// </summary>
            public DeckWeapon GetDeckWeaponData(int no)
            {
                // Matching is by NO. Returns null when no entry matches, and a null WEAPON array
                // throws.
                return Array.Find<DeckWeapon>(this.WEAPON, i => i.NO == no);
            }

            #endregion

            /// <summary>
            /// 敵軍デッキ魔人情報
            /// </summary>
            public class DeckDemon
            {
                #region Property

                /// <summary>
                /// 並び順
                /// </summary>
                public int NO { get; set; }

                /// <summary>
                /// 魔人番号
                /// </summary>
                public int CN { get; set; }

                /// <summary>
                /// 行動パターン
                /// </summary>
                public int BEHAVIOR { get; set; }

                /// <summary>
                /// X座標
                /// </summary>
                public int POSITION_X { get; set; }

                /// <summary>
                /// Y座標
                /// </summary>
                public int POSITION_Y { get; set; }

                /// <summary>
                /// レベル
                /// </summary>
                public int LEVEL { get; set; }

                /// <summary>
                /// 残り配置数(設置可能な武器数)
                /// </summary>
                public int ASSIGN { get; set; }

                /// <summary>
                /// 行動タイミング
                /// </summary>
                public int FORWARD_TIMING { get; set; }

                /// <summary>
                /// ドロップ情報
                /// </summary>
                public Drop DROP { get; set; }

                #endregion
            }

            /// <summary>
            /// 敵軍デッキ武器情報
            /// </summary>
            public class DeckWeapon
            {
                #region Property

                /// <summary>
                /// 並び順
                /// </summary>
                public int NO { get; set; }

                /// <summary>
                /// 武器番号
                /// </summary>
                public int CN { get; set; }

                /// <summary>
                /// X座標
                /// </summary>
                public int POSITION_X { get; set; }

                /// <summary>
                /// Y座標
                /// </summary>
                public int POSITION_Y { get; set; }

                /// <summary>
                /// ドロップ情報
                /// </summary>
                public Drop DROP { get; set; }

                #endregion
            }

            /// <summary>
            /// ドロップ判定情報
            /// </summary>
            public class Drop
            {
                #region Property

                /// <summary>
                /// ドロップ率
                /// </summary>
                public int RATE { get; set; }

                /// <summary>
                /// 発火点
                /// </summary>
                public int TRIGGER { get; set; }

                #endregion
            }
        }

        /// <summary>
        /// 魔人五行属性情報
        /// </summary>
        public class Element
        {
            #region Property

            /// <summary>
            /// 木属性数値
            /// </summary>
            public int WOOD { get; set; }

            /// <summary>
            /// 火属性数値
            /// </summary>
            public int FIRE { get; set; }

            /// <summary>
            /// 土属性数値
            /// </summary>
            public int EARTH { get; set; }

            /// <summary>
            /// 金属性数値
            /// </summary>
            public int METAL { get; set; }

            /// <summary>
            /// 水属性数値
            /// </summary>
            public int WATER { get; set; }

            #endregion
            #region Function

            /// <summary>
            /// 最も属性が強いものを返す
            /// </summary>
            public GameDefine.EFiveElements GetMainElements()
            {
                // 最も高い属性を調べるための変数。
                var retElm = GameDefine.EFiveElements.eNothing;
                // The starting value 0 means a demon whose attributes are all 0 or below stays
                // eNothing.
                var cell = 0;
                // 土属性が高い場合は土属性にする。この条件文は全属性分つくる。
                if (cell < this.EARTH) { cell = this.EARTH; retElm = GameDefine.EFiveElements.eSoil; }
                // The < comparison is strict, so on a tie the earlier attribute keeps the win.
                // Priority on ties runs earth, fire, metal, water, wood. For example, EARTH 5 and
                // WOOD 5 give eSoil.
                if (cell < this.FIRE)  { cell = this.FIRE;  retElm = GameDefine.EFiveElements.eFire; }
                if (cell < this.METAL) { cell = this.METAL; retElm = GameDefine.EFiveElements.eGold; }
                if (cell < this.WATER) { cell = this.WATER; retElm = GameDefine.EFiveElements.eWater; }
                if (cell < this.WOOD)  { cell = this.WOOD;  retElm = GameDefine.EFiveElements.eTree; }
                return retElm;
            }

            /// <summary>
            /// 魔人五行属性情報を配列にして返す
            /// </summary>
            /// <returns></returns>
            public int[] GetElements()
            {
                // The array size 7 is indexed by enum value. The five element slots are filled,
                // and every other index stays 0. This assumes each of the five enum values is
                // below 7.
                int[] ret = new int[7];
                ret[((int)GameDefine.EFiveElements.eTree)] = WOOD;
                ret[((int)GameDefine.EFiveElements.eFire)] = FIRE;
                ret[((int)GameDefine.EFiveElements.eSoil)] = EARTH;
                ret[((int)GameDefine.EFiveElements.eGold)] = METAL;
                ret[((int)GameDefine.EFiveElements.eWater)] = WATER;
                return ret;
            }
            #endregion
        }

        /// <summary>
        /// ドロップ情報リスト
        /// </summary>
        public class DropList
        {
            #region Property

            /// <summary>
            /// 魔人ドロップ情報
            /// </summary>
            public DropInfo[] DEMON { get; set; }

            /// <summary>
            /// 武器ドロップ情報
            /// </summary>
            public DropInfo[] WEAPON { get; set; }

            #endregion
            #region Funciton

            /// <summary>
            /// 魔人のドロップ情報を取得する
            /// </summary>
            public DropInfo GetDemonDropInfo(int no)
            {
                // Returns null if no entry has this NO. A null DEMON array throws.
                return Array.Find<DropInfo>(this.DEMON, (i) => { return i.NO == no; });
            }

            /// <summary>
            /// 武器のドロップ情報を取得する
            /// </summary>
            public DropInfo GetWeaponDropInfo(int no)
            {
                // Returns null if no entry has this NO. A null WEAPON array throws.
                return Array.Find<DropInfo>(this.WEAPON, (i) => { return i.NO == no; });
            }

            #endregion
        }

        /// <summary>
        /// 敵情報
        /// </summary>
        public class Enemy
        {
            #region Property

            /// <summary>
            /// 敵名
            /// </summary>
            public string NAME { get; set; }

            /// <summary>
            /// 敵ランク
            /// </summary>
            public int RANK { get; set; }

            /// <summary>
            /// 敵ＨＰ
            /// </summary>
            public int LIFE_MAX { get; set; }

            /// <summary>
            /// 敵画像
            /// </summary>
            public string IMG_PATH { get; set; }

            /// <summary>
            /// 敵ゲージアイコン画像
            /// </summary>
            public string ICON_PATH { get; set; }

            /// <summary>
            /// エーテル空間
            /// </summary>
            public Ether ETHER { get; set; }

            #endregion

        }

        /// <summary>
        /// ドロップ情報
        /// </summary>
        public class DropInfo
        {
            #region Property

            /// <summary>
            /// 種別番号
            /// </summary>
            public int NO { get; set; }

            /// <summary>
            /// クエスト番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 配布物一覧
            /// </summary>
            public Container CONTAINER { get; set; }

            /// <summary>
            /// 配布物情報
            /// </summary>
            public class Container
            {
                #region Property

                /// <summary>
                /// アイテムリスト
                /// </summary>
                public ItemCount[] ITEM { get; set; }

                /// <summary>
                /// 素材リスト
                /// </summary>
                public ItemCount[] MATERIAL { get; set; }

                /// <summary>
                /// 魔人リスト
                /// </summary>
                public ItemCount[] DEMON { get; set; }

                /// <summary>
                /// 魔人かけらリスト
                /// </summary>
                public ItemCount[] DEMON_PARTS { get; set; }

                /// <summary>
                /// 武器リスト
                /// </summary>
                public ItemCount[] WEAPON { get; set; }

                /// <summary>
                /// 魔装リスト
                /// </summary>
                public ItemCount[] JUNK { get; set; }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// ＣＮ番号と数量で表す情報
        /// </summary>
        public class ItemCount
        {
            #region Property

            /// <summary>
            /// 番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 数量
            /// </summary>
            public int COUNT { get; set; }

            #endregion
        }

        /// <summary>
        /// 魔人情報
        /// </summary>
        public class DemonInfo
        {
            #region Property

            /// <summary>
            /// 魔人番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 魔人名
            /// </summary>
            public string NAME { get; set; }
            /// <summary>
            /// 派生元魔人番号
            /// </summary>
            public int BASE_CN { get; set; }

            /// <summary>
            /// 魔人レベル
            /// </summary>
            public int LEVEL { get; set; }

            /// <summary>
            /// 魔人レア度
            /// </summary>
            public int RARITY { get; set; }
            /// <summary>
            /// 編成に必要なタクボード枚数
            /// </summary>
            public int COST { get; set; }

            /// <summary>
            /// カウンター基礎発動率
            /// </summary>
            public int CNT_RATE { get; set; }

            /// <summary>
            /// 攻撃範囲画像
            /// </summary>
            public string RANGE_PATH { get; set; }

            /// <summary>
            /// ＨＰ値
            /// </summary>
            public int HP { get; set; }

            /// <summary>
            /// 攻撃値
            /// </summary>
            public int ATK { get; set; }

            /// <summary>
            /// 防御値
            /// </summary>
            public int DEF { get; set; }

            /// <summary>
            /// 絶衝値
            /// </summary>
            public int AIM { get; set; }

            /// <summary>
            /// 移動値
            /// </summary>
            public int MOV { get; set; }

            /// <summary>
            /// 敏捷値
            /// </summary>
            public int AGI { get; set; }

            /// <summary>
            /// 免疫値
            /// </summary>
            public int IMM { get; set; }

            /// <summary>
            /// 五行属性情報
            /// </summary>
            public Element ELEMENTAL { get; set; }

            /// <summary>
            /// ゲージ情報
            /// </summary>
            public ChargeInfo CHG { get; set; }

            /// <summary>
            /// スキル一覧
            /// </summary>
            public SkillInfo[] SKILL { get; set; }

            /// <summary>
            /// マス一覧
            /// </summary>
            public Mass[] MASS { get; set; }

            /// <summary>
            /// マス
            /// </summary>
            public class Mass
            {
                /// <summary>
                /// カテゴリ
                /// </summary>
                public int CATEGORY { get; set; }

                /// <summary>
                /// 藤呪紋のＣＮ
                /// </summary>
                public int PARTS_CN { get; set; }
            }
            #endregion
        }

        /// <summary>
        /// 武器情報
        /// </summary>
        public class WeaponInfo
        {
            #region Property

            /// <summary>
            /// 武器番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 派生元番号
            /// </summary>
            public int BASE_CN { get; set; }

            /// <summary>
            /// 武器レア度
            /// </summary>
            public int RARITY { get; set; }

            /// <summary>
            /// 武器範囲画像
            /// </summary>
            public string RANGE_PATH { get; set; }

            /// <summary>
            /// ＨＰ値
            /// </summary>
            public int HP { get; set; }

            /// <summary>
            /// 攻撃値
            /// </summary>
            public int ATK { get; set; }

            /// <summary>
            /// 防御値
            /// </summary>
            public int DEF { get; set; }

            /// <summary>
            /// 絶衝値
            /// </summary>
            public int AIM { get; set; }

            /// <summary>
            /// スキル一覧
            /// </summary>
            public SkillInfo[] SKILL { get; set; }

            #endregion
        }

        /// <summary>
        /// スキル情報
        /// </summary>
        public class SkillInfo
        {
            #region Property

            /// <summary>
            /// Ｃｎ番号
            /// </summary>
            public int CN { get; set; }

            #endregion
        }

        /// <summary>
        /// エーテル空間情報
        /// </summary>
        public class Ether
        {
            #region Property

            /// <summary>
            /// 設置魔人番号
            /// </summary>
            public int SETUP { get; set; }

            /// <summary>
            /// 再配置可否
            /// </summary>
            public int VISIBLE { get; set; }

            #endregion
        }

        /// <summary>
        /// ゲージ情報
        /// </summary>
        public class ChargeInfo
        {
            #region Property

            /// <summary>
            /// ゲージ最大値
            /// </summary>
            public int LIMIT { get; set; }

            /// <summary>
            /// ゲージ基本増加値
            /// </summary>
            public int SETUP { get; set; }

            /// <summary>
            /// 通常攻撃ダメージ割増率
            /// </summary>
            public int ATK_RATE { get; set; }

            #endregion
        }

        #endregion

        #region Function

        /// <summary>
        /// 敵用魔人情報を取得する
        /// </summary>
        /// <param name="cn">魔人番号</param>
        /// <returns></returns>
        public DemonInfo GetEnemyDemonInfo(int cn)
        {
            // Matching is by demon number CN. Returns null if no entry matches, and a null DEMON
            // array throws.
            return Array.Find<DemonInfo>(this.DEMON, i => i.CN == cn);
        }

        /// <summary>
        /// 敵用武器情報を取得する
        /// </summary>
        /// <param name="cn">武器番号</param>
        /// <returns></returns>
        public WeaponInfo GetEnemyWeaponInfo(int cn)
        {
            // Returns null if no entry matches, and a null WEAPON array throws.
            return Array.Find<WeaponInfo>(this.WEAPON, i=>i.CN==cn);
        }

        /// <summary>
        /// Jsonをパースして自クラスに格納する
        /// </summary>
        /// <param name="json">Jsonパーサインスタンス</param>
        public override ResponseBase Parse(JsonReader json)
        {
            return JsonMapper.ToObject<ResBattle>(json);
        }
        #endregion
    }
}
