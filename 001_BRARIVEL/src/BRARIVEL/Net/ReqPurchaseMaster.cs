/*
 * Sends purchase/Master with PURCHASE_PLATFORM. When the response arrives, its pre-apply hook
 * hands the PURCHASE entry to PurchaseData.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// マスターデータ（アプリ用課金単価マスタ）リクエスト
    /// </summary>
	public class ReqPurchaseMaster : ReqBase
    {
        public ReqPurchaseMaster()
            : base()
        {
        }
        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// 事前データ反映イベント
        /// </summary>
        public override System.Collections.IEnumerator OnPreApplyResponseDataToLocal(NetworkResponse res)
        {
            // The as cast gives null when the entry is missing or of another type, and that null
            // is still passed to PurchaseData.Set. yield break ends the coroutine without the
            // one-step yield the base version has.
            PurchaseData.Set(res.GetData("PURCHASE") as ResPurchase);
            yield break;
        }

        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            return "purchase/Master";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 課金プラットフォーム
        /// </summary>
        public int PURCHASE_PLATFORM { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // Any platform value passes, since only the base check runs.
            if (!base.IsValid())
                return false;

            // PURCHASE_PLATFORM をverifyしません

            return true;
        }
	}
}
