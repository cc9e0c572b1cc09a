using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// ガチャ引き直すの リクエスト
    /// </summary>
	public class ReqGachaFixStep : ReqBase
    {
        public ReqGachaFixStep()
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
            // The request sends no fields of its own.
            return "gacha/FixStep";
        }
	}

    /// <summary>
    /// ガチャを引く リクエスト
    /// </summary>
	public class ReqGachaLot : ReqBase
    {
        public ReqGachaLot()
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
            // GACHA_COUNT is sent as given, without a range check.
            return "gacha/Lot";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// ガチャのオブジェクトCN
        /// </summary>
        public int GACHA_CN { get; set; }
        
        /// <summary>
        /// 利用アイテムCN
        /// </summary>
        public int USE_ITEM_CN { get; set; }
        
        /// <summary>
        /// 引く回数
        /// </summary>
        public int GACHA_COUNT { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // GACHA_CN をverifyしません
            // USE_ITEM_CN をverifyしません
            // GACHA_COUNT をverifyしません

            return true;
        }
	}

    /// <summary>
    /// ガチャの状態 リクエスト
    /// </summary>
	public class ReqGachaStatus : ReqBase
    {
        public ReqGachaStatus()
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
            // The request sends no fields of its own.
            return "gacha/Status";
        }
	}

    /// <summary>
    /// ガチャステップを引く リクエスト
    /// </summary>
	public class ReqGachaStepLot : ReqBase
    {
        public ReqGachaStepLot()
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
            // Sends the step CN together with the item used to pay.
            return "gacha/StepLot";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// ガチャステップのオブジェクトCN
        /// </summary>
        public int GACHASTEP_CN { get; set; }
        
        /// <summary>
        /// 利用アイテムCN
        /// </summary>
        public int USE_ITEM_CN { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // GACHASTEP_CN をverifyしません
            // USE_ITEM_CN をverifyしません

            return true;
        }
	}
}
