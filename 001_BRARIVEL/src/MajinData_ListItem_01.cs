/*
 * Fills the first majin data row from a DemonData with its name, level, cost, text rarity icon,
 * ether sprites scaled to the cost, and stat diagram.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_01 : MajinData_ListItem
{


    public void Init(DemonData demon)
    {
        GetScript<UILabel>("Lab_name").text = demon.Name;
        GetScript<UILabel>("Lab_Lv").text = string.Format("Lv.{0}", demon.Level);
        GetScript<UILabel>("Lab_cost/score").text = demon.Cost.ToString();
        // Unlike IconStringMaker's text rarity name, this formats Rarity without adding one.
        GetScript<UISprite>("Rarity").spriteName = string.Format("icon_rarity_txt_{0}", demon.Rarity.ToString("d2"));

        // Starts at 1, so cost 3 adds two copies of the template sprite and cost 1 or less adds
        // none.
        for (int i = 1; i < demon.Cost; i++)
        {
            InstantiatePrefab(
                GetScript<UIGrid>("Lab_ether/Grid").gameObject,
                GetScript<UISprite>("Grid/Sprite").gameObject
                );
        }
        // Asks the grid to lay out the added sprites on its next update.
        GetScript<UIGrid>("Lab_ether/Grid").repositionNow = true;

        GetScript<DiagramGenerater>("Diagram").SetParam(demon.DiagramParam);
    }
}
