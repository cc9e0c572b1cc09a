/*
 * Declares base and sub part setters that leave the row unchanged.
 */
using UnityEngine;

using BRARIVEL;


public class MajinData_ListItem_Sub03 : MajinData_ListItem
{
    public void SetBaseParts(MajinParts parts)
    {

    }

    public void SetSubParts(MajinParts parts)
    {

    }
}
