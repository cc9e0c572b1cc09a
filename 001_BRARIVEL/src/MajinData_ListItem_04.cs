/*
 * Declares Init overloads for a Majin or a MajinParts that leave the row unchanged.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_04 : MajinData_ListItem
{
    public void Init(Majin majin)
    {

    }
    public void Init(MajinParts parts)
    {

    }
}
