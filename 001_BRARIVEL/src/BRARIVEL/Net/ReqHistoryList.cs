/*
 * Sends history/List with no body fields, keeping the ReqBase defaults for validation, session
 * handling, the response hook and the finish event.
 */
using LitJson;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// 報告対象一覧 リクエスト
    /// </summary>
	public class ReqHistoryList : ReqBase
    {
        public ReqHistoryList()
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
            return "history/List";
        }
	}
}
