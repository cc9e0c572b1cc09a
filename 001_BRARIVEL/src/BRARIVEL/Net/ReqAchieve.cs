/*
 * Declares three achievement requests that differ only in API name and body: CollectReward and
 * List send no fields of their own, while Regist sends CN and PROGRESS. Each is serialized by
 * ReqBase.GetRequestJson, so its public properties form the request body.
 */
using LitJson;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// 実績報酬収集 リクエスト
    /// </summary>
	public class ReqAchieveCollectReward : ReqBase
    {
        public ReqAchieveCollectReward()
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
            // The returned name selects the endpoint; the other two classes follow the same
            // pattern with their own names.
            return "achieve/CollectReward";
        }
	}

    /// <summary>
    /// 実績一覧 リクエスト
    /// </summary>
	public class ReqAchieveList : ReqBase
    {
        public ReqAchieveList()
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
            return "achieve/List";
        }
	}

    /// <summary>
    /// 実績進捗記録 リクエスト
    /// </summary>
	public class ReqAchieveRegist : ReqBase
    {
        /// <summary>
        /// Construction sets nothing, so CN and PROGRESS stay 0 until assigned and are sent as 0.
        /// </summary>
        public ReqAchieveRegist()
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
            return "achieve/Regist";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 実績のオブジェクトCN
        /// </summary>
        public int CN { get; set; }
        
        /// <summary>
        /// 実績の登録進捗度
        /// </summary>
        public int PROGRESS { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // Only the base check runs, and the base returns true, so any CN and PROGRESS values
            // pass, including zero and negatives.
            if (!base.IsValid())
                return false;

            // CN をverifyしません
            // PROGRESS をverifyしません

            return true;
        }
	}
}
