/*
 * Collects a reward's contents as an ordered list of (data object, count) pairs and summarises
 * them for display as a name, a unit, a count, icon path and name, and frame sprite names. Each
 * constructor and Create factory fills the list from a login-bonus, present, quest or achievement
 * payload, always in the order demons, demon parts, weapons, items, junk, materials; Add can also
 * append entries one at a time. Every display property branches on the entry count. With one entry
 * it reads that entry; with several it picks a representative by type priority (plain item, junk,
 * material, demon, demon parts, weapon) through the GetItemData and GetData helpers; with none it
 * returns an empty string or 0. Name, Unit, Count and the icon and frame properties share that
 * priority and first-match lookup, so they all describe the same entry.
 */
using System.Collections.Generic;

/// <summary>
/// ログインボーナス申請,アイテム付与の際に使用するクラス
/// </summary>
public class RewardData
{
	/// <summary>
	/// Set to true only by the three login-bonus constructors. The present, quest and empty
	/// constructors and both Create factories leave it false, and Clear does not reset it.
	/// </summary>
	private bool m_needBonusIcon;
    /// <summary>
    /// Reward entries in insertion order, keyed by the game data object (typed as object so one
    /// list holds every kind), with the count as the value. Duplicates are kept as separate entries
    /// and never merged, and with several entries only the first of a type is summarised.
    /// </summary>
    private List<KeyValuePair<object, int>> objs = new List<KeyValuePair<object, int>>();

