/*
 * Describes one family for a dictionary view: it rebuilds the DevelopTree maps, then marks the
 * family developed when a library weapon belongs to it.
 */
using System;
using BRARIVEL;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;
using static BRARIVEL.Net.NetworkManager;
using Weapon = BRARIVEL.Net.ResLibrary.Weapon;

public class WeaponDictionaryData : WeaponData
{
		public bool IsDeveloped;
		public int FamilyCN;
		
		public WeaponDictionaryData(Family item) : base(item.CN)
		{
				this.FamilyCN = item.CN;
				DevelopTree.SharedInstance.Init();
				Weapon weapon = null;
				if(ResponseCache.LIBRARY != null && ResponseCache.LIBRARY.WEAPON != null)
					weapon = Array.Find(ResponseCache.LIBRARY.WEAPON, (Weapon tmp) => item.CN == DevelopTree.SharedInstance.GetCNByFamilyCN(tmp.CN));
        // The first matching weapon supplies CN; with none, CN is 0 before Init.
        IsDeveloped = weapon != null;
        CN = weapon != null ? weapon.CN : 0;
        Init(CN);
		}
		
}
