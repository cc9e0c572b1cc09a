/*
 * Sends event/List with no body fields. Its only change from the ReqBase defaults is that it opts
 * out of session handling.
 */
using LitJson;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// イベント一覧 リクエスト
    /// </summary>
	public class ReqEventList : ReqBase
    {
        public ReqEventList()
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
            return "event/List";
        }
        
        /// <summary>
        /// セッション管理からマスターファイル対象外
        /// </summary>
        /// <•returns></•returns>
        public override bool IsIgnoreSession()
        {
            // Returns true, unlike the base default of false, so this request is treated as
            // outside session handling.
            return true;
        }
	}
}
