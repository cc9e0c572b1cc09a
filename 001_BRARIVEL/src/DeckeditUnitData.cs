/*
 * Wraps one edit-screen unit of an untyped data object together with its deck slot and node
 * position, offering exact-type checks and typed accessors. Update refreshes a weapon from the
 * inventory, and Clone gives callers a separate wrapper they can reposition.
 */
using UnityEngine;
using Photon;

public class DeckeditUnitData
{
    public int DeckIndex = -1;
    public int NodeIndex = -1;
    public long EquipJunkID = 0;

    private object m_unit = null; // ItemData or JunkData or WeaponData or DemonData

    public DeckeditUnitData(object unit)
    {
        this.m_unit = unit;
        this.DeckIndex = -1;
        this.NodeIndex = -1;
    }

    public object UnitData{
        get{
            return this.m_unit;
        }
    }

    public bool IsItemData
    {
        get
        {
            if(this.m_unit == null){ return false; }
            // The type match is exact, so a subclass instance reports false here while the
            // ItemData accessor, which uses as, still returns it.
            return this.m_unit.GetType() == typeof(BRARIVEL.ItemData); 
        }
    }

    public bool IsJunkData
    {
        get
        {
            if (this.m_unit == null) { return false; }
            return this.m_unit.GetType() == typeof(BRARIVEL.JunkData); 
        }
    }

    public bool IsDemonData
    {
        get
        {
            if (this.m_unit == null) { return false; }
            return this.m_unit.GetType() == typeof(BRARIVEL.DemonData); 
        }
    }

    public bool IsWeaponData
    {
        get
        {
            if (this.m_unit == null) { return false; }
            return this.m_unit.GetType() == typeof(BRARIVEL.WeaponData); 
        }
    }

    public BRARIVEL.ItemData ItemData { get { return m_unit as BRARIVEL.ItemData; } }
    public BRARIVEL.JunkData JunkData { get { return m_unit as BRARIVEL.JunkData; } }
    public BRARIVEL.DemonData DemonData { get { return m_unit as BRARIVEL.DemonData; } }
    public BRARIVEL.WeaponData WeaponData { get { return m_unit as BRARIVEL.WeaponData; } }

    public void Update()
    {
        if(this.IsWeaponData == true){
            // Replaces the held weapon with the inventory's current entry for the same ID.
            this.m_unit = BRARIVELApp.InventoryData.GetWeaponDataFromID(this.WeaponData.ID);
        }
    }

    public DeckeditUnitData Clone()
    {
        // Copies DeckIndex and NodeIndex but shares the same unit object. EquipJunkID is left at 0
        // in the copy.
        return new DeckeditUnitData(this.m_unit){ DeckIndex = this.DeckIndex, NodeIndex = this.NodeIndex };
    }   
}
