using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// シリアルコード入力 リクエスト
    /// </summary>
	public class ReqCampaignSerialcodeInput : ReqBase
    {
        public ReqCampaignSerialcodeInput()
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
            // Sends both CID and SERIAL as strings.
            return "campaign/SerialcodeInput";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// キャンペーンのオブジェクトID
        /// </summary>
        public string CID { get; set; }
        
        /// <summary>
        /// シリアル情報
        /// </summary>
        public string SERIAL { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // CID をverifyしません
            // SERIAL をverifyしません

            return true;
        }
	}
}
