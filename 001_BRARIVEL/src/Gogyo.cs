/*
 * Shows a weapon's attack element: attr picks one of five element labels. The element's power is
 * stored offset by 100 and shown minus 100, together with a one-to-three tier sprite set. All
 * other elements are reset to 0, and the no-element icon shows when the power is exactly 100.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public class Gogyo : UIBase
{
    public void Init(WeaponData w)
    {
        int attr = w.AttackElement;
        int attrParam = w.AttackElementPower;
        string[] attrLabels = new string[]{"Lab_01_Moku", "Lab_02_Ka", "Lab_03_Do", "Lab_04_Kin", "Lab_05_Sui"};

        // This text is overwritten by SetElementsParam at the end of Init.
        GetScript<UILabel>(attrLabels[attr]).text = attrParam.ToString();

        for (int i = 0; i < attrLabels.Length; i++)
        {
            foreach(var u in GetScript<UILabel>(attrLabels[i]).gameObject.GetComponentsInChildren<UISprite>(true))
            {
                u.transform.gameObject.SetActive(false);
            }
        }

        // 属性を持っていないとき
        GetScript<UISprite>("00_none/icon").spriteName = "icon_element_06";
        // 00_none shows only when the power is exactly 100.
        GetScript<Transform>("00_none").gameObject.SetActive((attrParam - 100) == 0);

        for (int i = 0; i < attrLabels.Length; i++)
        {
            // Every element is reset first, so only attr's label can end with a non-zero value.
            SetElementsParam(attrLabels[i], 0);
        }

        SetElementsParam(attrLabels[attr], attrParam);
    }
    
    private void SetElementsParam(string label, int param)
    {
        // Power 100 is the zero point; lower values show as 0.
        var num = param - 100;
        if(num < 0)
        {
            num = 0;
        }
        GetScript<UILabel>(label).text = num.ToString();

        for (int i = 1; i <= 3; i++)
        {
            var prt = GetScript<UISprite>(string.Format("{0}_set/{1}", label, i.ToString("d2")));
            prt.transform.gameObject.SetActive(false);
        }

        // Below 1, the three tier sets stay hidden.
        if(num < 1)
        {
            return;
        }
        
        // Tiers follow the shown value: 1 to 99 uses set 01, 100 to 199 set 02, and 200 or more
        // set 03. Example: power 250 shows 150 and uses tier 02.
        if(num >= 1 && num < 100)
        {
            GetScript<UISprite>(label + "_set/01").gameObject.SetActive(true);
            foreach (Transform child in GetScript<UISprite>(label + "_set/01").transform)
            {
                child.gameObject.SetActive(true);
            }
        }
        else if(num >= 100 && num < 200)
        {
            GetScript<UISprite>(label + "_set/02").gameObject.SetActive(true);
            foreach (Transform child in GetScript<UISprite>(label + "_set/02").transform)
            {
                child.gameObject.SetActive(true);
            }
        }
        else
        {
            GetScript<UISprite>(label + "_set/03").gameObject.SetActive(true);
            foreach (Transform child in GetScript<UISprite>(label + "_set/03").transform)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
