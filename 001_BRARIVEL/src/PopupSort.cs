/*
 * Edits sort and filter settings through the toggles of one chosen panel. Init finds the panel by
 * the type name, turns on toggles from the given SortData and FilterData, and wires the buttons.
 * Toggle group 0 holds filters, group 1 the sort type and group 2 the order. Toggles are matched
 * to settings by their label text with line breaks and spaces removed, so the label text also
 * serves as the key. DidTapOK copies the toggle states back, saves both objects and passes them to
 * the callback; DidTapClose only destroys the popup and leaves them unchanged.
 */
using System;
using UnityEngine;

public class PopupSort : UIBase
{
	/// <summary>
	/// UIBase added by Init onto the chosen panel; every toggle lookup searches under it.
	/// </summary>
	private UIBase m_root;

	private SortData m_sort;

	private FilterData m_filter;

	/// <summary>
	/// Called with the updated sort and filter only when OK is tapped.
	/// </summary>
	private Action<SortData, FilterData> m_didTapEnd;

	public void Init(string type, SortData sort, FilterData filter, Action<SortData, FilterData> didTapEnd = null)
	{
		this.m_sort = sort;
		this.m_filter = filter;
		this.m_didTapEnd = didTapEnd;
		// A new UIBase component is added on the panel named by type, and that panel is then
		// shown.
		this.m_root = base.GetScript<Transform>(type).gameObject.AddComponent<UIBase>();
		this.m_root.gameObject.SetActive(true);
		// Passing true includes toggles under inactive objects, so toggles on hidden tabs are set
		// up too.
		UIToggle[] componentsInChildren = this.m_root.transform.GetComponentsInChildren<UIToggle>(true);
		int i = 0;
		while (i < componentsInChildren.Length)
		{
			UIToggle uIToggle = componentsInChildren[i];
			string labelName = this.GetLabelName(uIToggle.gameObject);
			if (uIToggle.group == 0)
			{
				// Each filter toggle takes its stored state, looked up by its label text.
				uIToggle.value = this.m_filter[labelName];
			}
			else if (uIToggle.group == 1)
			{
				// Only the toggle whose label equals SortType exactly is turned on; the others
				// keep their prefab state.
				if (labelName.Equals(this.m_sort.SortType))
				{
					uIToggle.value = true;
				}
			}
			else if (uIToggle.group == 2 && labelName.IndexOf(this.m_sort.OrderType) != -1)
			{
				// An order toggle matches when its label contains OrderType, not only when the two
				// are equal. An empty OrderType matches every group-2 label, because IndexOf of an
				// empty string returns 0.
				uIToggle.value = true;
			}
			i++;
		}
		// Buttons under the panel are hooked up by object name, and buttons with any other name
		// get no handler.
		UIButton[] componentsInChildren2 = this.m_root.transform.GetComponentsInChildren<UIButton>(true);
		int j = 0;
		while (j < componentsInChildren2.Length)
		{
			UIButton uIButton = componentsInChildren2[j];
			if (uIButton.name.Equals("PGM_button_all_enable"))
			{
				EventDelegate.Add(uIButton.onClick, new EventDelegate.Callback(this.DidTapAllEnable));
			}
			else if (uIButton.name.Equals("PGM_button_all_disable"))
			{
				EventDelegate.Add(uIButton.onClick, new EventDelegate.Callback(this.DidTapAllDisable));
			}
			else if (uIButton.name.Equals("PGM_button_tab"))
			{
				EventDelegate.Add(uIButton.onClick, new EventDelegate.Callback(this.DidTapTab));
			}
			j++;
		}
		// These buttons are found from the popup root: OK and close, up buttons that check all
		// active filters, down buttons that clear them, and tab buttons that only play a sound.
		EventDelegate.Add(base.GetScript<UIButton>("btn_ok").onClick, new EventDelegate.Callback(this.DidTapOK));
		EventDelegate.Add(base.GetScript<UIButton>("btn_close").onClick, new EventDelegate.Callback(this.DidTapClose));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_m").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_w").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_i").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_e").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_p").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_up_09").onClick, new EventDelegate.Callback(this.DidTapAllEnable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_m").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_w").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_i").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_e").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_p").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("btn_down_09").onClick, new EventDelegate.Callback(this.DidTapAllDisable));
		EventDelegate.Add(base.GetScript<UIButton>("01_majin_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("01_majin_set/btn_tab_02").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("02_heiki_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("02_heiki_set/btn_tab_02").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("03_item_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("03_item_set/btn_tab_02").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("04_friend_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("05_majin_evolution_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("05_majin_evolution_set/btn_tab_02").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("06_parts_set/btn_tab_01").onClick, new EventDelegate.Callback(this.DidTapTab));
		EventDelegate.Add(base.GetScript<UIButton>("06_parts_set/btn_tab_02").onClick, new EventDelegate.Callback(this.DidTapTab));
	}

	private void DidTapTab()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
	}

	/// <summary>
	/// Returns the first checked toggle in the group, or an empty string when none is checked.
	/// </summary>
	private string GetActiveToggleName(int group)
	{
		string[] activeToggleNameAll = this.GetActiveToggleNameAll(group);
		if (activeToggleNameAll.Length <= 0)
		{
			return string.Empty;
		}
		return activeToggleNameAll[0];
	}

	private string[] GetActiveToggleNameAll(int group)
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		// Inactive toggles are searched too, so a checked toggle on a hidden tab still counts.
		UIToggle[] componentsInChildren = this.m_root.transform.GetComponentsInChildren<UIToggle>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIToggle uIToggle = componentsInChildren[i];
			if (uIToggle.value)
			{
				if (uIToggle.group == group)
				{
					list.Add(this.GetLabelName(uIToggle.gameObject));
				}
			}
		}
		return list.ToArray();
	}

	private string GetLabelName(GameObject obj)
	{
		// Takes the first UILabel in the object's subtree, including the object itself and
		// inactive children, and returns its text with CR, LF and spaces removed. For example,
		// "Level Up\r\n" becomes "LevelUp". An object with no label gives an empty string.
		UILabel[] componentsInChildren = obj.transform.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UILabel uILabel = componentsInChildren[i];
			return uILabel.text.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace(" ", string.Empty);
		}
		return string.Empty;
	}

	/// <summary>
	/// Removes a leading UTF-8 byte order mark (EF BB BF) from the string's UTF-8 bytes and decodes
	/// the rest; when the mark is absent, all bytes are kept.
	/// </summary>
	public string Encoding(string str)
	{
		System.Text.UTF8Encoding uTF8Encoding = new System.Text.UTF8Encoding(false);
		byte[] bytes = uTF8Encoding.GetBytes(str);
		int num = 0;
		if (bytes.Length >= 3 && bytes[0] == 239)
		{
			if (bytes[1] == 187)
			{
				if (bytes[2] == 191)
				{
					num = 3;
				}
			}
		}
		byte[] array = new byte[bytes.Length - num];
		for (int i = num; i < bytes.Length; i++)
		{
			array[i - num] = bytes[i];
		}
		return uTF8Encoding.GetString(array);
	}

	private void DidTapOK()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		// An empty string is stored for any group that has no checked toggle.
		this.m_sort.SortType = this.GetActiveToggleName(1);
		this.m_sort.OrderType = this.GetActiveToggleName(2);
		UIToggle[] componentsInChildren = this.m_root.transform.GetComponentsInChildren<UIToggle>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIToggle uIToggle = componentsInChildren[i];
			string labelName = this.GetLabelName(uIToggle.gameObject);
			// Every filter toggle, including those on inactive tabs, writes its state under its
			// label key.
			if (uIToggle.group == 0)
			{
				this.m_filter[labelName] = uIToggle.value;
			}
		}
		// Both objects are saved before the callback runs and before the popup is destroyed.
		this.m_sort.Save();
		this.m_filter.Save();
		if (this.m_didTapEnd != null)
		{
			this.m_didTapEnd(this.m_sort, this.m_filter);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DidTapAllEnable()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		// Passing false skips inactive objects, so only the filters on the visible tab are
		// checked.
		UIToggle[] componentsInChildren = this.m_root.transform.GetComponentsInChildren<UIToggle>(false);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIToggle uIToggle = componentsInChildren[i];
			if (uIToggle.group == 0)
			{
				uIToggle.value = true;
			}
		}
	}

	private void DidTapAllDisable()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		// As with enabling, only the filters on the visible tab are cleared.
		UIToggle[] componentsInChildren = this.m_root.transform.GetComponentsInChildren<UIToggle>(false);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIToggle uIToggle = componentsInChildren[i];
			if (uIToggle.group == 0)
			{
				uIToggle.value = false;
			}
		}
	}
}
