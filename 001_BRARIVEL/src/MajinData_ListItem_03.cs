/*
 * Fills the third row from a Majin, showing its maximum sighting as the range score and its power
 * as the attack score, with the plus and minus labels hidden.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_03 : MajinData_ListItem
{
    private Majin m_majin = null;

    public void Init(Majin majin)
    {
        m_majin = majin;

        GetScript<UILabel>("Lab_range/score_plus").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_range/score_mins").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_range/score").text = m_majin.MaxSighting.ToString();
        GetScript<UILabel>("Lab_attack/score_plus").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_attack/score_mins").gameObject.SetActive(false);
        GetScript<UILabel>("Lab_attack/score").text = m_majin.Power.ToString();
    }
}
