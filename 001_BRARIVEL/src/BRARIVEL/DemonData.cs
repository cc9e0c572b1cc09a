namespace BRARIVEL

{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using BRARIVEL.Net;
    using static BRARIVEL.Net.ResInventory;
    using BRARIVEL.Net.Master;
    using BRARIVEL.Net.Classes;
    using static GameDefine;

    /// <summary>
    /// 悪魔のステータスを取り扱うデータクラス.
    /// </summary>
    public class DemonData
    {
        /// <summary>
        /// Rarity CNs (MstRarity) above SSR (500).
        /// </summary>
        public enum RarityType
        {
            SSS = 600,
        }

        /// <summary>
        /// Filled only by the inventory-record constructor; demons built from a CN alone keep 0.
        /// </summary>
        public long EquipJunkID; //装備中ジャンクID
        public int Exp;
        ResInventory.Demon.List m_resData; //インベントリのデータ
        MstDemon.List m_mstData; // Masterのデータ
        MstRarity.List m_mstRarity;
        Family m_mstFamily;

        AttackData m_attackData;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="cn">種類ID(Concrete Number).</param>
        public DemonData ( int cn, int level = 1 )
        {
            // Init must run before UpdateParam, because UpdateParam sums whatever parts Init
            // placed in DemonPartsList.
            Init( cn, level );
            UpdateParam();
        }

        /// <summary>
        /// Builds from an inventory record. Level, experience, custody and equipped item come from
        /// the record, and the master data is looked up from its CN.
        /// </summary>
        public DemonData (ResInventory.Demon.List demon)
        {
            m_resData = demon;
            ID = demon.ID;
            Exp = demon.LEVEL.EXP;
            Custody = m_resData.CUSTODY != 0;
            EquipJunkID = m_resData.EQUIP_JUNK;

            // Init first fills the part slots from the master's default parts at the record's
            // level. The record's own parts below then overwrite those slots by category.
            Init( demon.CN, demon.LEVEL.LEVEL );

            // A record without MASS keeps the master's default parts.
            if( demon.MASS != null )
            {
                foreach( ResInventory.Demon.Mass mass in demon.MASS )
                {
                    // Each part replaces the slot of its own category, so a part in the record
                    // wins over the master default of that category.
                    UpdateParts( mass.PARTS_CN );
                }
            }

            // Stats are summed only after every part is in place; summing earlier would miss the
            // record's parts.
            UpdateParam();
        }

        /// <summary>
        /// Masterのデータ.
        /// </summary>
        public MstDemon.List MstData{ get { return m_mstData; } }
        /// <summary>
        /// レアリティーのデータ
        /// </summary>
        /// <value>The mst rarity.</value>
        public MstRarity.List MstRarity { get { return m_mstRarity; } }
        /// <summary>
        /// ファミリーのデータ
        /// </summary>
        public Family MstFamily { get { return m_mstFamily; } }

        /// <summary>
        /// サーバーのデータ
        /// </summary>
        public ResInventory.Demon.List ResData{ get { return m_resData; } }
        /// <summary>
        /// 悪魔の部位データ.
        /// </summary>
        public DemonPartsData[] DemonPartsList{ get; private set; }
        /// <summary>
        /// 悪魔のスキルデータ.
        /// </summary>
        public DemonSkillData[] DemonSkillList{ get; private set; }
        /// <summary>
        /// 悪魔の属性データ.
        /// </summary>
        public int[] ElementsList { get; private set; }
        /// <summary>
        /// ID.
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// 種類ID.
        /// </summary>
        public int CN { get; private set; }
        /// <summary>
        /// レベル.
        /// </summary>
        public int Level{ get; private set; }
        /// <summary>
        /// キャップ.
        /// </summary>
        /// <value>The level cap.</value>
        public int LevelCap {
            get {
                // Falls back to 40 when the master data is absent, the same default that
                // DemonPartsData uses for its cap.
                if( MstData == null )
                {
                    return 40;
                }

                return MstData.LEVEL.CAP_DEF;
            }
        }
        /// <summary>
        /// レベル.
        /// </summary>
        /// <value>The level.</value>
        public int Lv { get { return Level; } }
        /// <summary>
        /// HP値.
        /// </summary>
        public int HP{ get; private set; }
        /// <summary>
        /// 攻撃値.
        /// </summary>
        public int Power{ get; private set; }
        /// <summary>
        /// 防御値.
        /// </summary>
        public  int Armor{ get; private set; }
        /// <summary>
        /// 俊敏値.
        /// </summary>
        public int Speed{ get; private set; }
        /// <summary>
        /// 状態異常防御値.
        /// </summary>
        public int Immunity{ get; private set; }
        /// <summary>
        /// 移動値.
        /// </summary>
        public int MoveRange { get; private set; }
        /// <summary>
        /// 照準値.
        /// </summary>
        public int Aim{ get; private set; }
        /// <summary>
        /// カウンター値.
        /// </summary>
        public int Counter{ get; private set; }
        /// <summary>
        /// スキルチェンジ回数.
        /// </summary>
        public int ChgLimit{ get; private set; }
        /// <summary>
        /// スキルチェンジ攻撃力割合.
        /// </summary>
        public int ChgAtkRate{ get; private set; }
        /// <summary>
        /// 属性.
        /// </summary>
        public int Attribute { get; private set; }
        /// <summary>
        /// 属性値.
        /// </summary>
        public int Elements{ get; private set; }
        public bool IsEvolution { get; private set; }
        /// <summary>
        /// 預かり中かどうか.
        /// </summary>
        /// <value><c>true</c> if is care; otherwise, <c>false</c>.</value>
        public bool Custody { get; private set; }
        /// <summary>
        /// 名前.
        /// </summary>
        public string Name { get { if (m_mstData == null) { return string.Empty; } return m_mstData.NAME; } }
        /// <summary>
        /// 短くした名前.
        /// </summary>
        /// <value>The short name.</value>
        public string ShortName { get; private set; }
        /// <summary>
        /// 詳細.
        /// </summary>
        public string Detail { get { if (m_mstData == null) { return string.Empty; } return m_mstData.DETAIL.Replace("\\n", "\n"); } }
        /// <summary>
        /// コスト.
        /// </summary>
        /// <value>The cost.</value>
        public int Cost { get { return m_mstData.COST; } }

        /// <summary>
        /// Gets the rarity.
        /// </summary>
        /// <value>The rarity.</value>
        public int Rarity { get { return m_mstData.RARITY; } }
        /// <summary>
        /// Gets the attack range.
        /// </summary>
        /// <value>The attack range.</value>
        public SNodePos[] AttackRange { get { return m_attackData.RangeList.ToArray(); } }
        /// <summary>
        /// Gets the attack max range.
        /// </summary>
        /// <value>The attack max range.</value>
        public int AttackMaxRange { get { return m_attackData.MaxRange; } }
        /// <summary>
        /// アイコンのパス
        /// </summary>
        /// <value>The asset icon path.</value>
        public string AssetIconPath { get { return "Icon/Majin/"; } }
        /// <summary>
        /// アイコン画像名
        /// </summary>
        /// <value>The name of the asset icon.</value>
        public string AssetIconName { get { return m_mstData.ICON_PATH; } }
        /// <summary>
        /// 枠画像名
        /// </summary>
        /// <value>The name of the asset frame.</value>
        public string AssetFrameName { get { return "icon_rarity_" + Rarity.ToString( "d3" ); } }
        /// <summary>
        /// レアリティー名画像名
        /// </summary>
        /// <value>The name of the asset rarity.</value>
        public string AssetRarityName { get { return "icon_rarity_txt_" + Rarity.ToString( "d3" ); } }
        /// <summary>
        /// 属性画像名
        /// </summary>
        /// <value>The name of the asset element.</value>
        public string AssetElementName { get { return string.Format( "icon_element_{0}", Elements.ToString( "d2" ) ); } }
        /// <summary>
        /// 3Dモデルのファイル名
        /// </summary>
        /// <value>The name of the asset model.</value>
        public string AssetModelName { get { return string.Format( "icon_dev_majin_{0}", m_mstData.MODEL.ToString( "d2" ) ); } }
        /// <summary>
        /// モーションのパス名
        /// </summary>
        /// <value>The asset motion path.</value>
        public string AssetMotionPath 
        {
            get 
            {
                // Slot 1 holds the category-1 part, which AssetModelCategoryName maps to "body".
                // The motion folder follows that part's model directory.
                DemonPartsData p_base = DemonPartsList[1];
                if( p_base != null )
                {
                    return string.Format( "Majin/Motion/{0}", p_base.AssetDirectoryName );
                }
                else
                {                   
                    // 元の部位の取得
                    var tex_head = m_mstData.ICON_PATH.Replace( "icon_majin_", string.Empty );
                    // Without a body part, the name is rebuilt from the icon name minus its
                    // "icon_majin_" prefix plus the form name. For example, "icon_majin_0012" with
                    // form 2 gives "majin_0012_dog".
                    var head = string.Format( "majin_{0}_{1}", tex_head, AssetModelFormName );
                    return string.Format( "Majin/Motion/{0}", head );
                }
            } 
        }
        /// <summary>
        /// フォーム名
        /// </summary>
        /// <value>The name of the asset model form.</value>
        public string AssetModelFormName
        {
            get
            {
                // Forms outside 1 to 3 give an empty string, so any name built from it ends in a
                // bare "_".
                switch( Form )
                {
                case 1:
                    return "hum";
                case 2:
                    return "dog";
                case 3:
                    return "flight";
                default:
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 種族画像名
        /// </summary>
        /// <value>The name of the asset race.</value>
        public string AssetRaceName{ get { return string.Format( "icon_majin_tribe_{0}", Race.ToString( "d2" ) ); } }
        /// <summary>
        /// フォマ
        /// </summary>
        /// <value>The form.</value>
        public int Form{ get { return m_mstFamily.FORM; } }

        /// <summary>
        /// レベルテキスト.
        /// </summary>
        public string LevelText{ get { return string.Format( "Lv.{0}", Level.ToString() ); } }
        /// <summary>
        /// 照準テキスト.
        /// </summary>
        /// <value>The aim text.</value>
        public string AimText
        {
            get
            {

                string type = "AIM_MAJIN_";
                // Keys are tried in the order Localization returns them, and the first key whose
                // numeric suffix is at least Aim wins. The thresholds therefore need to come back
                // in ascending order.
                foreach( string key in Localization.GetAll( type ) )
                {
                    // int.Parse throws a FormatException if any matching key has a non-numeric
                    // suffix.
                    int num = int.Parse( key.Replace( type, string.Empty ) );
                    if( Aim <= num )
                    {
                        return Localization.Get( key );
                    }
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// カウンターテキスト.
        /// </summary>
        /// <value>The counter text.</value>
        public string CounterText { get { return Counter.ToString() + "%"; } }
        /// <summary>
        /// レアリティーテキスト.
        /// </summary>
        public string RarityText { 
            get { 
                if(m_mstRarity == null)
                {
                    return string.Empty;
                }
                return m_mstRarity.NAME;
            }
        }
        /// <summary>
        /// 種族ID.
        /// </summary>
        public int Race{ 
            get
            { 
                if( m_mstFamily == null )
                {
                    return 0;
                }
                return m_mstFamily.RACE; 
            }
        }
        /// <summary>
        /// 種族テキスト.
        /// </summary>
        /// <value>The race text.</value>
        public string RaceText{ get { return Localization.Get( "DEMON_RACE_NAME_" + Race.ToString("d3") ); } }
        /// <summary>
        /// フォームテキスト.
        /// </summary>
        /// <value>The form text.</value>
        public string FormText{ get { return Localization.Get( "DEMON_FORM_NAME_" + Form.ToString("d3") ); } }
        /// <summary>
        /// フォーム画像名.
        /// </summary>
        /// <value>The name of the asset form.</value>
        public string AssetFormName
        { 
            get
            { 
                // Forms 2 and 3 have their own icons; every other form, including 1, uses the
                // "_00" icon.
                if (Form == 2) {
                    return "icon_player_1_mj_1";
                } else if (Form == 3) {
                    return "icon_player_1_mj_2";
                } 

                return "icon_player_1_mj_00";
            }
        }
        /// <summary>
        /// 売却CN.
        /// </summary>
        /// <value>The vend CN.</value>
        public int VendCN{ get { return m_mstData.VEND; } }

        /// <summary>
        /// 経験値割合.
        /// </summary>
        /// <value>The exp rate.</value>
        public float ExpRate {
            get {
                // Progress through the current level as a fraction between that level's threshold
                // and the next one. For example, Exp 150 with thresholds 100 and 300 gives 50 /
                // 200 = 0.25.
                if( m_mstRarity == null ){ return 0.0f; }

                MstRarity.Level level = m_mstRarity.GetDemonDataFromLevel( Level );
                if( level == null ) { return 0.0f; }

                MstRarity.Level nextLevel = m_mstRarity.GetDemonDataFromLevel( Level + 1 ); // 次のレベルのExp取得
                // At the top of the table there is no next level, so progress reads 0 instead of
                // full.
                if( nextLevel == null ) { return 0.0f; }

                int nowLevelExp = Exp - level.EXP;
                int rangeExp = nextLevel.EXP - level.EXP;

                return ( (float)nowLevelExp / (float)rangeExp );
            }
        }
        /// <summary>
        /// 必要経験値.
        /// </summary>
        /// <value>The exp next.</value>
        public int ExpNext {
            get {
                if( m_mstRarity == null ){ return 0; }
                // At or above the current cap nothing more is needed, so this returns 0.
                if( Level >= LvLimit ) { return 0; }

                MstRarity.Level level = m_mstRarity.GetDemonDataFromLevel( Level + 1 );
                if( level == null ) { return 0; }

                // Experience still missing to reach the next level's threshold. For example, a
                // threshold of 300 with Exp 150 gives 150.
                return level.EXP - Exp;
            }
        }
        /// <summary>
        /// 経験値からのレベル.
        /// </summary>
        /// <value>The exp level.</value>
        public int ExpLevel {
            get {
                if( m_mstRarity == null ){ return 1; }
                // The level is looked up from the accumulated experience, not from the stored
                // Level, so the two can differ until UpdateLevel is called.
                MstRarity.Level level = m_mstRarity.GetDemonDataFromExp( Exp );
                if( level == null ) { return 1; }

                return level.LEVEL;
            }
        }
        /// <summary>
        /// 次のレベルに必要な経験値.
        /// </summary>
        /// <value>The exp limit.</value>
        public int ExpLimit {
            get {
                if( m_mstRarity == null ){ return 0; }
                // Total experience at the cap level, taken from LvLimit.
                MstRarity.Level level = m_mstRarity.GetDemonDataFromLevel( LvLimit );
                if( level == null ) { return 0; }

                return level.EXP;
            }
        }
        /// <summary>
        /// レベル上限.
        /// </summary>
        public int LvLimit
        {
            get
            {
                // The inventory cap, which can be raised by limit breaks, takes precedence over
                // the master default. The value is 1 when neither record exists.
                if( m_resData != null )
                {
                    return m_resData.LEVEL.CAP;
                }
                if( m_mstData != null )
                {
                    return m_mstData.LEVEL.CAP_DEF;
                }
                return 1;
            }
        }

        /// <summary>
        /// 限界突破の回数.
        /// </summary>
        /// <value>The limit break count.</value>
        public int LimitBreakCount {
            get {
                if( m_resData == null )
                {
                    return 0;
                }
                return m_resData.LEVEL.CAP_BREAK;
            }
        }

        /// <summary>
        /// 限界突破状態かどうか.
        /// </summary>
        /// <value><c>true</c> if is limit break; otherwise, <c>false</c>.</value>
        public bool IsLimitBreak {
            get {
                return LimitBreakCount > 0; 
            }
        }

        public bool IsNew {
            get {
                // New means the item was obtained at or after the local quest start time; with no
                // start time nothing counts as new.
                string startTime = BRARIVELApp.LocalQuestData.GetStartTime();
                if( string.IsNullOrEmpty( startTime ) )  return false;
                if( m_resData == null )  return false;
                // DateTimeOffset.Parse throws a FormatException if either time string cannot be
                // parsed.
                DateTimeOffset getTime = DateTimeOffset.Parse( m_resData.GET );
                TimeSpan dif = getTime.Subtract( DateTimeOffset.Parse( startTime ) );
                // An item obtained exactly at the start time has a zero difference and still
                // counts as new.
                if( dif < TimeSpan.Zero )  return false;

                return true;
            }
        }

        /// <summary>
        /// 悪魔のパーツがもっている能力値.
        /// </summary>
        public float[] DiagramParam
        {
            get
            {
                // Each stat is scaled into the range 0.2 to 1.0 against a reference from the level
                // definitions. For example, HP 500 against 1000 gives 0.5 * 0.8 + 0.2 = 0.6. A
                // stat above the reference goes past 1.0.
                return new float[]
                {
                    ( (float)HP / (float)LevelDefineManager.GetInt( "DemonDiagram_HP" ) * 0.8f + 0.2f ),
                    ( (float)Immunity / (float)LevelDefineManager.GetInt( "DemonDiagram_IMM" )  * 0.8f + 0.2f ),
                    ( (float)Armor / (float)LevelDefineManager.GetInt( "DemonDiagram_DEF" ) * 0.8f + 0.2f ),
                    ( (float)MoveRange / (float)LevelDefineManager.GetInt( "DemonDiagram_MOV" )  * 0.8f + 0.2f ),
                    ( (float)Power / (float)LevelDefineManager.GetInt( "DemonDiagram_ATK" ) * 0.8f + 0.2f ),
                    ( (float)Speed / (float)LevelDefineManager.GetInt( "DemonDiagram_AGI" )  * 0.8f + 0.2f )
                };
            }
        }

        /// <summary>
        /// 悪魔のパーツタイプ
        /// </summary>
        /// <value>The type.</value>
        public GameDefine.EMajinType Type
        { 
            get {
                // FORM is 1-based and the enum is 0-based, so form 1 maps to enum value 0.
                int i = (int)m_mstData.FORM - 1;
                return (GameDefine.EMajinType)i;
            }
        }

        public string Unit { get { return "体"; } }

        /// <summary>
        /// 悪魔の部位を持っているか
        /// </summary>
        /// <returns><c>true</c> if this instance has part the specified p; otherwise, <c>false</c>.</returns>
        /// <param name="p">部位.</param>
        public bool HasParts( EMajinPart p )
        {
            // Demons built from a CN alone have no inventory record and report no parts.
            if( m_resData == null || m_resData.MASS == null )
            {
                return false;
            }

            foreach( var mass in m_resData.MASS )
            {
                // EMajinPart is 0-based while CATEGORY is 1-based, hence the +1.
                if( mass.CATEGORY == (int)p + 1 )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 図鑑ID(ICON_PATHの末尾4文字)
        /// </summary>
        /// <value>The book I.</value>
        public int BookID{ 
            get {
                string path = m_mstData.ICON_PATH.Replace( "icon_majin_", string.Empty );
                // int.Parse throws if whatever remains after removing the prefix is not a plain
                // integer.
                return int.Parse( path );
            }
        }
        /// <summary>
        /// 初期化.
        /// </summary>
        void Init( int cn, int level = 1 )
        {
            CN = cn;
            Level = level;
            // The master record is looked up before the family and rarity lookups because both
            // read from it; Rarity reads m_mstData.
            m_mstData = MasterDataManager.SharedInstance.Cache.DEMON.GetListDataFromCN( CN );
            m_mstFamily = MasterDataManager.SharedInstance.Cache.DEMON.GetFamilyDataFromCN( m_mstData.FAMILY );
            m_mstRarity = MasterDataManager.SharedInstance.Cache.RARITY.GetListDataFromCN( Rarity );
            // Names over 7 characters keep their first 6 characters plus an ellipsis. For example,
            // a 10-character name becomes 6 characters plus "…", while a name of exactly 7
            // characters stays unchanged.
            if( Name.Length > 7 )
            {
                ShortName = Name.Remove( 6, Name.Length - 6 ) + "…";
            }
            else
            {
                ShortName = Name;
            }

            // Slots are indexed directly by part category, so every category must be below 16.
            // Slot 0 and unused categories stay null.
            DemonPartsList = new DemonPartsData[ 16 ];
            foreach( MstDemon.Mass demon in m_mstData.MASS )
            {
                // Default parts from the master, built at the current Level. The inventory
                // constructor may overwrite them afterwards.
                UpdateParts( demon.PARTS_CN );
            }
        }
        /// <summary>
        /// 悪魔の構成部位を作る.
        /// </summary>
        public void UpdateParts( int cn )
        {
            //部位データの初期化
            DemonPartsData p_data = new DemonPartsData( cn, Level, LevelCap );
            // A second part with the same category replaces the first in its slot.
            DemonPartsList[p_data.Category] = p_data;
            // The attribute of the most recently added part wins.
            Attribute = p_data.Attribute;
        }
        /// <summary>
        /// レベルの更新
        /// </summary>
        public void UpdateLevel ( int level )
        {
            // Parts are rescaled before UpdateParam sums them, so the totals reflect the new
            // level.
            Level = level;
            foreach( DemonPartsData p_data in DemonPartsList )
            {
                if( p_data == null )
                {
                    continue;
                }

                p_data.UpdateLevel( Level );
            }
            UpdateParam();
        }

        /// <summary>
        /// 預かり中更新.
        /// </summary>
        /// <param name="isCustody">If set to <c>true</c> is custody.</param>
        public void UpdateCustody( bool isCustody )
        {
            Custody = isCustody;
        }

        /// <summary>
        /// 悪魔のパラメータを作る.
        /// </summary>
        public void UpdateParam()
        {
            // Every total is reset first, so calling this repeatedly recomputes instead of
            // accumulating.
            List< DemonSkillData > skills = new List< DemonSkillData >();// スキルデータ
            //各パラメーターの初期化
            HP = 0;
            Immunity = 0;
            Armor = 0;
            MoveRange = 0;
            Power = 0;
            Speed = 0;
            Aim = 0;
            Counter = 0;
            ChgLimit = 0;
            ChgAtkRate = 0;

            // Seven element slots, matching the length of DemonPartsData.ElementsList, which this
            // loop indexes with the same j.
            ElementsList = new int[7];

            IsEvolution = false;
            foreach( DemonPartsData p_data in DemonPartsList )
            {
                if( p_data == null )
                {
                    continue;
                }

                // Each part recomputes its own stats at its own level before they are added.
                p_data.UpdateParam();

                // 値を足していく
                HP += p_data.HP;
                Immunity += p_data.Immunity;
                Armor += p_data.Armor;
                Power += p_data.Power;
                Speed += p_data.Speed;
                MoveRange += p_data.MoveRange;
                Aim += p_data.Aim;
                Counter += p_data.Counter;
                ChgLimit += p_data.ChgLimit;
                ChgAtkRate += p_data.ChgAtkRate;
                // Only parts that carry a skill contribute one; the skill list follows slot order.
                if (p_data.DemonSkillData != null) {
                    skills.Add(p_data.DemonSkillData);
                }
                // 属性
                for( int j = 0; j < ElementsList.Length; j++ )
                {
                    ElementsList[j] += p_data.ElementsList[j];
                }
                // 攻撃可能エリア
                if( !string.IsNullOrEmpty( p_data.MstData.ATK_RANGE_PATH ) )
                {
                    m_attackData = AttackManager.GetAttackDataFromName( p_data.MstData.ATK_RANGE_PATH );
                }

                MstDemon.Parts partsData = MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( p_data.CN );
                if( partsData != null )
                {
                    // The demon counts as evolved if any one of its parts has base-part data.
                    IsEvolution = true;
                }
            }

            // The element starts at 6 and moves to the first index whose total is strictly greater
            // than the current best. Ties keep the earlier winner, and all-equal totals leave 6.
            // For example, totals {0,3,0,3,0,0,0} give 1.
            Elements = 6;
            for( int j = 0; j < ElementsList.Length; j++ )
            {
                if( ElementsList[j] > ElementsList[Elements] )
                {
                    Elements = j;
                }
            }
            DemonSkillList = skills.ToArray();
        }

        // clone
        public DemonData Clone () {
            // Clones from the inventory record when there is one, so parts and experience are
            // rebuilt from it. Custody is copied separately because UpdateCustody may have changed
            // it since the record was read.
            if( ResData != null ) {
                DemonData cln = new DemonData( ResData );
                cln.UpdateCustody( Custody );
                return cln;
            }
            else {
                // Without a record only CN and Level carry over. Exp, ID and parts added through
                // UpdateParts are not copied.
                DemonData cln = new DemonData( CN, Level );
                cln.UpdateCustody( Custody );
                return cln;
            }
        }

    }
    /// <summary>
    /// 悪魔の1パーツを取り扱うデータ
    /// </summary>
    public class DemonPartsData
    {
        ResInventory.DemonParts.List m_resData; //インベントリのデータ
        MstDemon.Parts m_mstData; // Masterのデータ
        MstRarity.List m_mstRarity;
        Family m_mstFamily;

        /// <summary>
        /// サーバーのデータからコンストラクト
        /// </summary>
        /// <param name="data">Data.</param>
        public DemonPartsData (ResInventory.DemonParts.List data)
        {
            m_resData = data;
            ID = data.ID;
            Init( data.CN );
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cn">部位ID(ConcreteNumber).</param>
        public DemonPartsData (int cn, int level = 1, int levelCap = 40)
        {
            // levelCap defaults to 40, the same fallback as DemonData.LevelCap.
            Init( cn, level, levelCap );
        }

        /// <summary>
        /// MasterのDemonDataを返す
        /// </summary>
        /// <value>The data of the mst.</value>
        public MstDemon.Parts MstData { get { return m_mstData; } }
        /// <summary>
        /// ファミリーのデータを取る
        /// </summary>
        public Family MstFamily { get { return m_mstFamily; } }
        /// <summary>
        /// 悪魔の部位に付属しているスキルデータ.
        /// </summary>
        public DemonSkillData DemonSkillData{ get; private set; }
        /// <summary>
        /// 悪魔の属性データ.
        /// </summary>
        public int[] ElementsList { get; private set; }
        /// <summary>
        /// ID.
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// 種類ID.
        /// </summary>
        public int CN { get; private set; }
        /// <summary>
        /// レベル.
        /// </summary>
        public int Level{ get; private set; } 
        /// <summary>
        /// レベルキャップ
        /// </summary>
        /// <value>The level cap.</value>
        public int LevelCap { get; private set; }
        /// <summary>
        /// HP値.
        /// </summary>
        public int HP{ get; private set; }
        /// <summary>
        /// 攻撃値.
        /// </summary>
        public int Power{ get; private set; }
        /// <summary>
        /// 防御値.
        /// </summary>
        public  int Armor{ get; private set; }
        /// <summary>
        /// 俊敏値.
        /// </summary>
        public int Speed{ get; private set; }
        /// <summary>
        /// 状態異常防御値.
        /// </summary>
        public int Immunity{ get; private set; }
        /// <summary>
        /// 移動値.
        /// </summary>
        public int MoveRange { get; private set; }
        /// <summary>
        /// 照準値.
        /// </summary>
        public int Aim{ get; private set; }
        /// <summary>
        /// カウンター値.
        /// </summary>
        public int Counter { 
            get {
                return m_mstData.CNT_RATE; 
            }
        }
        /// <summary>
        /// スキル変化制限
        /// </summary>
        public int ChgLimit {
            get {
                if( m_mstData == null )
                {
                    return 0;
                }
                return m_mstData.CHG.LIMIT; 
            }
        }
        /// <summary>
        /// スキル変化の攻撃力の割合
        /// </summary>
        public int ChgAtkRate {
            get {
                if( m_mstData == null )
                {
                    return 0;
                }
                return m_mstData.CHG.ATK_RATE; 
            }
        }
        /// <summary>
        /// 属性
        /// </summary>
        public int Attribute { get; private set; }
        /// <summary>
        /// 属性値.
        /// </summary>
        public int Elements{ get; private set; }

        /// <summary>
        /// 悪魔名.
        /// </summary>
        public string Name { get { if( m_mstData == null) { return string.Empty; } return m_mstData.NAME; } }
        /// <summary>
        /// 悪魔の短縮名
        /// </summary>
        /// <value>The name of the short.</value>
        public string ShortName { get; private set; }
        /// <summary>
        /// 系統名
        /// </summary>
        public string FamilyName { get { if( MstFamily == null) { return string.Empty; } return MstFamily.NAME; } }
        /// <summary>
        /// パーツ名
        /// </summary>
        public string PartsName { 
            get {
                // 名前の空白を分割して、左右に名前が入っているのなら右だけ
                string[] texts = Name.Split( new char[]{ ' ', '　' } );
                // Splits on both the ASCII space and the ideographic space. When the name has two
                // or more words, only the second word is returned.
                if( texts.Length >= 2 )
                {
                    return texts[ 1 ];
                }
                else
                {
                    return Name;
                }
            } 
        }
        /// <summary>
        /// 詳細.
        /// </summary>
        public string Detail { get { if( m_mstData == null) { return string.Empty; } return m_mstData.DETAIL; } }
        /// <summary>
        /// カテゴリ.
        /// </summary>
        /// <value>The category.</value>
        public int Category { get { if( m_mstData == null) { return 0; } return m_mstData.CATEGORY; } }
        /// <summary>
        /// レアリティ.
        /// </summary>
        /// <value>The rarity.</value>
        public int Rarity{ get { if( m_mstData == null) { return 0; } return m_mstData.RARITY; } }
        /// <summary>
        /// スキルCN
        /// </summary>
        /// <value>The name of the skill value.</value>
        public int SkillCN{ get { if( m_mstData == null) { return 0; } return m_mstData.SKILL_CN; } }
        /// <summary>
        /// アイコンのパス
        /// </summary>
        /// <value>The asset icon path.</value>
        public string AssetIconPath { get { return "Icon/Majin/"; } }
        /// <summary>
        /// アイコン画像名
        /// </summary>
        /// <value>The name of the asset icon.</value>
        public string AssetIconName { get { return m_mstData.ICON_PATH; } }
        /// <summary>
        /// アイコン画像名
        /// </summary>
        /// <value>The name of the asset icon.</value>
        public string AssetPartsName { 
            get 
            {
                // Category is 1-based and the asset names are 0-based. For example, category 1
                // gives "icon_majin_parts_00".
                int id = Category - 1;// 部位名は0から
                return string.Format( "icon_majin_parts_{0}", id.ToString( "d2" ) ); 
            }
        }
        /// <summary>
        /// 枠画像名
        /// </summary>
        /// <value>The name of the asset frame.</value>
        public string AssetFrameName { get { return "icon_rarity_b_" + Rarity.ToString( "d3" ); } }
        /// <summary>
        /// レアリティー名画像名
        /// </summary>
        /// <value>The name of the asset rarity.</value>
        public string AssetRarityName { get { return "icon_rarity_txt_" + Rarity.ToString( "d3" ); } }
        /// <summary>
        /// パーツタイプ画像名
        /// </summary>
        /// <value>The name of the asset parts type.</value>
        public string AssetPartsTypeName
        {
            get
            {
                // For example, form 2 with category 3 gives "icon_02_02".
                int form = Form;
                int part = Category - 1; // 部位名は0から
                return string.Format( "icon_{0}_{1}", form.ToString( "d2" ), part.ToString( "d2" ) );
            }
        }
        /// <summary>
        /// 属性画像名
        /// </summary>
        /// <value>The name of the asset element.</value>
        public string AssetElementName { get { return string.Format( "icon_element_{0}", Elements.ToString( "d2" ) ); } }
        /// <summary>
        /// 3Dモデルのディレクトリ名
        /// </summary>
        /// <value>The asset directory name.</value>
        public string AssetDirectoryName
        { 
            get 
            {
                string ret = AssetModelName;
                // "_B_leg" and "_F_leg" are removed before "_leg". Done the other way round,
                // "_leg" would match first and leave a stray "_B" or "_F" in the directory name.
                ret = ret.Replace( "_L_arm", string.Empty );
                ret = ret.Replace( "_R_arm", string.Empty );
                ret = ret.Replace( "_B_leg", string.Empty );
                ret = ret.Replace( "_F_leg", string.Empty );
                ret = ret.Replace( "_body", string.Empty );
                ret = ret.Replace( "_wing", string.Empty );
                ret = ret.Replace( "_leg", string.Empty );
                return ret;
            } 
        }
        /// <summary>
        /// 3Dモデルのパス名
        /// </summary>
        /// <value>The asset model path.</value>
        public string AssetModelPath{ 
            get {
                string dir = AssetDirectoryName;
                return string.Format( "Majin/Model/{0}/{1}", dir, AssetModelName );
            }
        }
        /// <summary>
        /// 3Dモデルのファイル名
        /// </summary>
        /// <value>The name of the asset model.</value>
        public string AssetModelName{ get { return ModelPath; } }
        /// <summary>
        /// フォーム名
        /// </summary>
        /// <value>The name of the asset model form.</value>
        public string AssetModelFormName 
        {
            get
            {
                switch( Form )
                {
                case 1:
                    return "hum";
                case 2:
                    return "dog";
                case 3:
                    return "flight";
                default:
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 部位名.
        /// </summary>
        /// <value>The name of the asset model category.</value>
        public string AssetModelCategoryName{ 
            get {
                switch( Category )
                {
                case 1:
                    return "body";
                case 2:
                    return "R_arm";
                case 3:
                    return "L_arm";
                case 4:
                    return "leg";
                case 5:
                    return "F_leg";
                case 6:
                    return "B_leg";
                case 7:
                    return "wing";
                default:
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// レベルテキスト.
        /// </summary>
        public string LevelText{ get { return string.Format( "Lv.{0}", Level.ToString() ); } }
        /// <summary>
        /// レアリティーテキスト.
        /// </summary>
        public string RarityText { 
            get {
                if(m_mstRarity == null)
                {
                    return string.Empty;
                }
                return m_mstRarity.NAME;
            }
        }
        /// <summary>
        /// ファミリーID.
        /// </summary>
        public int Family
        { 
            get
            { 
                return m_mstData.FAMILY;
            }
        }
        /// <summary>
        /// フォームID.
        /// </summary>
        public int Form{ 
            get{ return m_mstFamily.FORM; }
        }
        /// <summary>
        /// 種族ID.
        /// </summary>
        public int Race{ 
            get
            { 
                if( m_mstFamily == null )
                {
                    return 0;
                }
                return m_mstFamily.RACE; 
            }
        }
        /// <summary>
        /// 種族テキスト.
        /// </summary>
        /// <value>The race text.</value>
        public string RaceText{ get { return Localization.Get( "DEMON_RACE_NAME_" + Race.ToString("d3") ); } }
        /// <summary>
        /// 売却CN.
        /// </summary>
        /// <value>The vend CN.</value>
        public int VendCN{ get { return m_mstData.VEND; } }
        /// <summary>
        /// 合成先CN.
        /// </summary>
        /// <value>The evolve CN.</value>
        public int EvolveCN{ get { return m_mstData.EVOLVE; } }
        /// <summary>
        /// 合成ポイントCN.
        /// </summary>
        /// <value>The evolve price CN.</value>
        public int EvolvePriceCN{ get { return m_mstData.EVOLVE_PRICE; } }
        /// <summary>
        /// 合成ポイント
        /// </summary>
        /// <value>The evolve price yen.</value>
        public int EvolvePriceYen{
            get {
                // Shows 0 until the evolution tutorial is cleared, and also when no price entry
                // exists.
                if( !TutorialController.IsClear( TutorialDefine.MajinEvolution ) )
                {
                    return 0;
                }

                MstPrice.Item data = MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN( EvolvePriceCN );
                if( data == null ){ return 0; }

                return data.COUNT;
            }
        }
        /// <summary>
        /// パーツタイプ名
        /// </summary>
        /// <value>The name of the parts type.</value>
        public string PartsTypeName{ get { return Localization.Get( "DEMON_PARTS_CATEGORY_NAME_" + Category.ToString("d3") ); } } 
        /// <summary>
        /// 3Dモデル名.
        /// </summary>
        /// <value>The model path.</value>
        public string ModelPath{ get { if( m_mstData == null) { return string.Empty; } return m_mstData.MODEL_PATH; } }

        public bool IsNew
        {
            get
            {
                string startTime = BRARIVELApp.LocalQuestData.GetStartTime();
                if( string.IsNullOrEmpty( startTime ) )  return false;
                if( m_resData == null )  return false;
                DateTimeOffset getTime = DateTimeOffset.Parse( m_resData.GET );
                TimeSpan dif = getTime.Subtract( DateTimeOffset.Parse( startTime ) );
                if( dif < TimeSpan.Zero )  return false;

                return true;
            }
        }

        /// <summary>
        /// 悪魔のパーツがもっている能力値.
        /// </summary>
        public float[] DiagramParam
        {
            get
            {
                return new float[]
                {
                    ( (float)HP / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_HP" ) * 0.8f + 0.2f ),
                    ( (float)Immunity / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_IMM" ) * 0.8f + 0.2f ),
                    ( (float)Armor / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_DEF" ) * 0.8f + 0.2f ),
                    ( (float)MoveRange / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_MOV" ) * 0.8f + 0.2f ),
                    ( (float)Power / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_ATK" ) * 0.8f + 0.2f ),
                    ( (float)Speed / (float)LevelDefineManager.GetInt( "DemonPartsDiagram_AGI" ) * 0.8f + 0.2f )
                };
            }
        }

        /// <summary>
        /// 進化ツリーがあるかどうか.
        /// </summary>
        /// <value><c>true</c> if is evolution tree; otherwise, <c>false</c>.</value>
        public bool IsEvolutionTree
        {
            get
            {
                // A part has an evolution tree if it has a recipe or if it is itself the base of
                // another part.
                if( m_mstData.RECIPE.Length > 0 )
                {
                    return true;
                }

                if( MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( CN ) != null )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public string Unit { get { return "個"; } }


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cn">PartsCN.</param>
        void Init( int cn, int level = 1, int levelCap = 40 )
        {
            CN = cn;
            Level = level;
            LevelCap = levelCap;
            m_mstData = MasterDataManager.SharedInstance.Cache.DEMON.GetPartsDataFromCN( CN );
            // Rarity and the family lookup read m_mstData, so the master lookup must come first.
            m_mstRarity = MasterDataManager.SharedInstance.Cache.RARITY.GetListDataFromCN( Rarity );
            m_mstFamily = MasterDataManager.SharedInstance.Cache.DEMON.GetFamilyDataFromCN( m_mstData.FAMILY );
            // Same shortening rule as DemonData: over 7 characters keeps 6 plus "…".
            if( Name.Length > 7 )
            {
                ShortName = Name.Remove( 6, Name.Length - 6 ) + "…";
            }
            else
            {
                ShortName = Name;
            }

            // スキルがセットされているかどうか.
            if( SkillCN != 0 )
            {
                this.DemonSkillData = new DemonSkillData( SkillCN );
            }
            // 属性
            ElementsList = new int[7];
            ElementsList[ 1 ] = m_mstData.ELEMENTAL.WOOD;
            ElementsList[ 2 ] = m_mstData.ELEMENTAL.FIRE;
            ElementsList[ 3 ] = m_mstData.ELEMENTAL.EARTH;
            ElementsList[ 4 ] = m_mstData.ELEMENTAL.METAL;
            ElementsList[ 5 ] = m_mstData.ELEMENTAL.WATER;

            // Same selection rule as DemonData.UpdateParam: start at 6, first strictly greater
            // total wins. A part with no element values therefore ends at 6.
            Elements = 6;
            for( int j = 0; j < ElementsList.Length; j++ )
            {
                if( ElementsList[j] > ElementsList[Elements] )
                {
                    Elements = j;
                }
            }

            // 属性
            Attribute = m_mstData.ATTR;

            // 現在のパラメーターを算出
            UpdateParam();
        }
        /// <summary>
        /// 現在のレベルを更新
        /// </summary>
        public void UpdateLevel( int level )
        {
            Level = level;
            // 現在のパラメーターを算出
            UpdateParam();
        }
        /// <summary>
        /// 悪魔のパラメータを更新
        /// </summary>
        public void UpdateParam()
        {
            // 数値を小数点を使った形に直していく
            HP = CalcParam( MstData.HP );

            Immunity = CalcParam( MstData.IMM );

            Armor = CalcParam( MstData.DEF );

            Power = CalcParam( MstData.ATK );

            Speed = CalcParam( MstData.AGI );

            MoveRange = CalcParam( MstData.MOV );

            // Aim interpolates between two plain values with the default curve of 1, which is
            // linear.
            Aim = CalcParam( MstData.AIM_MIN, MstData.AIM_MAX );
        }

        /// <summary>
        /// 悪魔のパラメータを計算する
        /// </summary>
        /// <returns>The param.</returns>
        /// <param name="min">最低攻撃値.</param>
        /// <param name="max">最大攻撃値.</param>
        public int CalcParam( int min, int max, int gcurve = 1 )
        {
            // Level 1 maps to 0 and the cap maps to 1, so level 1 yields min and the cap yields
            // max.
            var lvF = (float)Level - 1.0f;                        // レベルを小数に変換(2レベル目からスタートのため)
            int capI = LevelCap - 1;                          // キャップを算出
            // The result is truncated toward zero. For example, min 10, max 110, Level 20, cap 40
            // and curve 1 give 100 * 19/39 + 10 = 58.7, which becomes 58. A curve above 1 holds
            // values lower until near the cap.
            int val = (int)( ( max - min ) * Mathf.Pow( (lvF / (float)capI ), gcurve ) + min );
            return val;
        }

        public int CalcParam( MstDemon.Range range )
        {
            return CalcParam( range.MIN, range.MAX, range.GCURVE );
        }

        public int CalcParam( MstDemon.MoveRange range )
        {
            // The move range supplies its curve through GUMMA rather than GCURVE.
            return CalcParam( range.MIN, range.MAX, range.GUMMA );
        }

    }

    /// <summary>
    /// 悪魔のスキルを操作するクラス.
    /// </summary>
    public class DemonSkillData
    {
        Net.Classes.Skill m_mstData;

        /// <summary>
        /// Initializes a new instance of the <see cref="BRARIVEL.DemonSkillData"/> class.
        /// </summary>
        /// <param name="cn">Cn.</param>
        public DemonSkillData( int cn )
        {
            Init( cn );
        }

        /// <summary>
        /// スキルCN
        /// </summary>
        /// <value>The name of the skill value.</value>
        public int CN{ get; private set; }
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get { if( m_mstData == null ) { return string.Empty; } return m_mstData.NAME; } }
        /// <summary>
        /// 短い名前
        /// </summary>
        /// <value>The short name.</value>
        public string ShortName{ get; private set; }
        /// <summary>
        /// 詳細
        /// </summary>
        public string Detail { get { if( m_mstData == null ) { return string.Empty; } return m_mstData.DETAIL.Replace( "\\n", "\n" ); } }
        /// <summary>
        /// 初期化.
        /// </summary>
        void Init( int cn )
        {
            CN = cn;
            m_mstData = MasterDataManager.SharedInstance.Cache.DEMON.GetSkillDataFromCN( CN );
            // Skills use a different rule from demons and parts: over 7 characters keeps 7 plus
            // "...".
            if( Name.Length > 7 )
            {
                ShortName = Name.Remove( 7, Name.Length - 7 ) + "...";
            }
            else
            {
                ShortName = Name;
            }
        }
    }


}
