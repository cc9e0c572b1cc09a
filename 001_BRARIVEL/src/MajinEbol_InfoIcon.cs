/*
 * Fills one majin info icon's portrait, rarity frame, name and level from a MajinParts record.
 */
using UnityEngine;

public class MajinEbol_InfoIcon : UIBase
{
    public MajinEbol_InfoIcon(){}

    /// <summary>Majin情報を親Objectへセットする</summary>
    public void Init (MajinParts parts) {
        //BookIdに合わせて鬼アイコンを変更
        int i = (parts.BookId < 201) ? parts.BookId : 1;
        // The id is padded to three digits, so id 5 gives icon_majin_005, and an id of 201 or more
        // shows 001.
        GetScript<UISprite>("icon" ).spriteName = "icon_majin_" + i.ToString("D3");
        GetScript<UISprite>("frame").spriteName = "icon_rarity_" + parts.Rarity.ToString("D2");
        GetScript<UILabel> ("Lab_name").text    = parts.Name;
        GetScript<UILabel> ("Lab_Lv").text       = "Lv." + parts.Lv.ToString();
    }
}
