using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// 戦闘 逃げる リクエスト
    /// </summary>
	public class ReqIndepBattleEscape : ReqBase
    {
        public ReqIndepBattleEscape()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // ESCAPE is serialized along with the rest of the request; per its own comment it is
            // null except on failure.
            return "indep/BattleEscape";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }
        
        /// <summary>
        /// 失敗時の場合のみ返却する
        /// </summary>
        public BRARIVEL.Net.Classes.Indep.Escape ESCAPE { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません
            // ESCAPE をverifyしません

            return true;
        }
	}

    /// <summary>
    /// 戦闘 完了 リクエスト
    /// </summary>
	public class ReqIndepBattleFinish : ReqBase
    {
        public ReqIndepBattleFinish()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Carries the full battle result: use, broken weapons, drops and defeats.
            return "indep/BattleFinish";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }
        
        /// <summary>
        /// 使用したアイテムやパーツ情報
        /// </summary>
        public BRARIVEL.Net.Classes.Quest.ItemUse USE { get; set; }
        
        /// <summary>
        /// 破損する武器の配置情報
        /// </summary>
        public BRARIVEL.Net.Classes.Quest.Broken BROKEN { get; set; }
        
        /// <summary>
        /// ドロップアイテム情報
        /// </summary>
        public BRARIVEL.Net.Classes.Quest.DropInfo DROP { get; set; }
        
        /// <summary>
        /// 敵の討伐情報
        /// </summary>
        public BRARIVEL.Net.Classes.Indep.Defeat DEFEAT { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません
            // USE をverifyしません
            // BROKEN をverifyしません
            // DROP をverifyしません
            // DEFEAT をverifyしません

            return true;
        }
	}

    /// <summary>
    /// 戦闘 離脱 リクエスト
    /// </summary>
	public class ReqIndepBattleGiveUp : ReqBase
    {
        public ReqIndepBattleGiveUp()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Carries the same data as BattleFinish except the drop data.
            return "indep/BattleGiveUp";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }
        
        /// <summary>
        /// 使用したアイテムやパーツ情報
        /// </summary>
        public BRARIVEL.Net.Classes.Quest.ItemUse USE { get; set; }
        
        /// <summary>
        /// 破損する武器の配置情報
        /// </summary>
        public BRARIVEL.Net.Classes.Quest.Broken BROKEN { get; set; }
        
        /// <summary>
        /// 敵の討伐情報
        /// </summary>
        public BRARIVEL.Net.Classes.Indep.Defeat DEFEAT { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません
            // USE をverifyしません
            // BROKEN をverifyしません
            // DEFEAT をverifyしません

            return true;
        }
	}

    /// <summary>
    /// 戦闘 開始 リクエスト
    /// </summary>
	public class ReqIndepBattleStart : ReqBase
    {
        public ReqIndepBattleStart()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // DECK_NO selects the deck used for this battle.
            return "indep/BattleStart";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }
        
        /// <summary>
        /// デッキのオブジェクトNO
        /// </summary>
        public int DECK_NO { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません
            // DECK_NO をverifyしません

            return true;
        }
	}

    /// <summary>
    /// ロケーション 完了 リクエスト
    /// </summary>
	public class ReqIndepLocationFinish : ReqBase
    {
        public ReqIndepLocationFinish()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Identifies the location by quest CN together with location number.
            return "indep/LocationFinish";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません

            return true;
        }
	}

    /// <summary>
    /// ロケーション 開始 リクエスト
    /// </summary>
	public class ReqIndepLocationStart : ReqBase
    {
        public ReqIndepLocationStart()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Identifies the location by quest CN together with location number.
            return "indep/LocationStart";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }
        
        /// <summary>
        /// ロケーションのオブジェクトNO
        /// </summary>
        public int LOCATION_NO { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません
            // LOCATION_NO をverifyしません

            return true;
        }
	}
}
