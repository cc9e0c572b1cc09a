/*
 * Debug request whose debug JSON carries a popup list that was set beforehand through
 * SetDebugPopup.
 */
using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
	public class ReqDbgPopupTest : ReqBase
    {
        private ResPopup popup;

        public ReqDbgPopupTest()
            : base()
        {
        }
        
        public void SetDebugPopup(ResPopup p)
        {
            this.popup = p;
        }
        
        /// <summary>
        /// Replaces the base output, so values from AddDebugParam are never sent. Without a popup
        /// it returns an empty string; otherwise it wraps the serialized LIST as {"POPUP": ...}.
        /// </summary>
        public override string GetDebugJson()
        {
            if (popup == null) {
                return string.Empty;
            }

            return "{\"POPUP\":" + LitJson.JsonMapper.ToJson(popup.LIST) + "}";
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
            return "dbg/PopupTest";
        }
	}
}
