/*
 * Stores one screen's sort choice: a sort type label plus an ascending or descending order. It
 * keeps that choice in BRARIVELApp.LocalSortData under the screen name followed by "Sort".
 * Constructors that take a screen name reload the store and prefer the saved pair over any
 * default, and Save writes the current pair back. The SortScoreName overloads each turn one kind
 * of game or network object into a string key. They choose a branch by the first keyword found
 * inside SortType and zero-pad the numeric part, in decimal or hex, so plain string comparison
 * follows numeric order; a name is usually appended to break ties. The two name comparers order
 * Unity objects by name in the direction that the OrderType setter records.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using BRARIVEL.Net.Master;

//ソート情報
public class SortData
{
    /// <summary>
    /// Prefix of the storage key. It stays null when the two-argument constructor is used.
    /// </summary>
    string m_screenName; //ソートを保存するスクリーンの名前
    /// <summary>
    /// Label whose contained keyword picks the SortScoreName branch, for example "入手" or "属性・木".
    /// </summary>
    string m_sortType; //ソートタイプ
    /// <summary>
    /// Always a single character, "昇" or "降", because the OrderType setter normalizes every value
    /// it receives.
    /// </summary>
    string m_orderType; //昇順降順の値
    /// <summary>
    /// Set together with m_orderType by the OrderType setter and read only by the two name
    /// comparers.
    /// </summary>
    bool m_orderByAsc = true;


    //コンストラクタ(一度ローカルにある物からSortTypeを取得する。ローカルから取得できない場合は既定値)
    public SortData(string screenName)
    {
        // The key is screenName + "Sort", so each screen keeps its own saved pair.
        this.m_screenName = screenName;

        //ローカルデータを取得
        BRARIVELApp.LocalSortData.Load();

		//ローカルから取得
		string[] value = BRARIVELApp.LocalSortData.Get<string[]>(screenName + "Sort");
	
		// A saved array is used only when it has elements. Index 0 is the sort type and index 1 is
		// the order text, in the same order that Save writes them.
		if (value != null && value.Length > 0) {
			this.SortType = value [0];
			this.OrderType = value [1];
		} else {
			// Built-in default. "昇順" goes through the OrderType setter and is stored as "昇" with
			// ascending order.
			this.SortType = "入手";
			this.OrderType = "昇順";
		}
    }
	
    /// <summary>
    /// m_screenName stays null here. C# concatenates null as empty text, so a later Save would
    /// write under the bare key "Sort".
    /// </summary>
    public SortData(string sortType, string orderType)
    {
        this.SortType = sortType;
        this.OrderType = orderType;
    }

    //コンストラクタ(一度ローカルにある物からSortTypeを取得する。ローカルから取得できない場合は指定された値)
    public SortData(string screenName, string sortType, string orderType)
    {
        this.m_screenName = screenName;

        //ローカルデータを取得
        BRARIVELApp.LocalSortData.Load();

        //ローカルから取得
        string[] value = BRARIVELApp.LocalSortData.Get<string[]>(screenName + "Sort");

        // A saved pair takes precedence over the arguments, which apply only when nothing is
        // stored for this screen.
        if (value != null && value.Length > 0)
        {
            this.SortType = value[0];
            this.OrderType = value[1];
        }
        else
        {
            this.SortType = sortType;
            this.OrderType = orderType;
        }
    }

    public string SortType
    {
        get
        {
            return this.m_sortType;
        }
        set
        {
            this.m_sortType = value;   
        }
    }

    public string OrderType
    {
        get
        {
            return this.m_orderType;
        }
        set
        {
			// The pattern contains no regex metacharacters, so this is a plain containment test.
			// "昇順" gives "昇" and ascending, while "降順", an empty string or any other text gives
			// "降" and descending. A null value makes Regex.Match throw ArgumentNullException.
			if(Regex.Match(value, "昇").Success)
			{
				this.m_orderType = "昇";
				this.m_orderByAsc = true;
			}
			else
			{				
				this.m_orderType = "降";
				this.m_orderByAsc = false;
			}
        }
    }

    //目の前の値を保存
    public void Save()
    {
        // Saves the normalized single character. It passes through the setter again unchanged when
        // the constructors reload it.
        string[] value = { this.SortType, this.OrderType};
        BRARIVELApp.LocalSortData.Set(m_screenName + "Sort", value);
        BRARIVELApp.LocalSortData.Save();
    }

    /// <summary>
    /// Comparison delegate for Transforms. Objects named "dummy" go first; the rest are ordered by
    /// name with string.Compare, which is culture-sensitive, ascending when m_orderByAsc is true
    /// and reversed otherwise.
    /// </summary>
    public int SortByNumericNameDesc(Transform a, Transform b)
    {
		// a is checked before b, so when both are named "dummy" the result is -1.
		if(a.name.Equals( "dummy" ))
			return -1;

		if(b.name.Equals( "dummy" ))
			return 1;

		if(this.m_orderByAsc)
			return string.Compare(a.name, b.name);
		else
			return string.Compare(b.name, a.name);
    }

    /// <summary>
    /// Same name ordering as the Transform version, with no "dummy" handling.
    /// </summary>
    public int SortByNumericNameDesc(GameObject a, GameObject b)
    {
        if (this.m_orderByAsc)
            return string.Compare(a.name, b.name);
        else
            return string.Compare(b.name, a.name);
    }

    //->戦友用
    public string SortScoreName( BRARIVEL.DemonData majin )
	{
        // A null demon gets the fallback key.
        if (majin == null)
        {
            return "ffffffffffffffff";
        }

		// Branches are tested from top to bottom and the first keyword contained in SortType wins.
		// A label that contains two keywords therefore follows the earlier branch.
		if(Regex.Match(this.SortType, "入手").Success)
        {
	        // The ID alone, padded to 16 digits. No name is appended.
	        return majin.ID.ToString("d16");
        }
		else if(Regex.Match(this.SortType, "レベル").Success)
        {
	        // Example: Level 12 and Name "A" give "0000000000000012A". Equal levels then fall back
	        // to name order.
	        return (majin.Level).ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "名前").Success)
        {
	        // The bare name, with no numeric prefix.
	        return majin.Name;
        }
		else if(Regex.Match(this.SortType, "レアリティ").Success)
        {
	        return majin.Rarity.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "エーテル").Success)
        {
	        return majin.Cost.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "耐久力").Success)
        {
            return majin.HP.ToString("d16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "免疫力").Success)
        {
            return majin.Immunity.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "防御力").Success)
        {
            return majin.Armor.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "機動力").Success)
        {
            return majin.MoveRange.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "攻撃力").Success)
        {
            return majin.Power.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "俊敏力").Success)
        {
            return majin.Speed.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "種族").Success)
        {
            return majin.Race.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "タイプ").Success)
        {
            // Type is cast to int first, because the "d16" format needs an integral value.
            return ((int)majin.Type).ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "最大射程").Success)
        {
            // These three keys are padded like the others, so 9 sorts before 10 as text.
            return majin.AttackMaxRange.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "反撃率").Success)
        {
            return majin.Counter.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "照準").Success)
        {
            return majin.Aim.ToString("d16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・木").Success)
        {
            // Element 1 padded to 4 digits, then the name, then the rarity as the last
            // tie-breaker. Example: value 3 and rarity 5 give "0003" + Name + "0005".
            return majin.ElementsList[1].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
		else if(Regex.Match(this.SortType, "属性・火").Success)
        {
			return majin.ElementsList[2].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
		else if(Regex.Match(this.SortType, "属性・土").Success)
        {
            return majin.ElementsList[3].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
		else if(Regex.Match(this.SortType, "属性・金").Success)
        {
            return majin.ElementsList[4].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
		else if(Regex.Match(this.SortType, "属性・水").Success)
        {
			return majin.ElementsList[5].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
		else if(Regex.Match(this.SortType, "属性・無").Success)
        {
			// Demons whose Elements equals 6 get the "00" prefix, and all others get "01". Under
			// this key the value-6 group comes first.
			if(majin.Elements == 6)
			{
				return "00" + majin.Name + majin.Rarity.ToString("d4");
			}
			else
			{
				return "01" + majin.Name + majin.Rarity.ToString("d4");
			}
        }
		else if(Regex.Match(this.SortType, "本体").Success)
        {
            // An all-zero prefix for demons, while the DemonPartsData overload gives parts an
            // all-'f' prefix under 本体. When both kinds are compared together, demons come before
            // parts.
            return "0000000000000000" + majin.Name;
        }
		else if(Regex.Match(this.SortType, "パーツ").Success)
        {
	        return "ffffffffffffffff" + majin.Name;
        }
        else
        {
			// Fallback for an unknown label. The letter 'f' follows every digit in ordinal order,
			// so these keys come after all-digit keys of the same width.
			return "ffffffffffffffff";
        }
    }

    //戦友 魔人パーツ
    public string SortScoreName(BRARIVEL.DemonPartsData majin)
    {
        // Mirrors the DemonData overload without the レベル, エーテル, 種族, タイプ, 最大射程, 反撃率 and 照準 keys.
        // Those labels reach the fallback.
        if (majin == null)
        {
            return "ffffffffffffffff";
        }

        // Branch order decides the result in the same first-match way as the other overloads.
        if (Regex.Match(this.SortType, "入手").Success)
        {
            return majin.ID.ToString("d16");
        }
        else if (Regex.Match(this.SortType, "名前").Success)
        {
            return majin.Name;
        }
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
            return majin.Rarity.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "耐久力").Success)
        {
            return majin.HP.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "免疫力").Success)
        {
            return majin.Immunity.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "防御力").Success)
        {
            return majin.Armor.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "機動力").Success)
        {
            return majin.MoveRange.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "攻撃力").Success)
        {
            return majin.Power.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "俊敏力").Success)
        {
            return majin.Speed.ToString("d16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・木").Success)
        {
            return majin.ElementsList[1].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
        else if (Regex.Match(this.SortType, "属性・火").Success)
        {
            return majin.ElementsList[2].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
        else if (Regex.Match(this.SortType, "属性・土").Success)
        {
            return majin.ElementsList[3].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
        else if (Regex.Match(this.SortType, "属性・金").Success)
        {
            return majin.ElementsList[4].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
        else if (Regex.Match(this.SortType, "属性・水").Success)
        {
            return majin.ElementsList[5].ToString("d4") + majin.Name + majin.Rarity.ToString("d4");
        }
        else if (Regex.Match(this.SortType, "属性・無").Success)
        {
            // The same "00"/"01" split on Elements == 6 as for demons.
            if (majin.Elements == 6)
            {
                return "00" + majin.Name + majin.Rarity.ToString("d4");
            }
            else
            {
                return "01" + majin.Name + majin.Rarity.ToString("d4");
            }
        }
        else if (Regex.Match(this.SortType, "本体").Success)
        {
            // The prefixes are reversed from DemonData. 本体 puts parts after demons, and パーツ puts
            // them first.
            return "ffffffffffffffff" + majin.Name;
        }
        else if (Regex.Match(this.SortType, "パーツ").Success)
        {
            return "0000000000000000" + majin.Name;
        }
        else
        {
            return "ffffffffffffffff";
        }
    }

    //->武器
    public string SortScoreName(BRARIVEL.WeaponData data)
    {
        // No null check here. The first branch reads data directly.
        if (Regex.Match(this.SortType, "入手").Success)
        {
			return data.ID.ToString("d16");
        }
        else if (Regex.Match(this.SortType, "レベル").Success)
        {
			// Furigana, rather than the display name, serves as the tie-breaker and as the whole
			// key for 名前.
			return data.Lv.ToString("d16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "名前").Success)
        {
			return data.Furigana;
		}
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
			return data.Rarity.STAR.ToString("d16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "コスト").Success)
        {
			return data.Cost.ToString("d16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "種類").Success)
        {
            // Category, then star rarity, each padded to 16 digits, with no text tie-breaker.
            return data.Category.ToString("d16") + data.Rarity.STAR.ToString("d16");
        }
        else if (Regex.Match(this.SortType, "耐久力").Success)
        {
			return data.MaxHP.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "防御力").Success)
        {
			return data.Armor.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "攻撃力").Success)
        {
			return data.Power.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・木").Success && data.AttackElement == 0)
        {
			return data.AttackElementPower.ToString("d16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "属性・火").Success && data.AttackElement == 1)
        {
			return data.AttackElementPower.ToString("d16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "属性・土").Success && data.AttackElement == 2)
        {
			return data.AttackElementPower.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・金").Success && data.AttackElement == 3)
        {
			return data.AttackElementPower.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・水").Success && data.AttackElement == 4)
        {
			return data.AttackElementPower.ToString("d16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・無").Success)
        {
			// 属性・無 does not check AttackElement, so every weapon is keyed by its element power.
			return data.AttackElementPower.ToString("d16") + data.Furigana;
		}
		else
        {
			return "ffffffffffffffff";
        }
    }
    #region BRARIVEL.ItemData用
    /// <summary>
    /// Both overloads cast to ItemData so the ItemData overload handles them. The object keeps its
    /// runtime type, which lets the `as` test under 属性 still recognize a MaterialData.
    /// </summary>
    public string SortScoreName(BRARIVEL.JunkData data) { return SortScoreName((BRARIVEL.ItemData)data); }
    public string SortScoreName(BRARIVEL.MaterialData data) { return SortScoreName((BRARIVEL.ItemData)data); }

    //->システム入手アイテム
    public string SortScoreName(BRARIVEL.ItemData item)
    {
        // A null rarity counts as 0 for the rarity, kind and 属性 keys.
        int cn = item.Rarity == null ? 0 : item.Rarity.CN;
        // cn is computed before the branches, so a null Rarity affects only the keys that use cn.
        if (Regex.Match(this.SortType, "入手").Success)
        {
            return item.ID.ToString("d16");
        }
        else if (Regex.Match(this.SortType, "名前").Success)
        {
            return item.Furigana;
        }
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
            // Rarity, then kind, each padded to 4 digits, then Furigana. Example: cn 2 and Kind 7
            // give "00020007" + Furigana.
            return cn.ToString("d4") + item.Kind.ToString("d4") + item.Furigana;
        }
        else if (Regex.Match(this.SortType, "種類").Success)
        {
            // The same parts as the rarity key, with kind and rarity swapped so kind is compared
            // first.
            return item.Kind.ToString("d4") + cn.ToString("d4") + item.Furigana;
        }
        else if (Regex.Match(this.SortType, "属性").Success)
        {
            // 素材
            BRARIVEL.MaterialData material = item as BRARIVEL.MaterialData;
            // Only materials have an element key. Any other item falls through to the fallback
            // below.
            if (material != null)
            {
                return material.Elements.ToString("d4") + cn.ToString("d4") + item.Furigana;
            }
        }
        return "ffffffffffffffff";
    }
    #endregion
    #region ShopItemData用
    /// <summary>
    /// Name sorting uses the shop item's Kana. Rarity and kind are delegated to the overload that
    /// matches ItemBase's type.
    /// </summary>
    public string SortScoreName(ShopItemData item)
    {
        if (Regex.Match(this.SortType, "名前").Success)
        {
            return item.Kana;
        }
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
            // A null ItemBase falls through to the fallback key at the end.
            if (item.ItemBase != null)
            {
                return SortScoreName(item.ItemBase);
            }
        }
        else if (Regex.Match(this.SortType, "種類").Success)
        {
            if (item.ItemBase != null)
            {
                return SortScoreName(item.ItemBase);
            }
        }
        return "ffffffffffffffff";
    }
    #endregion

#region NiceStreet 関連
    //->ナイスストリート用
    public string SortScoreName(BRARIVEL.Net.ResFriend.Friend data)
    {
        // RANK padded to 8 digits.
        if (Regex.Match(this.SortType, "RANK").Success)
        {
            return data.RANK.ToString("d8");
        }
        else if (Regex.Match(this.SortType, "武功章数").Success)
        {
            return data.TAC_RANK.ToString("d8");
        }
        else if (Regex.Match(this.SortType, "最終ログイン").Success)
        {
            // The LAST_LOGIN text is used as it comes, so its order follows its own text format.
            return data.STATUS.LAST_LOGIN;
        }
        else
        {
            return "ffffffffffffffff";
        }
    }
    //->ナイスストリート用
    public string SortScoreName(PopupAgeMoonLine data)
    {
        // Returns "0", "1" or "2" as a rank when the item matches the selected group, and "NONE"
        // otherwise. Callers compare these short strings rather than padded numbers.
        if(Regex.Match(this.SortType, "高活性三種").Success)
        {
            System.DateTime day = BRARIVEL.Net.NetworkManager.ServerTime.DateTime;
            // The race list is taken for the current server date.
            MstDemon.Race[] d = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetCycleListFromDate(day);
            // Fewer than 15 entries returns "NONE" before any indexing, which protects the reads
            // at indices 12 to 14.
            if (d.Length < 15)
                return "NONE";
            
            //パワー順
            System.Array.Sort(d,
                (MstDemon.Race i, MstDemon.Race j) =>
                {
                    // Sorts in place in descending POWER order, since j - i is positive when j is
                    // stronger.
                    return j.POWER - i.POWER;
                }
           );

            //高活3種
            if (d[0].CN == data.cn)
                return "0";
            // After the sort, index 0 is the strongest race. A match at index 0, 1 or 2 gives rank
            // "0", "1" or "2", and any other race falls through to "NONE".
            if (d[1].CN == data.cn)
                return "1";
            if (d[2].CN == data.cn)
                return "2";
        }
        else if (Regex.Match(this.SortType, "低活性三種").Success)
        {
            // The low-activity branch reads the same date-based list and applies the same length
            // check.
            System.DateTime day = BRARIVEL.Net.NetworkManager.ServerTime.DateTime;
            MstDemon.Race[] d = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetCycleListFromDate(day);
            if (d.Length < 15)
                return "NONE";

            //パワー順
            System.Array.Sort(d,
                (MstDemon.Race i, MstDemon.Race j) =>
                {
                    return j.POWER - i.POWER;
                }
           );

            //低活3種
            if (d[14].CN == data.cn)
                return "0";
            // After the same descending sort, indices 14, 13 and 12 are the 15th, 14th and 13th
            // strongest. They give ranks "0", "1" and "2" in that order.
            if (d[13].CN == data.cn)
                return "1";
            if (d[12].CN == data.cn)
                return "2";
        }
        else if (Regex.Match(this.SortType, "妖怪").Success)
        {
            // Each race label accepts a single cn value. A match gives "0" and anything else ends
            // at "NONE".
            if (data.cn == 1) return "0";
        }
        else if (Regex.Match(this.SortType, "鬼神").Success)
        {
            if (data.cn == 2) return "0";
        }
        else if (Regex.Match(this.SortType, "精霊").Success)
        {
            if (data.cn == 3) return "0";
        }
        else if (Regex.Match(this.SortType, "魔獣").Success)
        {
            if (data.cn == 4) return "0";
        }
        else if (Regex.Match(this.SortType, "聖獣").Success)
        {
            if (data.cn == 5) return "0";
        }
        else if (Regex.Match(this.SortType, "妖魔").Success)
        {
            if (data.cn == 6) return "0";
        }
        else if (Regex.Match(this.SortType, "巨神").Success)
        {
            if (data.cn == 7) return "0";
        }
        else if (Regex.Match(this.SortType, "邪霊").Success)
        {
            if (data.cn == 8) return "0"; 
        }
        else if (Regex.Match(this.SortType, "機神").Success)
        {
            if (data.cn == 9) return "0";
        }
        else if (Regex.Match(this.SortType, "魔龍").Success)
        {
            if (data.cn == 10) return "0"; 
        }
        else if (Regex.Match(this.SortType, "旧神").Success)
        {
            if (data.cn == 11) return "0"; 
        }
        else if (Regex.Match(this.SortType, "異形").Success)
        {
            if (data.cn == 12) return "0"; 
        }
        else if (Regex.Match(this.SortType, "天魔").Success)
        {
            if (data.cn == 13) return "0";
        }
        else if (Regex.Match(this.SortType, "大神").Success)
        {
            if (data.cn == 14) return "0";
        }
        else if (Regex.Match(this.SortType, "悪魔").Success)
        {
            if (data.cn == 15) return "0"; 
        }
        // Also reached when a rank branch finds no match and when the label is unknown.
        return "NONE";
    }
#endregion    

    //->魔人
    public string SortScoreName(Majin majin)
    {
        // The Majin overloads pad hex digits with "x16" rather than decimal digits.
        if (majin == null)
        {
            return "ffffffffffffffff";
        }

        if(Regex.Match(this.SortType, "入手").Success)
        {
	        // Example: Acquisition 255 gives "00000000000000ff". The width is fixed, so longer
	        // numbers never reorder shorter ones.
	        return majin.Acquisition.ToString("x16");
        }
        else if(Regex.Match(this.SortType, "レベル").Success)
        {
	        return majin.Lv.ToString("x16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "名前").Success)
        {
	        return majin.Name;
        }
        else if(Regex.Match(this.SortType, "レアリティ").Success)
        {
	        return majin.Rarity.ToString("x16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "エーテル").Success)
        {
	        return majin.Cost.ToString("x16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "耐久力").Success)
        {
			return majin.MaxHP.ToString("x16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "免疫力").Success)
        {
            return majin.Immunity.ToString("x16") + majin.Name;
        }
        else if(Regex.Match(this.SortType, "防御力").Success)
        {
            return majin.Armor.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "機動力").Success)
        {
            return majin.MoveRange.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "攻撃力").Success)
        {
            return majin.Power.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "俊敏力").Success)
        {
            return majin.Speed.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "種族").Success)
        {
			// The enum is cast to int so it can be formatted as hex.
			return ((int)majin.Race).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "タイプ").Success)
        {
			return ((int)majin.Type).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "最大射程").Success)
        {
			// Maximum range is not stored on the Majin. It is read from the attack data found by
			// AttackID.
			return Attack.GetAttackData(majin.AttackID).MaxRange.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "反撃率").Success)
        {
            return majin.CounterRate.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "照準").Success)
        {
            return majin.Sighting.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・木").Success)
        {
            // Element strength comes from GetElementValue for the named element.
            return majin.GetElementValue( GameDefine.EFiveElements.eTree ).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・火").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eFire).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・土").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eSoil).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・金").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eGold).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・水").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eWater).ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "属性・無").Success)
        {
			// The element enum, then the acquisition order, then the name. Within one element,
			// earlier-acquired Majin come first.
			return ((int)majin.Elements).ToString("x16") + majin.Acquisition.ToString("x16") + majin.Name;
        }
		else if(Regex.Match(this.SortType, "本体").Success)
        {
	        // Gives the all-zero prefix, where MajinParts uses all 'f' under 本体, so Majin come
	        // first in a mixed list.
	        return "0000000000000000" + majin.Name;
        }
		else if(Regex.Match(this.SortType, "パーツ").Success)
        {
			return "ffffffffffffffff" + majin.Name;
        }
        else
        {
			return "ffffffffffffffff";
        }
    }

    //->魔人
    public string SortScoreName(MajinParts majin)
    {
        // A null part gets the fallback key.
        if (majin == null)
        {
            return "ffffffffffffffff";
        }

        if (Regex.Match(this.SortType, "入手").Success)
        {
            return majin.Acquisition.ToString("x16");
        }
        else if (Regex.Match(this.SortType, "レベル").Success)
        {
            return majin.Lv.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "名前").Success)
        {
            return majin.Name;
        }
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
            return majin.Rarity.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "エーテル").Success)
        {
            return majin.Cost.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "耐久力").Success)
        {
            return majin.MaxHP.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "免疫力").Success)
        {
            return majin.Immunity.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "防御力").Success)
        {
            return majin.Armor.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "機動力").Success)
        {
            return majin.MoveRange.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "攻撃力").Success)
        {
            return majin.Power.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "俊敏力").Success)
        {
            return majin.Speed.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "種族").Success)
        {
            return ((int)majin.Race).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "タイプ").Success)
        {
            return ((int)majin.Type).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "最大射程").Success)
        {
            // Maximum range is looked up through the attack data, the same way as for Majin.
            return Attack.GetAttackData(majin.AttackID).MaxRange.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "反撃率").Success)
        {
            return majin.CounterRate.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "照準").Success)
        {
            return majin.Sighting.ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・木").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eTree).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・火").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eFire).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・土").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eSoil).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・金").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eGold).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・水").Success)
        {
            return majin.GetElementValue(GameDefine.EFiveElements.eWater).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "属性・無").Success)
        {
            // Unlike the Majin overload, no acquisition order sits between the element and the
            // name.
            return ((int)majin.Elements).ToString("x16") + majin.Name;
        }
        else if (Regex.Match(this.SortType, "本体").Success)
        {
            // The prefixes are reversed from Majin. Parts sort last under 本体 and first under パーツ.
            return "ffffffffffffffff" + majin.Name;
        }
        else if (Regex.Match(this.SortType, "パーツ").Success)
        {
            return "0000000000000000" + majin.Name;
        }
        else
        {
            return "ffffffffffffffff";
        }
    }

    /// <summary>
    /// Player weapon keys use hex padding and Furigana tie-breakers. There is no null check.
    /// </summary>
    public string SortScoreName(PlayerWeapons data)
	{
        if (Regex.Match(this.SortType, "入手").Success)
        {
			// The acquisition order alone. No Furigana is appended.
			return data.Acquisition.ToString("x16");
        }
        else if (Regex.Match(this.SortType, "レベル").Success)
        {
			return data.Lv.ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "名前").Success)
        {
			return data.Furigana;
		}
        else if (Regex.Match(this.SortType, "レアリティ").Success)
        {
			return data.Rarity.ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "エーテル").Success)
        {
			return data.Cost.ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "種類").Success)
        {
            return data.Type.ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "耐久力").Success)
        {
			return data.MaxHP.ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "防御力").Success)
        {
			return data.Armor.ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "攻撃力").Success)
        {
			// Attack power comes from the attack data found by AttackID.
			return Attack.GetAttackData(data.AttackID).Power.ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・木").Success)
        {
			// Element values are read from indices 1 to 5 of the attack data's Elements, in the
			// order 木, 火, 土, 金, 水.
			return Attack.GetAttackData(data.AttackID).Elements[1].ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "属性・火").Success)
        {
			return Attack.GetAttackData(data.AttackID).Elements[2].ToString("x16") + data.Furigana;
        }
        else if (Regex.Match(this.SortType, "属性・土").Success)
        {
			return Attack.GetAttackData(data.AttackID).Elements[3].ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・金").Success)
        {
			return Attack.GetAttackData(data.AttackID).Elements[4].ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・水").Success)
        {
			return Attack.GetAttackData(data.AttackID).Elements[5].ToString("x16") + data.Furigana;
		}
        else if (Regex.Match(this.SortType, "属性・無").Success)
        {
			// The weapon's own Elements value is cast to int and used as the key, with Furigana
			// appended.
			return ((int)data.Elements).ToString("x16") + data.Furigana;
		}
		else
        {
			// Fallback key for any label that no branch above matched.
			return "ffffffffffffffff";
        }
    }

}
