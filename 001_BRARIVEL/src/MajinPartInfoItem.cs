/*
 * Fills a parts row with the part's name, level over level cap and cost, plus its weapon's attack
 * power and maximum range.
 */
using UnityEngine;

public class MajinPartInfoItem : MonoBehaviour 
{
	
	public UILabel		m_labName;
	public UILabel		m_labLv;
	public UILabel		m_labCost;
	public UILabel		m_labPower;
	public UILabel		m_labRange;
    
    public void SetPartInfo(MajinParts part)
    {
        m_labName.text = part.Name;
        // Level 3 of a cap of 10 shows "3/10".
        m_labLv.text = part.Lv.ToString() + "/" + part.LvLimit.ToString();
        m_labCost.text = part.Cost.ToString();
        if (part.Weapon != null) {
            var atk = Attack.GetAttackData(part.Weapon.AttackID);
            m_labPower.text = atk.Power.ToString();
            m_labRange.text = atk.MaxRange.ToString();
        } else {
            m_labPower.text = "-";
            m_labRange.text = "-";
        }
    }
}
