/*
 * Sort and filter popup for a list of player weapons. Init registers the list and maps toggle
 * button names to rarity, type and element filter strings. Filter reads the toggle states,
 * FilterImpl builds a new list of the weapons that pass every condition, and the result goes out
 * through OnTapFilterButtonEvent. Sort reorders the registered list in place by the key named in
 * the type string.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

public class WeaponCommonSortPopup : CommonSortPopup
{
    List<PlayerWeapons> m_list;

	public event Action<List<PlayerWeapons>> OnTapFilterButtonEvent = null;

    public WeaponCommonSortPopup()
    {
    }

    public void Init( List<PlayerWeapons> targetList)
	{
		this.Init(WEAPON);
        // The list is kept by reference, so Sort reorders the caller's list itself.
        m_list = targetList;

		m_buttonName_filterString[ "btn_C_w_t0"		] = "C";
		m_buttonName_filterString[ "btn_HC_w_t0"	] = "HC";
		m_buttonName_filterString[ "btn_R_w_t0"		] = "R";
		m_buttonName_filterString[ "btn_SR_w_t0"	] = "SR";
		m_buttonName_filterString[ "btn_SSR_w_t0"	] = "SSR";

		m_buttonName_filterString["btn_type00_w_t0"	] = "0";
		m_buttonName_filterString["btn_type01_w_t0"	] = "1";
		m_buttonName_filterString["btn_type02_w_t0"	] = "2";
		m_buttonName_filterString["btn_type03_w_t0"	] = "3";
		m_buttonName_filterString["btn_type04_w_t0"	] = "4";

		m_buttonName_filterString["btn_def00_w_t0"	] = "0";
		m_buttonName_filterString["btn_def01_w_t0"	] = "1";
		m_buttonName_filterString["btn_def02_w_t0"	] = "2";
		m_buttonName_filterString["btn_def03_w_t0"	] = "3";
		m_buttonName_filterString["btn_def04_w_t0"	] = "4";
    }

    public override void Filter()
    {
        typeLabelText = string.Empty;
        orderLabelText = string.Empty;

		List<string> rareCons = new List<string>();

		// レア
		UnityEngine.Transform jbtn1 = this.GetScript<UnityEngine.Transform>( "02_heiki_set/tab_02" );
		// Toggles, inactive ones included, are read by position: 0–4 rarity, 5–9 type, 10–14
		// element and 15 protect, so the child order under tab_02 must keep that layout.
		UIToggle[] radio = jbtn1.gameObject.GetComponentsInChildren<UIToggle>(true);
		
		for ( int i=0; i<5; ++i )
		{
			if ( radio[i].value == true )
			{
                // Rarity toggles index the map without a ContainsKey check, so each of the first
                // five toggle names must be one of the rarity keys set in Init.
                rareCons.Add(m_buttonName_filterString[radio[i].name]);
			}
		}
		
		// 種類
		List<string> typeCons   = new List<string>();

		for (int i = 5; i < 10; ++i)
		{
			// Type and element toggles are skipped when their name is not in the map.
			if (radio[i].value && m_buttonName_filterString.ContainsKey(radio[i].name))
			{
				typeCons.Add(m_buttonName_filterString[radio[i].name]);
			}
		}
	
		// 属性
		List<string> defCons   = new List<string>();

		for ( int i=10; i<15; ++i )
		{
			if ( radio[i].value && m_buttonName_filterString.ContainsKey( radio[i].name ) )
			{
				defCons.Add( m_buttonName_filterString[radio[i].name] );
			}
		}

		// 保護
		int n = 15;
		
		bool protect = radio[n].value;

		// Argument order matters here: types come first, then rarities.
		List<PlayerWeapons> sortedList = FilterImpl( typeCons,rareCons, defCons, protect);

        // 設定したフィルター情報を引き渡し
        if ( OnTapFilterButtonEvent != null )
        {
            OnTapFilterButtonEvent( sortedList );
        }
    }

    public override void Sort(string type, bool isOrderUp)
    {
		// Keys are matched as substrings and tested in this order, so the first key found in type
		// wins; e.g. "sort_hp" goes to the hp branch.
		if (Regex.Match( type, "get").Success)
		{
			// List.Sort is not stable, so weapons with equal keys may change their relative order
			// between sorts.
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
					if (isOrderUp == true)
					{
						return  a.Acquisition - b.Acquisition;
					}
					else
					{
						return  b.Acquisition - a.Acquisition;
					}
				});
		}
		else if( Regex.Match( type, "Lv").Success )
		{
           	m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
                {
					if ( isOrderUp == true )
					{
						return  a.Lv - b.Lv;
					}
					else
					{
						return  b.Lv - a.Lv;
					}
			    } );
		}
		else if( Regex.Match( type, "name").Success )
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			{
				// Names are compared by reading under the ja-JP culture, with hiragana and
				// katakana treated as equal.
				CultureInfo ci = new CultureInfo("ja-JP");
				
				if ( isOrderUp == true )
				{
					return ci.CompareInfo.Compare(a.Furigana, b.Furigana, CompareOptions.IgnoreKanaType);
				}
				else
				{
					return ci.CompareInfo.Compare(b.Furigana, a.Furigana, CompareOptions.IgnoreKanaType);
				}
			} );
		}
		else if( Regex.Match( type, "rarity").Success )
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
				if (isOrderUp == true)
				{
					return  a.Rarity - b.Rarity;
				}
				else
				{
					return  b.Rarity - a.Rarity;
				}
			});
		}
		else if (Regex.Match(type, "ether").Success)
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
				if (isOrderUp == true)
				{
					return a.Cost - b.Cost;
				}
				else
				{
					return b.Cost - a.Cost;
				}
			});
		}
		else if (Regex.Match(type, "hp").Success)
		{
 			m_list.Sort( delegate( PlayerWeapons a, PlayerWeapons b )
                {
					if ( isOrderUp == true )
					{
                       	return ( a.MaxHP - b.MaxHP );
					}
					else
					{
						return ( b.MaxHP - a.MaxHP );
					}
				} );
		}
		else if (Regex.Match(type, "def").Success)
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
					if ( isOrderUp == true )
					{
				     	return ( a.Armor - b.Armor );
					}
					else
					{
						return ( b.Armor - a.Armor );
					}
				});
		}
		else if (Regex.Match(type, "atack").Success)
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
					if ( isOrderUp == true )
					{
						return ( Attack.GetAttackData(a.AttackID).Power - Attack.GetAttackData(b.AttackID).Power );
					}
					else
					{
						return ( Attack.GetAttackData(b.AttackID).Power - Attack.GetAttackData(a.AttackID).Power );
					}
				});
		}
		else if (Regex.Match(type, "kind").Success)
		{
			m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			    {
				    	if ( isOrderUp == true )
						{
							return ( (int)a.Type - (int)b.Type );
						}
						else
						{
							return ( (int)b.Type - (int)a.Type );
						}
					});
        }
		else
		{
			// Any other type is checked for "atk00" to "atk04", and the digit picks which Elements
			// entry of the weapon's attack data is compared; the sort runs before the break, so
			// the captured i is still the matched index.
			for ( int i=0; i<5; ++i )			
			{
				if ( Regex.Match( type, "atk0" + i).Success)
				{
			        m_list.Sort(delegate(PlayerWeapons a, PlayerWeapons b)
			                    {
					    if ( isOrderUp == true )
						{
						        return ( Attack.GetAttackData(a.AttackID).Elements[i] - Attack.GetAttackData(b.AttackID).Elements[i] );
						}
						else
						{
						        return ( Attack.GetAttackData(b.AttackID).Elements[i] - Attack.GetAttackData(a.AttackID).Elements[i] );
						}
				}							   
					);
					
					break;
				}			
			}
		}
    }

    public List<PlayerWeapons> FilterImpl(List<string> typeCons, List<string> rareCons, List<string> defCons, bool protect)
    {
        List<PlayerWeapons> filteredList = new List<PlayerWeapons>();

		// With no rarity selected, nothing passes and the result is empty.
		if ( rareCons.Count == 0 )
		{
			return	filteredList;
		}

        foreach (PlayerWeapons pw in m_list)
        {
			// フィルター条件に合うかどうか判定
			string rarityName = GameDefine.cRarityNamesForFilter[pw.Rarity];
				
			// レア
			bool isOK = false;
			foreach (string str in rareCons)
			{
				if ( str == rarityName )
				{
					isOK = true;
					break;
				}
			}
			
			if ( isOK == false )
				continue;
				
			// 種類
			isOK = ( typeCons.Count == 0 );
			foreach (string str in typeCons)
			{
				if ( str == ((int)pw.Type).ToString() )
				{
					isOK = true;
					break;
				}
			}
					
			if ( isOK == false )
				continue;
			
			// 属性
			isOK = ( defCons.Count == 0 );
			foreach (string str in defCons)
			{
				if ( str == ((int)pw.Elements).ToString() )
				{
					isOK = true;
					break;
				}
			}	
			
			if ( isOK == false )
				continue;
			
			isOK = false;
			// With protect on, only protected weapons pass; with it off, protection is ignored.
			if (protect && pw.Protect || protect == false)
			{
				isOK = true;
			}
			
			if ( isOK == false )
				continue;
			
			filteredList.Add(pw);
        }
		
        return filteredList;
    }
}
