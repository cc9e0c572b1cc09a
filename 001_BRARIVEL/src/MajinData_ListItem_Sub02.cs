/*
 * Provides a row showing a base part's attack. When the part has a weapon, it plots the range
 * cells of that weapon's attack and writes fixed counter and range texts; otherwise both texts
 * read as dashes. SetSubParts leaves the row unchanged.
 */
using UnityEngine;
using System;

using BRARIVEL;


public class MajinData_ListItem_Sub02 : MajinData_ListItem
{
    public GameObject AttackAreaRoot = null;

    MajinParts m_baseParts;

    public void SetBaseParts(MajinParts parts)
    {
        m_baseParts = parts;
        if (m_baseParts == null)
        {
            return;
        }

        if (m_baseParts.HasWeapons() == true)
        {
            Attack attack = Attack.GetAttackData(m_baseParts.Weapon.AttackID);

            // Uses the same 24-unit layout as MajinData_ListItem_02, with columns to the right and
            // rows downward.
            foreach (var node in attack.Range)
            {
                GameObject obj = InstantiatePrefab(AttackAreaRoot, "MajinData_ListItem_AttackArea");
                obj.transform.localPosition = new Vector3(node.column * 24, -node.row * 24, 0);
            }

            // These texts are constants and are not read from the part.
            GetScript<UILabel>("Lab_counter/score").text = "90%";
            GetScript<UILabel>("Lab_range/score").text = "3";
        }
        else
        {
            GetScript<UILabel>("Lab_counter/score").text = "－－－";
            GetScript<UILabel>("Lab_range/score").text = "－－－";
        }
    }

    public void SetSubParts(MajinParts parts)
    {

    }
}
