/*
 * Sends user/CheckAccount with USER_ID and GUID, outside session handling. In its pre-apply hook
 * it strips the SESSION entry from the response.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using BradeRel.Unity;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// アカウント存在確認 リクエスト
    /// </summary>
	public class ReqUserCheckAccount : ReqBase
    {
        /// <summary>
        /// Both fields start at their defaults, 0 and null, and are sent that way if not set.
        /// </summary>
        public ReqUserCheckAccount()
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
            // Because SESSION is removed in the pre-apply hook, later handling of this response
            // sees no SESSION entry from this call.
            res.RemoveFromResult("SESSION");
            yield return null;
        }

        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            return "user/CheckAccount";
        }
        
        /// <summary>
        /// セッション管理からマスターファイル対象外
        /// </summary>
        /// <•returns></•returns>
        public override bool IsIgnoreSession()
        {
            // Opts out of session handling, as ReqEventList does, overriding the base default of
            // false.
            return true;
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// ユーザーのオブジェクトID
        /// </summary>
        public int USER_ID { get; set; }
        
        /// <summary>
        /// ユーザーの識別認証ID
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // Neither field is checked, so a null or empty GUID and a USER_ID of zero still pass.
            if (!base.IsValid())
                return false;

            // USER_ID をverifyしません
            // GUID をverifyしません

            return true;
        }
	}
}
