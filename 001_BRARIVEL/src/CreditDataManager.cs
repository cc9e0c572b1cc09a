/*
 * Groups localization keys into numbered credit pages. parse splits each key on underscores and
 * uses field 2 as the page index, fields 3 and 4 as the label number and font size, and field 5 as
 * the page delay. Get, GetDelayTime, GetLabelMaxNumber and SetLabel read pages back by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditDataManager
{
	#region inner class
	public class CreditData
	{
		public int delay;
		public List<string> creditStringList = new List<string>();
		public List<int> labelNumberList = new List<int>();
		public List<int> fontSizeList = new List<int>();
		
		public void AddData(string str)
		{
			creditStringList.Add(Localization.Get(str));
			string[] array = str.Split(new char[]{'_'});
			// A key needs at least five underscore-separated fields, and fields 3 and 4 must be
			// integers, or int.Parse and indexing throw.
			labelNumberList.Add(int.Parse(array[3]));
			fontSizeList.Add(int.Parse(array[4]));
		}
	}
	#endregion

	#region member variable
	private Dictionary<int, CreditData> m_creditData = new Dictionary<int, CreditData>();
	#endregion

	#region public func

	public void parse(string str)
	{
		string[] array = str.Split(new char[]{'_'});

		int index = int.Parse(array[2]);

		if (m_creditData.ContainsKey(index))
		{
			m_creditData[index].AddData(str);
		}
		else
		{
			m_creditData[index] = new CreditData();
			m_creditData[index].AddData(str);
			// Only the first key seen for a page sets its delay, so that key needs a sixth,
			// integer field; later keys for the same page leave the delay as it is.
			m_creditData[index].delay = int.Parse(array[5]);
		}
	}

	public CreditData Get(int index)
	{
		return m_creditData.ContainsKey(index) ? m_creditData[index] : null;
	}

	/// <summary>
	/// Returns 0 when no page has been parsed.
	/// </summary>
	public int GetLabelMaxNumber()
	{
		int n = 0;	
		foreach(var value in m_creditData.Values)
		{
			for(int i = 0;i < value.labelNumberList.Count;i++)
			{
				n = Mathf.Max(n,value.labelNumberList[i]);
			}
		}
		return n;
	}

	public int GetDelayTime(int index)
	{
		// The index must already be parsed, since Get returns null for unknown pages.
		return Get(index).delay;
	}

	/// <summary>
	/// ularray needs at least as many labels as the page has strings; any extra labels keep their
	/// old text.
	/// </summary>
	public void SetLabel(int index, UILabel[] ularray)
	{
		CreditData cd = Get(index);
		for(int j = 0;j < cd.creditStringList.Count;j++)
		{
			ularray[j].text = cd.creditStringList[j];
			ularray[j].fontSize = cd.fontSizeList[j];
		}
	}

	#endregion
}
