/*
 * Sends pvp/BattleStart with the USER list and keeps the POPUP entry of the response, so
 * GetPopupJson can return it afterwards as JSON.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// PvPバトル開始 リクエスト
    /// </summary>
	public class ReqPvpBattleStart : ReqBase
    {
        /// <summary>
        /// Null until OnPreApplyResponseDataToLocal runs. It stays null after that when the
        /// response has no ResPopup under POPUP.
        /// </summary>
        private ResPopup popup;

        public ReqPvpBattleStart()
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
            popup = res.GetData("POPUP") as ResPopup;
			yield break;
        }

        /// <summary>
        /// Before the response hook has run, or when there is no popup, this returns an empty
        /// string. Otherwise the popup's LIST is wrapped as {"POPUP": ...}, the same shape
        /// ReqDbgPopupTest produces.
        /// </summary>
        public string GetPopupJson()
        {
            if (popup == null) {
                return string.Empty;
            }

            return "{\"POPUP\":" + LitJson.JsonMapper.ToJson(popup.LIST) + "}";
        }


        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            return "pvp/BattleStart";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// ユーザー情報
        /// </summary>
        public BRARIVEL.Net.Classes.PvP.User[] USER { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // USER をverifyしません

            return true;
        }
	}
}
