/*
 * Holds one deck's number, name, placed demons and weapons, and trend. It can also report whether
 * a given demon or weapon entry is already in the deck, by matching its ID against the DEMON and
 * WEAPON arrays.
 */
using System;

namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Deck.
	/// </summary>
	public class Deck
	{
		public Deck() {}
		
		/// <summary>
		/// デッキ番号
		/// </summary>
		public int NO { get; set; }
		
		/// <summary>
		/// デッキ名称
		/// </summary>
		public string NAME { get; set; }
		
		/// <summary>
		/// デッキ仲魔情報
		/// </summary>
		public BRARIVEL.Net.Classes.Demon[] DEMON { get; set; }
		
		/// <summary>
		/// デッキ武器情報
		/// </summary>
		public BRARIVEL.Net.Classes.Weapon[] WEAPON { get; set; }
		
		/// <summary>
		/// デッキ属性情報
		/// </summary>
		public BRARIVEL.Net.Classes.Trend TREND { get; set; }
		
		/// <summary>
		/// Compares exact runtime types, so a subclass of DemonData or WeaponData matches neither
		/// branch and the method returns false. A null argument throws at GetType.
		/// </summary>
		public bool IsDeckJoin(object data)
		{
			if(data.GetType() == typeof(DemonData))
			{
				DemonData demonData = data as DemonData;
				BRARIVEL.Net.Classes.Demon deckDemon = GetDemonFromID(demonData.ID);
				if(deckDemon != null) 
				{
					return true;	
				}
			}
			
			if(data.GetType() == typeof(WeaponData))
			{
				WeaponData weaponData = data as WeaponData;
				BRARIVEL.Net.Classes.Weapon deckWeapon = GetWeaponFromID(weaponData.ID);
				if(deckWeapon != null)
				{
					return true;
				}
			}
			
			return false;
		}
	
		public BRARIVEL.Net.Classes.Demon GetDemonFromID(int id)
		{
			// Array.Find returns the first element whose ID equals id, or null when none does. It
			// throws when DEMON itself is null.
			BRARIVEL.Net.Classes.Demon deckDemon = System.Array.Find<BRARIVEL.Net.Classes.Demon>(DEMON,
				delegate(BRARIVEL.Net.Classes.Demon i) { return i.ID == id; });
			if(deckDemon == null)
			{
				return null;
			}
			return deckDemon;
		}
		
		public BRARIVEL.Net.Classes.Weapon GetWeaponFromID(int id)
		{
			// Same first-match lookup over WEAPON, with the same behaviour for a null array.
			BRARIVEL.Net.Classes.Weapon deckWeapon = System.Array.Find<BRARIVEL.Net.Classes.Weapon>(WEAPON,
				delegate(BRARIVEL.Net.Classes.Weapon i) { return i.ID == id; });
			if(deckWeapon == null)
			{
				return null;
			}
			return deckWeapon;
		}
	}
}
