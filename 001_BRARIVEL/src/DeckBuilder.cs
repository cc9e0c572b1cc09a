/*
 * Holds the player's full collections of majin and weapons together with the array of decks they
 * are placed into, and keeps the two in step: removal goes through every deck before an item
 * leaves its collection. Items are identified by Acquisition, one number sequence shared by both
 * kinds, which AddMajin and AddWeapons extend by one past the current maximum, while the
 * ConvertAll methods rebuild a whole collection from ids. The other members answer queries on this
 * state: deck membership, copies of a weapon, a total-cost check, per-stat comparison colours
 * against one selected item, and in-place sorting by a chosen key. deckArray must be assigned
 * before IsInDeck or the Remove methods run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System;

// デッキを管理するクラス
public class DeckBuilder
{
		// マジンとウエポン合わせて最大数
		private const  int MAJIN_MAX = 15;		
		private const  int WEAPON_MAX = 14;	

		// デッキ一覧
		private Deck[] m_deckArray;

		// 現在デッキに置けるコストの最大値
		public static readonly int DECK_MAX_COST = 90;
		// 現在デッキに置けるマジンの最大数
		public static readonly int DECK_MAX_NUMBER = 15; 

		// 全てのウエポンリスト
		private List<PlayerWeapons> m_allWeaponList = new List<PlayerWeapons> ();
		/// <summary>
		/// Returns the live list, so changes made through it alter the builder's own collection;
		/// majinList below returns a copy instead.
		/// </summary>
		public List<PlayerWeapons> weaponList {
				get { return m_allWeaponList; }
		}

		// 全てのマジンリスト
		private List<Majin> m_allMajinList = new List<Majin> ();
		/// <summary>
		/// A new list is built on each read, so adding to or removing from the result leaves
		/// m_allMajinList unchanged; use the Add and Remove methods for that.
		/// </summary>
		public List<Majin> majinList {
				get { return new List<Majin> (m_allMajinList); }
		}

		// デッキ
		public Deck[] deckArray {
				get { return m_deckArray; }
				// Stores the caller's array itself; IsInDeck and the Remove methods walk it, and a
				// null array makes their foreach throw.
				set {
						m_deckArray = value;
				}
		}

		// ウエポンがデッキに設置されているか
		public bool IsInDeck (PlayerWeapons pw)
		{
				// Membership is tested by Acquisition rather than by object identity, so any deck
				// entry carrying the same acquisition number counts; the search returns on the
				// first deck that has it.
				foreach (Deck d in m_deckArray) {
						if (null != d.Find (pw.Acquisition)) {
								return true;
						}
				}
				return false;
		}

		// マジンがデッキに設置されているか
		public bool IsInDeck (Majin m)
		{
				foreach (Deck d in m_deckArray) {
						if (null != d.Find (m.Acquisition)) {
								return true;
						}
				}
				return false;
		}

		// 対象のウエポンのストック数の取得
		public int GetWeaponNumber (Weapons w)
		{
				int returnVal = 0;
				foreach (PlayerWeapons p in m_allWeaponList) {
						// Counts owned copies that match on both level and picture-book number;
						// three owned copies of one weapon, two at Lv 1 and one at Lv 2, give 2
						// for a Lv 1 query.
						if (p.Lv == w.Lv && p.PictureBookNumber == w.PictureBookNumber) {
								returnVal++;
						}
				}
				return returnVal;
		}

		// ウエポンの削除
		public void RemoveWeapons (List<int> weponsIndexList)
		{
				// Sorting then reversing visits indices from highest to lowest, so each RemoveAt
				// leaves the remaining lower indices pointing at the same items; with [1, 3] taken
				// in ascending order, removing 1 first would shift the old item 3 to index 2. Both
				// calls reorder the caller's list in place.
				weponsIndexList.Sort ();
				weponsIndexList.Reverse ();

				foreach (int i in weponsIndexList) {
						// Indices at or past the end are skipped; a repeated index removes
						// whatever has shifted into that slot, so [2, 2] drops the items
						// originally at 2 and 3 when both exist.
						if (i >= m_allWeaponList.Count) {
								continue;
						}
					
						PlayerWeapons weapons = m_allWeaponList [i];
						// Each deck is asked to drop the weapon while the reference is still at
						// hand, before it leaves the master list.
						foreach (Deck deck in m_deckArray) {
								deck.RemoveWeapons (weapons);
						}
						m_allWeaponList.RemoveAt (i);
				}
		}

		// マジンの削除
		public void RemoveMajin (List<int> majinIndexList)
		{
				// Same descending-index order as RemoveWeapons, for the same reason.
				majinIndexList.Sort ();
				majinIndexList.Reverse ();
				foreach (int i in majinIndexList) {
						if (i >= m_allMajinList.Count) {
								continue;
						}
						Majin m = m_allMajinList [i];
						foreach (Deck deck in m_deckArray) {
								deck.RemoveMajin (m);
						}
						m_allMajinList.RemoveAt (i);
				}
		}

		public void RemoveMajin (Majin majin)
		{
				// Finds the first entry whose Acquisition matches, removes it from all decks and
				// from the list, then stops; when nothing matches, neither the decks nor the list
				// change.
				for (int i = 0; i < m_allMajinList.Count; i++) {
						if (m_allMajinList [i].Acquisition == majin.Acquisition) {
								foreach (Deck deck in m_deckArray) {
										// The decks receive the argument rather than the list
										// entry; the two may be different objects and only need to
										// share an Acquisition.
										deck.RemoveMajin (majin);
								}
								m_allMajinList.RemoveAt (i);
								break;
						}
				}
		}

		public void RemoveMajin (int acquisition)
		{
				for (int i = 0; i < m_allMajinList.Count; i++) {
						if (m_allMajinList [i].Acquisition == acquisition) {
								foreach (Deck deck in m_deckArray) {
										// Here the decks receive the list's own entry, found by
										// acquisition number.
										deck.RemoveMajin (m_allMajinList [i]);
								}
								m_allMajinList.RemoveAt (i);
								break;
						}
				}
		}

		// コストチェック
		public ECostOver CheckCost (Deck deck)
		{
				// Only the total is compared, and reaching the limit is allowed: a deck costing 90
				// gives eNOT, one costing 91 gives eALL. This method returns only eALL or eNOT.
				if (DECK_MAX_COST < deck.GetAllCost ()) {
						return ECostOver.eALL;
				} else {
						return ECostOver.eNOT;
				}
		}

		public enum ECostOver
		{
				eALL,	// 総コスト
				eMAJIN,	// マジンコスト
				eWEAPON,	// ウエポンコスト
				eNOT,	// 超過していない
		}

		/// <summary>
		/// Builds one row of colours per owned majin, one colour per stat in propetyArray order,
		/// comparing that majin with the one at index: red when its value is higher, blue when
		/// lower, black when equal. An index at or beyond the count returns null.
		/// </summary>
		public List<List<Color>> GetCompareMajinResult (int index)
		{
				if (m_allMajinList.Count <= index) {
						return null;
				}

				Color BlackColor = Color.black;
				Color RedColor = Color.red;
				Color BlueColor = Color.blue;

				// Each name is looked up by reflection on the runtime type and its value unboxed
				// to int, so every listed property must exist and be readable as an int; adding a
				// name here also lengthens every row.
				string[] propetyArray = new string[]{"Cost", "Lv", "MaxHP", "AttackID", "Armor", 
						"Neurotransmission", "Speed", "Immunity", "Sighting", "MoveRange", "CounterRate"};
		
				List<List<Color>> returnVal = new List<List<Color>> ();
				for (int i=0; i<m_allMajinList.Count; i++) {

						List<Color> oneList = new List<Color> ();
						if (i == index) {
								// The selected majin's own row is all black, and this count must
								// equal propetyArray's length, 11, so that row lines up with the
								// others.
								for (int j=0; j<11; j++) {
										oneList.Add (BlackColor);
								}
						} else {

								foreach (string s in propetyArray) {
										Type type = m_allMajinList [i].GetType ();
										PropertyInfo prop = type.GetProperty (s);

										int candidateValue = (int)prop.GetValue (m_allMajinList [i], null);
										int currentValue = (int)prop.GetValue (m_allMajinList [index], null);

										// Attack is compared by the Power of the attack the id
										// refers to, not by the id number: a candidate whose
										// attack has power 30 against a selected one with power 20
										// is red.
										if (s == "AttackID") {
												candidateValue = Attack.GetAttackData ((EAttackID)candidateValue).Power;
												currentValue = Attack.GetAttackData ((EAttackID)currentValue).Power;
										}

										// For example, Cost 12 against a selected Cost 10 gives
										// red, and Cost 8 gives blue.
										if (candidateValue > currentValue) {
												oneList.Add (RedColor);
										} else if (candidateValue < currentValue) {
												oneList.Add (BlueColor);
										} else {
												oneList.Add (BlackColor);
										}
								}
				
								string log = string.Empty;
								foreach (Color c in oneList) {
										log += " " + c.ToString ();
								}
						}

						returnVal.Add (oneList);
				}
				return returnVal;
		}


		/// <summary>
		/// Weapon counterpart of GetCompareMajinResult over six stats including HitProb, with the
		/// same colours, null for an out-of-range index and an all-black row for the selected
		/// weapon.
		/// </summary>
		public List<List<Color>> GetCompareWeaponResult (int index)
		{
				if (m_allWeaponList.Count <= index) {
						return null;
				}

				Color BlackColor = Color.black;
				Color RedColor = Color.red;
				Color BlueColor = Color.blue;

				string[] propetyArray = new string[]{"Cost", "Lv", "MaxHP", "AttackID", "Armor", "HitProb"};
		
				List<List<Color>> returnVal = new List<List<Color>> ();
				for (int i=0; i<m_allWeaponList.Count; i++) {
			
						List<Color> oneList = new List<Color> ();
						if (i == index) {
								// Must stay equal to the six names in propetyArray.
								for (int j=0; j<6; j++) {
										oneList.Add (BlackColor);
								}
						} else {
			
								foreach (string s in propetyArray) {
										Type type = m_allWeaponList [i].GetType ();
										PropertyInfo prop = type.GetProperty (s);
				
										int candidateValue = (int)prop.GetValue (m_allWeaponList [i], null);
										int currentValue = (int)prop.GetValue (m_allWeaponList [index], null);
				
										if (s == "AttackID") {
												candidateValue = Attack.GetAttackData ((EAttackID)candidateValue).Power;
												currentValue = Attack.GetAttackData ((EAttackID)currentValue).Power;
										}
				
										if (candidateValue > currentValue) {
												oneList.Add (RedColor);
										} else if (candidateValue < currentValue) {
												oneList.Add (BlueColor);
										} else {
												oneList.Add (BlackColor);
										}
								}
				
								string log = string.Empty;
								foreach (Color c in oneList) {
										log += " " + c.ToString ();
								}
						}
			
						returnVal.Add (oneList);
				}
				return returnVal;
		}

		/// <summary>
		/// Replaces the whole collection with one Majin per id, built by Majin.GetMajinDataByTmp in
		/// list order; an empty id list leaves the collection empty. Decks are not touched here.
		/// </summary>
		public void ConvertAllMajin (List<int> majinIdList)
		{
				m_allMajinList.Clear ();
				foreach (int id in majinIdList) {
						m_allMajinList.Add (Majin.GetMajinDataByTmp (id));
				}
		}

		public void DebugAllMajin ()
		{
				foreach (Majin m in m_allMajinList) {
						DebugMajin (m);
				}
		}
	
		public void DebugMajin (Majin m)
		{
				string log = "Name " + m.Name +
						" Cost " + m.Cost +
						" Type " + m.Type +
						" Elements " + m.Elements +
						" Level " + m.Lv +
						" Hp " + m.MaxHP +
						" Attack Power " + Attack.GetAttackData (m.AttackID).Power +
						" Armor " + m.Armor +
						" Neurotransmission " + m.Neurotransmission +
						" Speed " + m.Speed +
						" Immunity " + m.Immunity +
						" Sighting " + m.Sighting +
						" MoveRange " + m.MoveRange +
						" CounterRate " + m.CounterRate;
		}

		/// <summary>
		/// Replaces the weapon collection, wrapping each looked-up Weapons in a new PlayerWeapons;
		/// unlike AddWeapons, this neither sets CurrentHP nor assigns an Acquisition.
		/// </summary>
		public void ConvertAllWeapons (List<int> weaponIdList)
		{
				m_allWeaponList.Clear ();
				foreach (int id in weaponIdList) {
						Weapons ws = Weapons.GetWeaponDataByTmp (id);
						PlayerWeapons pws = new PlayerWeapons (ws);
						m_allWeaponList.Add (pws);
				}
		}

		/// <summary>
		/// Scans both collections, so majin and weapons draw from one shared acquisition sequence:
		/// with weapons up to 7 and majin up to 4 the result is 7, and with both lists empty it is
		/// 0.
		/// </summary>
		int GetMaxAcquisition ()
		{
				int returnVal = 0;
				foreach (PlayerWeapons pw in m_allWeaponList) {
						returnVal = Math.Max (returnVal, pw.Acquisition);
				}
				foreach (Majin m in m_allMajinList) {
						returnVal = Math.Max (returnVal, m.Acquisition);
				}
				return returnVal;
		}

		public void AddMajin (Majin m)
		{
				// Writes the new number onto the caller's object before storing it; with the
				// maximum at 7 it gets 8, and the first item ever added gets 1.
				m.Acquisition = GetMaxAcquisition () + 1;
				m_allMajinList.Add (m);
		}

		public void AddWeapons (Weapons ws)
		{
				// A fresh PlayerWeapons starts at full health and takes the next number from the
				// shared acquisition sequence.
				PlayerWeapons pws = new PlayerWeapons (ws);
				pws.CurrentHP = ws.MaxHP;
				pws.Acquisition = GetMaxAcquisition () + 1;
				m_allWeaponList.Add (pws);
		}
	
		public void DebugAllWeapons ()
		{
				foreach (PlayerWeapons ws in m_allWeaponList) {
						DebugWeapons (ws);
				}
		}
	
		public void DebugWeapons (Weapons m)
		{
				string log = "Name " + m.Name +
						" Type " + m.Type +
						" Elements " + m.Elements +
						" Level " + m.Lv +
						" Hp " + m.MaxHP +
						" Attack Power " + Attack.GetAttackData (m.AttackID).Power + 
						" Armor " + m.Armor +
						" Speed " + m.Speed;
		}

		// ソートする
		public void SortDeck (ESortKind sortKind, bool order)
		{
				// Sorts one of the two collections in place according to sortKind; for the cases
				// that read order, true is ascending and false descending, and the tie-break key
				// follows the same direction. List.Sort is not stable, so items equal on every
				// compared key may end up in any relative order.
				switch (sortKind) {
				case ESortKind.eMAJIN_NAME:

						// Compares readings with Japanese culture rules and IgnoreKanaType, so
						// hiragana and katakana spellings of the same reading compare equal; this
						// case does not read order.
						CultureInfo ci = new CultureInfo ("ja-JP");
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return ci.CompareInfo.Compare (a.Furigana, b.Furigana, CompareOptions.IgnoreKanaType);
								
						});
						
						break;

				case ESortKind.eMAJIN_COST:

						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										// Ties on cost fall back to level, in the same direction.
										int val = a.Cost.CompareTo (b.Cost);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = b.Cost.CompareTo (a.Cost);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
										
								});
						}
						break;

				case ESortKind.eMAJIN_LEVEL:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										// Ties on level fall back to picture-book number.
										int val = a.Lv.CompareTo (b.Lv);
										return val == 0 ? a.PictureBookNumber.CompareTo (b.PictureBookNumber) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = b.Lv.CompareTo (a.Lv);
										return val == 0 ? b.PictureBookNumber.CompareTo (a.PictureBookNumber) : val;
										
								});
						}
						break;

				case ESortKind.eMAJIN_TYPE:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = a.Type.CompareTo (b.Type);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = b.Type.CompareTo (a.Type);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
										
								});
						}
						break;
				
				
				case ESortKind.eMAJIN_ELEMENTS:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = a.Elements.CompareTo (b.Elements);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = b.Elements.CompareTo (a.Elements);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
										
								});
						}
						break;

				case ESortKind.eMAJIN_HP:
						// Subtracting a from b puts the highest MaxHP first whatever order is; the
						// same pattern holds for each single-stat case down to
						// eMAJIN_COUNTER_RATE.
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.MaxHP - a.MaxHP;	
						});
						break;

				case ESortKind.eMAJIN_ATTACK:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								// Ranks by the Power of each majin's attack, highest first, not by
								// the attack id.
								return Attack.GetAttackData (b.AttackID).Power - Attack.GetAttackData (a.AttackID).Power;	
						});
						break;

				case ESortKind.eMAJIN_ARMOR:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.Armor - a.Armor;	
						});
						break;

				case ESortKind.eMAJIN_NEUROTRANSMISSION:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.Neurotransmission - a.Neurotransmission;	
						});
						break;

				case ESortKind.eMAJIN_SPEED:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.Speed - a.Speed;	
						});
						break;

				case ESortKind.eMAJIN_IMMUNITY:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.Immunity - a.Immunity;	
						});
						break;

				case ESortKind.eMAJIN_SIGHTING:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.Sighting - a.Sighting;	
						});
						break;

				case ESortKind.eMAJIN_MOVERANGE:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.MoveRange - a.MoveRange;	
						});
						break;

				case ESortKind.eMAJIN_COUNTER_RATE:
						m_allMajinList.Sort (delegate (Majin a, Majin b) {
								return b.CounterRate - a.CounterRate;	
						});
						break;
				case ESortKind.eMAJIN_PICTURE_BOOK_NUMBER:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = a.PictureBookNumber.CompareTo (b.PictureBookNumber);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
					
										int val = b.PictureBookNumber.CompareTo (a.PictureBookNumber);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;

				case ESortKind.eMAJIN_ACQUISITION:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										// Since the Add methods hand out increasing numbers,
										// ascending puts earlier additions first; ties fall back
										// to picture-book number.
										int val = a.Acquisition.CompareTo (b.Acquisition);
										return val == 0 ? a.PictureBookNumber.CompareTo (b.PictureBookNumber) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
					
										int val = b.Acquisition.CompareTo (a.Acquisition);
										return val == 0 ? b.PictureBookNumber.CompareTo (a.PictureBookNumber) : val;
					
								});
						}
						break;
				case ESortKind.eMAJIN_RARITY:
						if (order) {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
										
										int val = a.Rarity.CompareTo (b.Rarity);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
										
								});
						} else {
								m_allMajinList.Sort (delegate (Majin a, Majin b) {
					
										int val = b.Rarity.CompareTo (a.Rarity);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;
				case ESortKind.eWEAPON_NAME:

						CultureInfo cul = new CultureInfo ("ja-JP");
						m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
								// Same culture-aware reading comparison as eMAJIN_NAME, applied to
								// weapons; order is not read.
								return cul.CompareInfo.Compare (a.Furigana, b.Furigana, CompareOptions.IgnoreKanaType);
								
						});
						
						break;

				case ESortKind.eWEAPON_COST:

						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = a.Cost.CompareTo (b.Cost);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
					
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.Cost.CompareTo (a.Cost);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;

				case ESortKind.eWEAPON_LEVEL:
						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
										
										int val = a.Lv.CompareTo (b.Lv);
										return val == 0 ? a.PictureBookNumber.CompareTo (b.PictureBookNumber) : val;
										
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.Lv.CompareTo (a.Lv);
										return val == 0 ? b.PictureBookNumber.CompareTo (a.PictureBookNumber) : val;
					
								});
						}
						break;

				case ESortKind.eWEAPON_TYPE:
						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = a.Type.CompareTo (b.Type);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
					
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.Type.CompareTo (a.Type);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;


				case ESortKind.eWEAPON_ELEMENTS:
						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = a.Elements.CompareTo (b.Elements);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
					
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.Elements.CompareTo (a.Elements);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;

				case ESortKind.eWEAPON_HP:
						// The single-stat weapon cases from here to eWEAPON_HITPROB sort highest
						// first regardless of order, with attack ranked by Power.
						m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
								return b.MaxHP - a.MaxHP;	
						});
						break;

				case ESortKind.eWEAPON_ATTACK:
						m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
								return Attack.GetAttackData (b.AttackID).Power - Attack.GetAttackData (a.AttackID).Power;	
						});
						break;

				case ESortKind.eWEAPON_ARMOR:
						m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
								return b.Armor - a.Armor;	
						});
						break;

				case ESortKind.eWEAPON_HITPROB:
						m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
								return b.HitProb - a.HitProb;
						});
						break;
				case ESortKind.eWEAPON_PICTURE_BOOK_NUMBER:
						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = a.PictureBookNumber.CompareTo (b.PictureBookNumber);
										return val == 0 ? a.Lv.CompareTo (b.Lv) : val;
					
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.PictureBookNumber.CompareTo (a.PictureBookNumber);
										return val == 0 ? b.Lv.CompareTo (a.Lv) : val;
					
								});
						}
						break;

				case ESortKind.eWEAPON_ACQUISITION:
						if (order) {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = a.Acquisition.CompareTo (b.Acquisition);
										return val == 0 ? a.PictureBookNumber.CompareTo (b.PictureBookNumber) : val;
					
								});
						} else {
								m_allWeaponList.Sort (delegate (PlayerWeapons a, PlayerWeapons b) {
					
										int val = b.Acquisition.CompareTo (a.Acquisition);
										return val == 0 ? b.PictureBookNumber.CompareTo (a.PictureBookNumber) : val;
					
								});
						}
						break;

				// Any other kind leaves both collections unchanged.
				default:

						break;
				}
		
		}

		public void SetPlayerRank (int rank)
		{
		}
}
