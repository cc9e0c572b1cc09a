/*
 * Wraps one terminology master entry for the glossary. NAME, KANA and DETAIL come from the master
 * data, IsNew is true when the cached library response has no entry with the same CN, and Category
 * groups the term by the first character of its reading. The static helpers walk all terminology
 * entries, keep those whose UNLOCK_CN is satisfied and wrap each in a GlossaryData before
 * filtering, counting or collecting categories. Each helper returns an empty result when the
 * terminology or unlock data is missing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BRARIVEL.Net.Master;

public class GlossaryData
{
	private BRARIVEL.Net.ResLibrary.List m_resData = null;
	private MstTerminology.List m_mstData = null;
	public int CN { get; private set; }
	
	public GlossaryData(MstTerminology.List term)
	{
		m_mstData = term;
		CN = term.CN;
		// The response lookup happens once here, so IsNew reflects the response cache at
		// construction time; with no library data, m_resData stays null and the term counts as
		// new.
		if (BRARIVEL.Net.NetworkManager.ResponseCache.LIBRARY != null && BRARIVEL.Net.NetworkManager.ResponseCache.LIBRARY.TERMINOLOGY != null)
		{
			var n = System.Array.Find<BRARIVEL.Net.ResLibrary.List>(BRARIVEL.Net.NetworkManager.ResponseCache.LIBRARY.TERMINOLOGY, (BRARIVEL.Net.ResLibrary.List t) => t.CN == CN);
			m_resData = n;
		}
	}

    public string NAME
    {
        get
        {
            return m_mstData.NAME;
        }
    }

    public bool IsNew
    {
        get
        {
            if (m_resData != null)
                return false;
            return true;
        }
    }

    public string KANA
    {
        get
        {
			return m_mstData.KANA;
        }
    }

    public string DETAIL
    {
        get
        {
			return m_mstData.DETAIL;
        }
    }

	/// <summary>
	/// 1:あ・か行 2:さ・た行 3:な・は行 4:ま・や行 5:ら・わ行 0:その他
	/// </summary>
	public int Category
	{
		get
		{
			// Only the first character of KANA is tested, with a space appended; an empty reading
			// becomes a single space and falls through to 0. For "さくら" the test string is "さ ",
			// which matches the second rule and gives 2.
			string s = string.IsNullOrEmpty(m_mstData.KANA) ? " " : m_mstData.KANA[0] + " ";
			// The ranges are hiragana code-point ranges, so a reading that starts with katakana or
			// kanji matches none of them and returns 0.
			if (Regex.Match(s, "[あ-お]|[か-こ]|[が-ご]").Success)
			{
				return 1;
			}
			if (Regex.Match(s, "[さ-そ]|[た-と]|[ざ-ぞ]|[だ-ど]").Success)
			{
				return 2;
			}
			if (Regex.Match(s, "[な-の]|[は-ほ]|[ば-ぼ]|[ぱ-ぽ]").Success)
			{
				return 3;
			}
			if (Regex.Match(s, "[ま-も]|や|ゆ|よ").Success)
			{
				return 4;
			}
			if (Regex.Match(s, "[ら-ろ]|わ|を|ん").Success)
			{
				return 5;
			}
			return 0;
		}
	}

    public static List<GlossaryData> GetTermsByCategory(int c)
    {
        List<GlossaryData> newsList = new List<GlossaryData>();

        if (MasterDataManager.SharedInstance.Cache.TERMINOLOGY == null || MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST == null
			|| MasterDataManager.SharedInstance.Cache.UNLOCK == null || MasterDataManager.SharedInstance.Cache.UNLOCK.LIST == null)
            return newsList;

		var ul = MasterDataManager.SharedInstance.Cache.UNLOCK;

        foreach (MstTerminology.List term in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
			if (ul.Satisfy(term.UNLOCK_CN))
			{
				GlossaryData item = new GlossaryData(term);
				// c = -1 selects every unlocked term regardless of category.
				if (item.Category == c)
					newsList.Add(item);
				else if (c == -1)
					newsList.Add(item);
			}
        }

        return newsList;
    }

    public static List<GlossaryData> GetNewTermsByCategory(int c)
    {
        List<GlossaryData> newsList = new List<GlossaryData>();
        if (MasterDataManager.SharedInstance.Cache.TERMINOLOGY == null || MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST == null
            || MasterDataManager.SharedInstance.Cache.UNLOCK == null || MasterDataManager.SharedInstance.Cache.UNLOCK.LIST == null)
            return newsList;

		var ul = MasterDataManager.SharedInstance.Cache.UNLOCK;

        foreach (MstTerminology.List term in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
			if (ul.Satisfy(term.UNLOCK_CN))
			{
				GlossaryData item = new GlossaryData(term);
				// Works like GetTermsByCategory but keeps only terms that have no matching library
				// entry.
				if (item.Category == c && item.IsNew)
					newsList.Add(item);
				else if (c == -1 && item.IsNew)
					newsList.Add(item);
			}
        }

        return newsList;
    }

    public static int GetNewTermNumber()
    {
        int num = 0;
        if (MasterDataManager.SharedInstance.Cache.TERMINOLOGY == null || MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST == null
            || MasterDataManager.SharedInstance.Cache.UNLOCK == null || MasterDataManager.SharedInstance.Cache.UNLOCK.LIST == null)
            return num;

		var ul = MasterDataManager.SharedInstance.Cache.UNLOCK;

        foreach (MstTerminology.List term in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
			if (ul.Satisfy(term.UNLOCK_CN))
			{
				GlossaryData item = new GlossaryData(term);
				// Counts unlocked terms that have no matching library entry, across all
				// categories.
				if (item.IsNew)
					num++;
			}
        }

        return num;
    }

    public static HashSet<int> GetNewCategoryNumber()
    {
        HashSet<int> categoryList = new HashSet<int>();
        if (MasterDataManager.SharedInstance.Cache.TERMINOLOGY == null || MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST == null
            || MasterDataManager.SharedInstance.Cache.UNLOCK == null || MasterDataManager.SharedInstance.Cache.UNLOCK.LIST == null)
            return categoryList;

		var ul = MasterDataManager.SharedInstance.Cache.UNLOCK;

        foreach (MstTerminology.List term in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
			if (ul.Satisfy(term.UNLOCK_CN))
			{
				GlossaryData item = new GlossaryData(term);
				// Collects each category that has at least one new unlocked term; the HashSet
				// keeps each category once.
				if (item.IsNew)
					categoryList.Add(item.Category);
			}
        }

        return categoryList;
    }

    public static HashSet<int> GetCategoryNumber()
    {
        HashSet<int> categoryList = new HashSet<int>();
        if (MasterDataManager.SharedInstance.Cache.TERMINOLOGY == null || MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST == null
            || MasterDataManager.SharedInstance.Cache.UNLOCK == null || MasterDataManager.SharedInstance.Cache.UNLOCK.LIST == null)
            return categoryList;

		var ul = MasterDataManager.SharedInstance.Cache.UNLOCK;

        foreach (MstTerminology.List term in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
			if (ul.Satisfy(term.UNLOCK_CN))
			{
				GlossaryData item = new GlossaryData(term);
				// Every unlocked term adds its category, so the set lists the categories that have
				// anything to show.
				categoryList.Add(item.Category);
			}
        }

        return categoryList;
    }
}
