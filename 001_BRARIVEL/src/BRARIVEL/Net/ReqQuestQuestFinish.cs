/*
 * Sends quest/QuestFinish with QUEST_CN. Once the response arrives, it records that quest as the
 * user's most recently cleared mission.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// クエストクリア リクエスト
    /// </summary>
	public class ReqQuestQuestFinish : ReqBase
    {
        public ReqQuestQuestFinish()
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
            // The mission is built from this request's QUEST_CN, not from the response, so it
            // reflects whatever quest the caller sent.
            MissionInfo mi = new MissionInfo ();
            mi.SetFrom (this.QUEST_CN);
            // With no UserData loaded, the mission is built but dropped, and the hook still
            // completes normally.
            if (BRARIVELApp.UserData != null) {
                BRARIVELApp.UserData.RecentClearedMission = mi;
            }

            yield return null;
        }

        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            return "quest/QuestFinish";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// クエストのオブジェクトCN
        /// </summary>
        public int QUEST_CN { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // QUEST_CN is not range-checked, so zero is sent as is.
            if (!base.IsValid())
                return false;

            // QUEST_CN をverifyしません

            return true;
        }
	}
}