	/// <summary>
	/// Builds a login-bonus reward from the normal bonus container and marks it to show the bonus
	/// icon. For example, a container with 2 items and 1 demon yields 3 entries, so the properties
	/// take the multi-entry path.
	/// </summary>
	public RewardData (BRARIVEL.Net.ResLoginbonus.Normal r)
    {
		m_needBonusIcon = true;
		// Every CONTAINER list is enumerated directly, so each must be non-null; an empty list
		// simply adds nothing.
		foreach(var data in r.CONTAINER.DEMON)
			this.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in r.CONTAINER.DEMON_PARTS)
			this.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in r.CONTAINER.WEAPON)
			this.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in r.CONTAINER.ITEM)
			this.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in r.CONTAINER.JUNK)
			this.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in r.CONTAINER.MATERIAL)
			this.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);   
	}
	
	/// <summary>
	/// Same contents and bonus-icon flag as the normal login-bonus constructor, read from the
	/// complete bonus container.
	/// </summary>
	public RewardData (BRARIVEL.Net.ResLoginbonus.Complete r)
    {
		m_needBonusIcon = true;
        foreach (var data in r.CONTAINER.DEMON)
			this.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in r.CONTAINER.DEMON_PARTS)
			this.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in r.CONTAINER.WEAPON)
			this.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in r.CONTAINER.ITEM)
			this.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in r.CONTAINER.JUNK)
			this.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in r.CONTAINER.MATERIAL)
			this.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);
	}


	/// <summary>
	/// Same contents and bonus-icon flag as the normal login-bonus constructor, read from the extra
	/// bonus container.
	/// </summary>
	public RewardData (BRARIVEL.Net.ResLoginbonus.Extra r)
    {
		m_needBonusIcon = true;
        foreach (var data in r.CONTAINER.DEMON)
			this.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in r.CONTAINER.DEMON_PARTS)
			this.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in r.CONTAINER.WEAPON)
			this.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in r.CONTAINER.ITEM)
			this.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in r.CONTAINER.JUNK)
			this.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in r.CONTAINER.MATERIAL)
			this.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);
	}

    /// <summary>
    /// Fills from a received present, reading demon parts from PARTS rather than DEMON_PARTS;
    /// NeedBonusIcon stays false.
    /// </summary>
    public RewardData(BRARIVEL.Net.ResGet.GetPresent p)
    {
        foreach (var data in p.DEMON)
			this.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in p.PARTS)
			this.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in p.WEAPON)
			this.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in p.ITEM)
			this.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in p.JUNK)
			this.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in p.MATERIAL)
			this.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);        
    }

    /// <summary>
    /// Fills from a quest master reward. A null reward leaves the list empty, so every display
    /// property then returns an empty string or 0.
    /// </summary>
    public RewardData(BRARIVEL.Net.Master.MstQuest.Reward p)
	{
        if (p == null)
			return;
		
		foreach(var data in p.DEMON)
			this.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in p.DEMON_PARTS)
			this.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in p.WEAPON)
			this.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in p.ITEM)
			this.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in p.JUNK)
			this.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in p.MATERIAL)
			this.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);
	}

	/// <summary>
	/// Empty reward with NeedBonusIcon false; both Create factories start from it before adding
	/// entries.
	/// </summary>
	public RewardData()
	{}

    /// <summary>
    /// ログインボーナスアイコンを表示するかどうか.
    /// </summary>
    /// <value><c>true</c> if need bonus icon; otherwise, <c>false</c>.</value>
    public bool NeedBonusIcon
    {
        get
        {
            return m_needBonusIcon;
        }
    }

    public string Name
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.Name + "　他";

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.Name + "　他";

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.Name + "　他";

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return d.Name + "　他";

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return dp.Name + "　他";

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return w.Name + "　他";
            }
            else if (objs.Count == 1)
            {
                // The single key is tried as demon, demon part, item and weapon; a junk or
                // material key is named here only if it also casts to one of these.
                BRARIVEL.DemonData d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return d.Name;

                BRARIVEL.DemonPartsData dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return dp.Name;

                BRARIVEL.ItemData i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.Name;

                BRARIVEL.WeaponData w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.Name;

                // Reached when the single key matches none of the four casts.
                return string.Empty;
            }
            // Reached for an empty list, and for several entries when no entry matches any of the
            // six lookups.
            return string.Empty;
        }
    }

    /// <summary>
    /// Every branch returns an empty string, whatever the entries are.
    /// </summary>
    public string Furigana
    {
        get
        {
            if (objs.Count > 1)
            {
                return string.Empty;
            }
            else if (objs.Count == 1)
            {
                return string.Empty;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Picks the counter word for the representative entry using the same priority as Name. Demons
    /// and demon parts always get the fixed counter 体 rather than a property of the data.
    /// </summary>
    public string Unit
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.Unit;

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.Unit;

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.Unit;

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return "体";

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return "体";

                var w = this.GetData<BRARIVEL.WeaponData>();
                // Concatenating string.Empty turns a null weapon Unit into an empty string, so
                // this branch never returns null.
                if(w != null)
                    return w.Unit + string.Empty;
                return string.Empty;
            }
            else if (objs.Count == 1)
            {
                BRARIVEL.ItemData i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.Unit;

                BRARIVEL.JunkData j = objs[0].Key as BRARIVEL.JunkData;
                if (j != null)
                    return j.Unit;

                BRARIVEL.MaterialData m = objs[0].Key as BRARIVEL.MaterialData;
                if (m != null)
                    return m.Unit;

                BRARIVEL.DemonData d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return "体";

                BRARIVEL.DemonPartsData dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return "体";

                BRARIVEL.WeaponData w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.Unit + string.Empty;

                return string.Empty;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the count of the same entry that Name and the asset properties pick, not a sum. With
    /// [Item B x5, Item C x3, Demon A x1] it returns 5, the first plain item. An empty list gives
    /// 0.
    /// </summary>
    public int Count
    {
        get
        {
            if (objs.Count > 1)
            {
                int count = 0;
                // Checked first, so a plain item's count wins over junk, material, demon, parts
                // and weapon counts.
                var i = GetItemData();
                if (i != null)
                    return GetItemCount();

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return this.GetCount<BRARIVEL.JunkData>();

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return this.GetCount<BRARIVEL.MaterialData>();

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return this.GetCount<BRARIVEL.DemonData>();

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return this.GetCount<BRARIVEL.DemonPartsData>();

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return this.GetCount<BRARIVEL.WeaponData>();
                // count is never changed above, so this returns 0 when no entry matches a lookup.
                return count;
            }
            else if (objs.Count == 1)
            {
                // The single entry's count is returned whatever its type, including keys the
                // single-entry Name branch does not recognise.
                return objs[0].Value;
            }
            return 0;
        }
    }

    /// <summary>
    /// Returns the first entry that casts to ItemData but to neither MaterialData nor JunkData, so
    /// junk and material entries fall through to their own lookups; returns null when there is
    /// none.
    /// </summary>
    private BRARIVEL.ItemData GetItemData()
    {
        foreach (var obj in objs)
        {
            var item = obj.Key as BRARIVEL.ItemData;
            if (item != null)
            {
                var mat = obj.Key as BRARIVEL.MaterialData;
                var junk = obj.Key as BRARIVEL.JunkData;
                if (mat == null && junk == null)
                    return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first key in list order that casts to T, or null; later entries of the same type
    /// are never reached.
    /// </summary>
    private T GetData<T>() where T : class
    {
        foreach (var obj in objs)
        {
            T d = obj.Key as T;
            if ((T)d != null)
                return (T)d;
        }
        return (T)null;
    }

    /// <summary>
    /// Applies exactly the filter of GetItemData and returns that entry's count, so Count pairs
    /// with the item Name picks; returns 0 when no entry qualifies.
    /// </summary>
    private int GetItemCount()
    {
        foreach (var obj in objs)
        {
            var item = obj.Key as BRARIVEL.ItemData;
            if (item != null)
            {
                var mat = obj.Key as BRARIVEL.MaterialData;
                var junk = obj.Key as BRARIVEL.JunkData;
                if (mat == null && junk == null)
                    return obj.Value;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the count of the first key that casts to T, matching the entry GetData&lt;T&gt;
    /// returns; returns 0 when there is none.
    /// </summary>
    private int GetCount<T>() where T : class
    {
        foreach (var obj in objs)
        {
            T d = obj.Key as T;
            if ((T)d != null)
                return obj.Value;
        }
        return 0;
    }
    
	/// <summary>
	/// 司具の一部のアセットパス
	/// </summary>
	public virtual string AssetPartsName
    {
        // Only demon parts supply a parts asset name. With several entries the first demon part is
        // used even when another type is the representative for the other properties; every other
        // case returns an empty string.
        get
        {
            if (objs.Count > 1)
            {
                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if (dp != null)
                    return dp.AssetPartsName;

                return string.Empty;
            }
            else if (objs.Count == 1)
            {
                var dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                {
                    return dp.AssetPartsName;
                }
            }
            return string.Empty;
        }
    }

	/// <summary>
	/// With several entries, uses the same priority as Name and falls back to a fixed folder path
	/// when nothing matches. With one entry, only demon, demon part, item and weapon keys are read;
	/// anything else gives an empty string.
	/// </summary>
	public virtual string AssetIconPath
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.AssetIconPath;

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.AssetIconPath;

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.AssetIconPath;

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return d.AssetIconPath;

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return dp.AssetIconPath;

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return w.AssetIconPath;
                // Used only when no entry matches any of the six lookups; AssetIconName has a
                // matching fixed fallback for the same case.
                return "Icon/Other/";
            }
            else if (objs.Count == 1)
            {
                var d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return d.AssetIconPath;

                var dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return dp.AssetIconPath;

                var i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.AssetIconPath;

                var w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.AssetIconPath;
            }
            return string.Empty;
        }
    }

	/// <summary>
	/// Mirrors AssetIconPath case for case, so the path and the name returned belong to the same
	/// data object.
	/// </summary>
	public virtual string AssetIconName
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.AssetIconName;

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.AssetIconName;

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.AssetIconName;

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return d.AssetIconName;

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return dp.AssetIconName;

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return w.AssetIconName;
                // Fixed fallback name for the case where no entry matches, paired with the
                // fallback path in AssetIconPath.
                return "icon_other_01_0001";
            }
            else if (objs.Count == 1)
            {
                var d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return d.AssetIconName;
                var dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return dp.AssetIconName;
                var i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.AssetIconName;
                var w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.AssetIconName;
            }
            return string.Empty;
        }
    }

	/// <summary>
	/// Returns a rarity sprite or text name for the representative entry, and the property read
	/// depends on the type. Items, junk and materials use RaritySpriteName, and demons and demon
	/// parts use AssetRarityName. Weapons use RarityFrameText with several entries but
	/// AssetRarityName with one.
	/// </summary>
	public virtual string AssetFrameTxtName
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.RaritySpriteName;

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.RaritySpriteName;

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.RaritySpriteName;

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return d.AssetRarityName;

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return dp.AssetRarityName;

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return w.RarityFrameText;
                return string.Empty;
            }
            else if (objs.Count == 1)
            {
                var d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return d.AssetRarityName;

                var dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return dp.AssetRarityName;

                var i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.RaritySpriteName;

                var w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.AssetRarityName;
            }
            return string.Empty;
        }
    }

	/// <summary>
	/// Frame asset name of the same representative entry, read from AssetFrameName on every type;
	/// empty when the list is empty or no cast matches.
	/// </summary>
	public virtual string AssetFrameName
    {
        get
        {
            if (objs.Count > 1)
            {
                var i = GetItemData();
                if (i != null)
                    return i.AssetFrameName;

                var j = this.GetData<BRARIVEL.JunkData>();
                if(j != null)
                    return j.AssetFrameName;

                var m = this.GetData<BRARIVEL.MaterialData>();
                if(m !=  null)
                    return m.AssetFrameName;

                var d = this.GetData<BRARIVEL.DemonData>();
                if(d != null)
                    return d.AssetFrameName;

                var dp = this.GetData<BRARIVEL.DemonPartsData>();
                if(dp != null)
                    return dp.AssetFrameName;

                var w = this.GetData<BRARIVEL.WeaponData>();
                if(w != null)
                    return w.AssetFrameName;
                return string.Empty;
            }
            else if (objs.Count == 1)
            {
                var d = objs[0].Key as BRARIVEL.DemonData;
                if (d != null)
                    return d.AssetFrameName;

                var dp = objs[0].Key as BRARIVEL.DemonPartsData;
                if (dp != null)
                    return dp.AssetFrameName;

                var i = objs[0].Key as BRARIVEL.ItemData;
                if (i != null)
                    return i.AssetFrameName;

                var w = objs[0].Key as BRARIVEL.WeaponData;
                if (w != null)
                    return w.AssetFrameName;
            }
            return string.Empty;
        }
    }
    
	/// <summary>
	/// Factory for achievement rewards. A null input yields an empty reward instead of null, so its
	/// properties return empty strings and 0.
	/// </summary>
	public static RewardData Create(BRARIVEL.Net.Master.MstAchieve.Reward r)
	{
		var reward = new RewardData();
		if(r == null) return reward;
		
		foreach(var data in r.DEMON)
			reward.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in r.DEMON_PARTS)
			reward.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in r.WEAPON)
			reward.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in r.ITEM)
			reward.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in r.JUNK)
			reward.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in r.MATERIAL)
			reward.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);
		return reward;
	}
	
	/// <summary>
	/// Same as the achievement factory but reads a present container; NeedBonusIcon stays false.
	/// </summary>
	public static RewardData Create(BRARIVEL.Net.ResPresent.PresentContainer r)
	{
		var reward = new RewardData();
		if(r == null) return reward;
		
		foreach(var data in r.DEMON)
			reward.Add(new BRARIVEL.DemonData(data.CN, 1), data.COUNT);
        foreach (var data in r.DEMON_PARTS)
			reward.Add(new BRARIVEL.DemonPartsData(data.CN, 1, 40), data.COUNT);
        foreach (var data in r.WEAPON)
			reward.Add(new BRARIVEL.WeaponData(data.CN), data.COUNT);
		foreach (var data in r.ITEM)
			reward.Add(new BRARIVEL.ItemData(data.CN, 1), data.COUNT);
		foreach (var data in r.JUNK)
			reward.Add(new BRARIVEL.JunkData(data.CN), data.COUNT);
        foreach (var data in r.MATERIAL)
			reward.Add(new BRARIVEL.MaterialData(data.CN), data.COUNT);
		return reward;
	}

    /// <summary>
    /// Appends without merging: adding the same item twice gives two entries and switches the
    /// summary to the multi-entry path. The count defaults to 0 when omitted.
    /// </summary>
    public void Add(BRARIVEL.ItemData data, int c = 0)
    {
        objs.Add(new KeyValuePair<object, int>(data, c));
    }

    public void Add(BRARIVEL.DemonData data, int c = 0)
    {
        objs.Add(new KeyValuePair<object, int>(data, c));
    }
    public void Add(BRARIVEL.DemonPartsData data, int c = 0)
    {
        objs.Add(new KeyValuePair<object, int>(data, c));
    }

    public void Add(BRARIVEL.WeaponData data, int c = 0)
    {
        objs.Add(new KeyValuePair<object, int>(data, c));
    }

    /// <summary>
    /// Empties the entries, so every property returns its empty value afterwards; NeedBonusIcon
    /// keeps its current value.
    /// </summary>
    public void Clear()
    {
        objs.Clear();
    }
}
