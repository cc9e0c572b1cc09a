/*
 * Provides a row for comparing two majin parts. SetBaseParts writes the base part's diagram and
 * six maximum stats, and SetSubParts draws the other part into a second diagram.
 * MajinData_ScrollViewSub calls SetBaseParts when it creates the row and SetSubParts when a sub
 * part is set.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_Sub01 : MajinData_ListItem
{
    public GameObject StatusRoot = null;
    public GameObject NumberRoot = null;

    MajinParts m_baseParts;
    MajinParts m_subParts;

    public void SetBaseParts(MajinParts parts)
    {
        m_baseParts = parts;
        // A null base part leaves the labels and diagram as they were.
        if (m_baseParts == null)
        {
            return;
        }
        GetScript<DiagramGenerater>("Diagram00").SetParam(m_baseParts.DiagramParam);
        GetScript<UILabel>("score_01").text = m_baseParts.MaxHP.ToString();
        GetScript<UILabel>("score_02").text = m_baseParts.MaxImmunity.ToString();
        GetScript<UILabel>("score_03").text = m_baseParts.MaxArmor.ToString();
        GetScript<UILabel>("score_04").text = m_baseParts.MaxMoveRange.ToString();
        GetScript<UILabel>("score_05").text = m_baseParts.Power.ToString();
        GetScript<UILabel>("score_06").text = m_baseParts.MaxSpeed.ToString();
    }

    public void SetSubParts(MajinParts parts)
    {
        m_subParts = parts;
        GetScript<DiagramGenerater>("Diagram").ClearParam();
        // Unlike SetBaseParts, this has no null check, so parts must not be null.
        GetScript<DiagramGenerater>("Diagram").SetParam(m_subParts.DiagramParam);
    }

    /// <summary>
    /// The row starts with the status view visible and the number view hidden.
    /// </summary>
    void Start()
    {
        StatusRoot.gameObject.SetActive(true);
        NumberRoot.gameObject.SetActive(false);
    }
}
