/*
 * Remembers which popups, by number, have been opened, keeping a cached copy of the saved array
 * for lookups.
 */
using System.Collections.Generic;
using System;

public class PopupData : LocalSaveData
{
	public PopupData(string url) : base(url)
	{
		m_popupNoArray = PopupNoArray;
	}

	/// <summary>
	/// Each read reloads from storage, unlike IsOpened, which uses the copy taken at construction
	/// and refreshed by SaveData.
	/// </summary>
	public int[] PopupNoArray 
	{
		get
		{
			Load ();
			return Get<int[]>("PopupNo") ?? new int[]{};
		}
		set
		{
			Set("PopupNo", value);
			Save();
		}
	}

	public bool IsOpened(int no)
	{
		return Array.IndexOf(m_popupNoArray, no) != -1;
	}

	public void SaveData(int no)
	{
		// A number already recorded is not added twice.
		if (IsOpened(no))
		{
			return;
		}

		var list = new List<int> (m_popupNoArray);
		                         
		list.Add (no);
		PopupNoArray = list.ToArray ();
		m_popupNoArray = list.ToArray ();
	}

	int[] m_popupNoArray;
}
