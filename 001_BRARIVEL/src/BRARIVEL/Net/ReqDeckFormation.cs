using LitJson;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// デッキ編成 リクエスト
    /// </summary>
	public class ReqDeckFormation : ReqBase
    {
        public ReqDeckFormation()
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
            // Sends the deck list together with the demon and weapon part equipment lists.
            return "deck/Formation";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// デッキ情報
        /// </summary>
        public BRARIVEL.Net.Classes.Deck[] LIST { get; set; }
        
        /// <summary>
        /// 仲魔別パーツオブジェクト装備情報
        /// </summary>
        public BRARIVEL.Net.Classes.EquipDemon[] EQUIP_DEMON { get; set; }
        
        /// <summary>
        /// 武器別パーツオブジェクト装備情報
        /// </summary>
        public BRARIVEL.Net.Classes.EquipWeapon[] EQUIP_WEAPON { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // LIST をverifyしません
            // EQUIP_DEMON をverifyしません
            // EQUIP_WEAPON をverifyしません

            return true;
        }
	}
}
