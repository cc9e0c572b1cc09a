/*
 * Sends benediction/Buy with BENEDICTION_CN and a USE object that lists the items spent, each by
 * ID in its JUNK array.
 */
using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// クエストクリア時の恩恵購入 リクエスト
    /// </summary>
	public class ReqBenedictionBuy : ReqBase
    {
        public ReqBenedictionBuy()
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
            return "benediction/Buy";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 購入する恩恵のCN
        /// </summary>
        public int BENEDICTION_CN { get; set; }
        
        /// <summary>
        /// 恩恵利用に必要なアイテム
        /// </summary>
        public BRARIVEL.Net.Classes.Benediction.Use USE { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // Nothing is checked beyond the base, which returns true, so a null USE or any CN is
            // accepted and serialized as given.
            if (!base.IsValid())
                return false;

            // BENEDICTION_CN をverifyしません
            // USE をverifyしません

            return true;
        }
	}
}
