/*
 * Sends deck/List with no body fields of its own. Validation, session handling and the response
 * hooks all come from ReqBase unchanged.
 */
using LitJson;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// デッキ一覧 リクエスト
    /// </summary>
	public class ReqDeckList : ReqBase
    {
        public ReqDeckList()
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
            return "deck/List";
        }
	}
}
