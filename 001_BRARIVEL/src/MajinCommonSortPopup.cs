/*
 * Implements the sort and filter popup for a list of Majin supplied by the caller. Init registers
 * every toggle name against the code string its condition group compares. Filter reads the toggles
 * under tab_02 by position into one list per group, runs FilterImpl over the stored list and sends
 * the result out through OnTapFilterButtonEvent. Sort instead reorders the stored list in place,
 * choosing the key from a substring of the type string, and sets the label texts. Init must run
 * first, since both paths read m_list and the button map it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Globalization;


public class MajinCommonSortPopup : CommonSortPopup
{
	/// <summary>
	/// Part codes and level, awakening and evolution codes share values ("1" is both LEFT_ARM and
	/// LEVEL_MAX_UNDER), so each code is only compared within its own condition list in FilterImpl.
	/// </summary>
	private readonly string ALL		= "0"; 
	private readonly string LEFT_ARM	= "1";
	private readonly string RIGHT_ARM	= "2";
	private readonly string WING		= "3";
	private readonly string LEG		= "4";
	/// <summary>
	/// FRONT_FOOT and BACK_FOOT have codes of their own, so their branches in FilterImpl are
	/// reached independently of the arm branches that test first.
	/// </summary>
	private readonly string FRONT_FOOT	= "5";
	private readonly string BACK_FOOT	= "6";
	private readonly string LEVEL_MAX		= "0";
	private readonly string LEVEL_MAX_UNDER	= "1";
	private readonly string AWAKENING		= "0";
	private readonly string NO_AWAKENING	= "1";
	private readonly string NO_EVOLUTION	= "1";

	/// <summary>
	/// Receives the list FilterImpl builds, which is a new list, so handlers can hold it while Sort
	/// keeps reordering m_list.
	/// </summary>
	public event Action<List<Majin>> OnTapFilterButtonEvent;

	/// <summary>
	/// The caller's own list is stored, not a copy, so Sort reorders the caller's list and a later
	/// Filter sees that order.
	/// </summary>
	private List<Majin> m_list; 


	public void Init(List<Majin> targetList)
	{
		Init (CommonSortPopup.MAJIN);

		m_list = targetList;

		// ボタン名とフィルター条件文字列の対応を登録する。
		m_buttonName_filterString["btn_C_m_t0"]   = "C";
		m_buttonName_filterString["btn_HC_m_t0"]  = "HC";
		m_buttonName_filterString["btn_R_m_t0"]   = "R";
		m_buttonName_filterString["btn_SR_m_t0"]  = "SR";
		m_buttonName_filterString["btn_SSR_m_t0"] = "SSR";
		
		// Type codes are the enum's integer values as strings, matching
		// ((int)item.Type).ToString() in FilterImpl.
		m_buttonName_filterString["btn_type00_m_t0"]  = "0";
		m_buttonName_filterString["btn_type01_m_t0"]  = "1";
		m_buttonName_filterString["btn_type02_m_t0"]  = "2";

		m_buttonName_filterString["btn_LvMAX_m_t0"]       = LEVEL_MAX;
		m_buttonName_filterString["btn_LvMAX_under_m_t0"] = LEVEL_MAX_UNDER;
		
		// Defense codes match ((int)item.Elements).ToString() the same way, so btn_def03_m_t0
		// keeps units whose Elements value is 3.
		m_buttonName_filterString["btn_def00_m_t0"]  = "0";
		m_buttonName_filterString["btn_def01_m_t0"] = "1";
		m_buttonName_filterString["btn_def02_m_t0"] = "2";
		m_buttonName_filterString["btn_def03_m_t0"] = "3";
		m_buttonName_filterString["btn_def04_m_t0"] = "4";

		// Here the negative button maps to "1" and the positive to "0"; FilterImpl tests
		// NO_AWAKENING before AWAKENING in an else-if, so the two values must stay different.
		m_buttonName_filterString["btn_no_awakening_m_t0"] = NO_AWAKENING;
		m_buttonName_filterString["btn_awakening_m_t0"]    = AWAKENING;
		
		m_buttonName_filterString["btn_no_evolution_m_t0"] = NO_EVOLUTION;
		m_buttonName_filterString["btn_evolution_m_t0"]    = EVOLUTION;

		// This key ends in "_m_t0" like the others, so the ContainsKey check in Filter finds the
		// toggle of that name.
		m_buttonName_filterString ["btn_parts07_m_t0"] = ALL; 
		m_buttonName_filterString ["btn_parts01_m_t0"] = LEFT_ARM;
		m_buttonName_filterString ["btn_parts02_m_t0"] = RIGHT_ARM;
		m_buttonName_filterString ["btn_parts06_m_t0"] = WING;
		m_buttonName_filterString ["btn_parts03_m_t0"] = LEG;
		m_buttonName_filterString ["btn_parts04_m_t0"] = FRONT_FOOT;
		m_buttonName_filterString ["btn_parts05_m_t0"] = BACK_FOOT;
	}
	
	/// <summary>
	/// フィルター
	/// ボタンイベント
	/// </summary>
	public  override void Filter()
	{
		// typeLabelとorderLabelを空文字に
		typeLabelText  = string.Empty;
		orderLabelText = string.Empty;
		
		var rareCons = new List<string>();

		// Toggles are taken by index in the order GetComponentsInChildren returns them, inactive
		// ones included, so their order under tab_02 decides each toggle's group: 0-4 rarity, 5-7
		// type, 8-9 level, 10-14 defense, 15-16 awakening, 17-18 evolution, 19 protector, 20-26
		// parts; fewer than 27 toggles throws an index error.
		var tabTrans = GetScript<Transform>("01_majin_set/tab_02");
		var toggleArray = tabTrans.gameObject.GetComponentsInChildren<UIToggle>(true);

		// Rarity names are looked up with no ContainsKey check, so each of the first five toggle
		// names must be registered in Init or the lookup throws.
		for (var i=0;i<5;i++) {
			if (toggleArray[i].value) {
				rareCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}

		var typeCons = new List<string>();
		// The later groups skip a checked toggle whose name is not in the map, so it adds no
		// condition.
		for (var i=5;i<8;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				typeCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}
		
		var lvCons = new List<string>();
		for (var i=8;i<10;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				lvCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}
		
		var defCons = new List<string>();
		for (var i=10;i<15;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				defCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}

		var awCons  = new List<string>();
		for (var i=15;i<17;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				awCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}

		var evCons = new List<string>();
		for (var i=17;i<19;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				evCons.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}

		// Protector is a single flag, not a code list: checked keeps only units with Protect set,
		// unchecked applies no restriction.
		var protect = toggleArray[19].value;

		var partsKind = new List<string>();
		for (var i=20;i<27;i++) {
			if (toggleArray[i].value && m_buttonName_filterString.ContainsKey(toggleArray[i].name)) {
				partsKind.Add(m_buttonName_filterString[toggleArray[i].name]);
			}
		}

		// The argument order differs from the order the lists were built: type comes before
		// rarity.
		var newList = FilterImpl (typeCons, rareCons, defCons, protect, lvCons, awCons, evCons, partsKind);

		if (OnTapFilterButtonEvent != null) {
			OnTapFilterButtonEvent (newList);
		}
	}

	/// <summary>
	/// ソート
	/// ボタンイベント
	/// </summary>
	public  override void Sort(string type, bool isOrderUp)
	{
		// typeLabelとorderLabelをセット
		typeLabelText  = string.Empty;
		// 昇 marks ascending and 降 descending; this label is set even when no branch below matches,
		// in which case typeLabelText stays empty and m_list keeps its order.
		orderLabelText = isOrderUp ? "昇" : "降";
		
		
		// Each test is a substring match tried top to bottom, so a type holding two keywords takes
		// the first: a string containing both "get" and "Lv" sorts by acquisition. Every branch
		// compares by subtracting the two keys, swapping operands for descending, and List.Sort is
		// not stable, so units with equal keys may change places.
		if(Regex.Match(type, "get").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Acquisition - b.Acquisition;
					
				} else {
					return b.Acquisition - a.Acquisition;
				}
			});
			
			typeLabelText = "入手順";
		}
		else if(Regex.Match(type, "Lv").Success) {
			//Lv.ソート 
			m_list.Sort(
				delegate (Majin a,Majin b)
				{
					if(isOrderUp)
					{	
						return a.Lv-b.Lv;
					}
					else
					{
						return b.Lv-a.Lv;
					}
				}
			);
			
			typeLabelText = "レベル";
		}
		else if(Regex.Match(type, "name").Success) {
			//名前ソート
			m_list.Sort((a, b) =>
			            {
				// A new ja-JP CultureInfo is built for every comparison; IgnoreWidth makes
				// full-width and half-width forms of a character compare equal.
				CultureInfo cul = new CultureInfo("ja-JP");
				
				
				if(isOrderUp) {
					return cul.CompareInfo.Compare(a.Name, b.Name, CompareOptions.IgnoreWidth);
					
				} else {
					return cul.CompareInfo.Compare(b.Name, a.Name, CompareOptions.IgnoreWidth);
				}
			});
			
			typeLabelText = "名前";
		}
		else if(Regex.Match(type, "rarity").Success) {
			//レアリティ
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Rarity - b.Rarity;
					
				} else {
					return b.Rarity - a.Rarity;
				}
			});
			
			typeLabelText = "レアリティ";
		}
		else if(Regex.Match(type, "ether").Success) {
			//コスト順
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Cost - b.Cost;
					
				} else {
					return b.Cost - a.Cost;
				}
			});
			
			typeLabelText = "コスト";
		}
		else if(Regex.Match(type, "hp").Success) {
			//耐久値
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.MaxHP - b.MaxHP;
					
				} else {
					return b.MaxHP - a.MaxHP;
				}
			});
			
			typeLabelText = "耐久値";
		}
		else if(Regex.Match(type, "immunity").Success) {
			//免疫
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Immunity - b.Immunity;
					
				} else {
					return b.Immunity - a.Immunity;
				}
			});
			
			typeLabelText = "免疫力";
		}
		
		// デフェンス順
		else if(Regex.Match(type, "def").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Armor - b.Armor;
					
				} else {
					return b.Armor - a.Armor;
				}
			});
			
			typeLabelText = "防御力";
		}
		
		//機動力
		else if(Regex.Match(type, "mobility").Success) {
			m_list.Sort((a, b) =>
			{
				if(isOrderUp) {
					return a.MoveRange - b.MoveRange;
					
				} else {
					return b.MoveRange - a.MoveRange;
				}
			});
			
			typeLabelText = "機動力";
		}
		//攻撃力
		else if(Regex.Match(type, "atack").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					// Power is fetched through Attack.GetAttackData for both units on every
					// comparison, so each AttackID in the list must resolve to attack data.
					return Attack.GetAttackData(a.AttackID).Power - Attack.GetAttackData(b.AttackID).Power;
					
				} else {
					return Attack.GetAttackData(b.AttackID).Power - Attack.GetAttackData(a.AttackID).Power;
				}
			});
			
			typeLabelText = "攻撃力";
		}
		//俊敏力
		else if(Regex.Match(type, "speed").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Speed - b.Speed;
					
				} else {
					return b.Speed - a.Speed;
				}
			});
			
			typeLabelText = "俊敏力";
		}
		//種族
		else if(Regex.Match(type, "kind").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return (int)a.Race - (int)b.Race;
					
				} else {
					return (int)b.Race - (int)a.Race;
				}
			});
			
			typeLabelText = "種族";
		}
		//タイプ（型）
		else if(Regex.Match(type, "type").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return (int)a.Type - (int)b.Type;
					
				} else {
					return (int)b.Type - (int)a.Type;
				}
			});
			
			typeLabelText = "型";
		}
		//最大射程
		else if(Regex.Match(type, "rang").Success) {
			// Being a substring match, "rang" also catches a type containing "range".
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return Attack.GetAttackData(a.AttackID).MaxRange - Attack.GetAttackData(b.AttackID).MaxRange;
				} else {
					return Attack.GetAttackData(b.AttackID).MaxRange - Attack.GetAttackData(a.AttackID).MaxRange;
				}
			});
			
			typeLabelText = "最大射程";
		}
		//反撃率
		else if(Regex.Match(type, "counter").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.CounterRate- b.CounterRate;
					
				} else {
					return b.CounterRate - a.CounterRate;
				}
			});
			
			typeLabelText = "反撃率";
		}
		//照準
		else if(Regex.Match(type, "aim").Success) {
			m_list.Sort((a, b) =>
			            {
				if(isOrderUp) {
					return a.Sighting - b.Sighting;
					
				} else {
					return b.Sighting - a.Sighting;
				}
			});
			
			typeLabelText = "照準";
		}
		else {
			// 属性攻撃力
			for (int i = 0 ; i < 5 ; ++i) {
				if (Regex.Match(type, "atk0" + i).Success) 
				{
					m_list.Sort((a, b) =>
					            {
						if (isOrderUp) {
							return a.GetElementValue((GameDefine.EFiveElements)i) - b.GetElementValue((GameDefine.EFiveElements)i);
						} else {
							return b.GetElementValue((GameDefine.EFiveElements)i) - a.GetElementValue((GameDefine.EFiveElements)i);
						}
					});
					
					typeLabelText = GameDefine.cFiveElementsName[i] + "属性攻撃力" ;
					break;
				}
			}
		}

	}
	
	
	/// <summary>
	/// フィルター
	/// チェックボタン用
	/// </summary>
	private List<Majin> FilterImpl(
		List<string> typeCons,
		List<string> rareCons,
		List<string> defCons,
		bool protect,
		List<string> lvCons,
		List<string> awCons,
		List<string> evCons,
		List<string> partsCons
	){
		// Groups combine as AND and codes within a group as OR: a unit passes a group when any
		// selected code in it matches, and the first failing group skips it.
		var newMjList = new List<Majin>();

		//「絞り込む」ボタンがすべて選択されていないと、絞込条件を満たされないので、空のリストを返す
		if (rareCons.Count==0) {
			return newMjList;
		}
		if (lvCons.Count==0) {
			return newMjList;
		}
		if (awCons.Count==0) {
			return newMjList;
		}
		if (evCons.Count==0) {
			return newMjList;
		}
		if (partsCons.Count==0) {
			return newMjList;
		}

		foreach (Majin item in m_list) {
			
			// The name cRarityNamesForFilter gives for item.Rarity must equal one of the
			// registered strings, such as "SR", for the unit to pass.
			var r = GameDefine.cRarityNamesForFilter[item.Rarity];
			
			//レアリティ絞込み
			var isR = false;
			foreach (string str in rareCons) {

				//レアリティが条件に合わなければ、条件に一致しないとしてスキップする
				if (str == r) {
					isR = true;
					break;
				}
			}
			if(!isR){
				continue;
			}


			//属性（型）絞込み
			if(typeCons.Count > 0) {

				// Reached only when a type toggle is checked; with none checked every type passes,
				// unlike rarity, where an empty selection returns an empty list.
				bool isT = false;
				foreach (string stk in typeCons) {
					if (stk == ((int)item.Type).ToString()) {
						isT = true;
						break;
					}
				}
				if(!isT) {
					continue;
				}

			}


			//デフェンス絞込み
			if(defCons.Count > 0) {

				bool isD = false;
				foreach (string stk in defCons) {
					if (stk == ((int)item.Elements).ToString()) {
						isD = true;
						break;
					}
				}
				if(!isD) {
					continue;
				}
			}
				

			//プロテクター絞込み
			bool isP = false;
			if(protect && item.Protect) {
				isP = true;
			}
			else if(!protect){
				isP = true;
			}
			if(!isP) {
				continue;
			}


			//レベル絞込み
			bool isL = false;
			// A unit with LvLimit 50 and Lv 50 matches only LEVEL_MAX, one with Lv 49 only
			// LEVEL_MAX_UNDER, and one whose Lv exceeds LvLimit matches neither, so checking both
			// buttons still drops it.
			foreach (string stk in lvCons) {
				if (stk == LEVEL_MAX) {
					if (item.LvLimit == item.Lv) {
						isL = true;
						break;
					}
				}
				else if(stk == LEVEL_MAX_UNDER) {
					if (item.LvLimit > item.Lv) {
						isL = true;
						break;
					}
				}
			}
			if (!isL) {
				continue;
			}
			
			
			//覚醒有無絞込み
			bool isA = false;
			foreach (string st in awCons) {
				if(st == NO_AWAKENING) {
					if (!item.IsAwakening) {
						isA = true;
						break;
					}
				}
				else if(st == AWAKENING) {
					if(item.IsAwakening) {
						isA = true;
						break;
					}
				}
			}
			if (!isA) {
				continue;
			}
			

			//進化済有無絞込み
			bool isEv = false;
			// As with awakening, NO_EVOLUTION is tested first, and a unit passes when any checked
			// code matches its IsEvolution state.
			foreach (string st in evCons) {
				if(st == NO_EVOLUTION) {
					if (!item.IsEvolution) {
						isEv = true;
						break;
					}
				}
				else if(st == EVOLUTION) {
					if(item.IsEvolution) {
						isEv = true;
						break;
					}
				}
			}
			if (!isEv) {
				continue;
			}
			
			
			//パーツ装着絞込み
			bool isPa = false;
			// ALL passes a unit only when HasAllParts is true; every other code passes a unit
			// whose part in that slot is non-null, so checking left arm and wing keeps a unit
			// fitted with either. BACK_FOOT checks the eHindFoot slot.
			foreach (string pa in partsCons) {
				if(pa == ALL) {
					if (item.HasAllParts()) {
						isPa = true;
						break;
					}
				}
				else if(pa == LEFT_ARM) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eLeftArm) != null) {
						isPa = true;
						break;
					}
				}
				else if(pa == RIGHT_ARM) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eRightArm) != null) {
						isPa = true;
						break;
					}
				}
				else if(pa == WING) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eWing) != null) {
						isPa = true;
						break;
					}
				}
				else if(pa == LEG) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eLeg) != null) {
						isPa = true;
						break;
					}
				}
				else if(pa == FRONT_FOOT) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eFrontFoot) != null) {
						isPa = true;
						break;
					}
				}
				else if(pa == BACK_FOOT) {
					if(item.GetMajinPart( GameDefine.EMajinPart.eHindFoot) != null) {
						isPa = true;
						break;
					}
				}
			}
			if (!isPa) {
				continue;
			}

			// Units are added in m_list order, so a Sort done beforehand carries over into the
			// filtered list.
			newMjList.Add(item);

		}

		return newMjList;
	}
}
