/*
 * Region codes with explicit values, and matching flags where each region owns one bit so several
 * combine with bitwise OR.
 */
using System;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;


/// <summary>Options define selection criteria for the PhotonRegionList class</summary>
public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 5,
    none = 4
}

[Flags]
public enum CloudRegionFlag
{
    eu = 0x1 << 0, // 1
    us = 0x1 << 1, // 2;  
    asia = 0x1 << 2, // 4
    jp = 0x1 << 3, // 8
    au = 0x1 << 4, // 16
}
