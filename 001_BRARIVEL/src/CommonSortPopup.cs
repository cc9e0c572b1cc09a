/*
 * Shows a sort-or-filter popup for one of five list kinds, picked by a one-letter mode code, and
 * leaves the actual sorting and filtering to subclasses through the virtual Sort and Filter. Init
 * must run first: it shows the mode's tab, wires the buttons and restores the toggles. On OK, the
 * no-argument Sort reads the active toggles of groups 1 and 2, stores their names in static fields
 * shared by every popup, and calls the virtual Sort; the popup then destroys itself. The close
 * button clears those statics instead.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using BRARIVEL.Net;

public class CommonSortPopup : UIBase {

	//並び替え順の固定
	public static string MAJIN		= "m";
	public static string WEAPON		= "w";
	public static string ITEM		= "i";
	public static string FRIEND		= "f";
	public static string EVOLUTION	= "e";

	/// <summary>
	/// Raised only on the sort path, after the virtual Sort has set typeLabelText and
	/// orderLabelText, and passes those two texts.
	/// </summary>
	public event Action<string, string> OnTapSortButtonEvent;

	/// <summary>
	/// Static, so the last confirmed toggle names outlive the destroyed popup and are shared by
	/// every mode; Init reselects m_order, and Reset or the close button empties both.
	/// </summary>
	protected static string	m_type		= string.Empty;
	protected static string m_order		= string.Empty;

	protected string typeLabelText			= string.Empty;
	protected string	orderLabelText 		= "昇";

	/// <summary>
	/// Starts in sort mode; the two tab buttons switch it, and OnTapDecideButton uses it to choose
	/// between Sort and Filter.
	/// </summary>
	protected bool isSortMode	= true;

	/// <summary>
	/// Maps a toggle's GameObject name to the string a subclass filters by; Init clears it before
	/// InitFilter refills it, so subclass entries must be added after base.Init.
	/// </summary>
	protected Dictionary<string, string> m_buttonName_filterString = new Dictionary<string, string>();
	private string					m_mode			= string.Empty;
	/// <summary>
	/// Per mode, the toggle name to select on Init; the first Init for a mode stores "btn_get_" +
	/// mode + "_t1", e.g. "btn_get_e_t1".
	/// </summary>
	private Dictionary<string, string>	m_defaultToggle	= new Dictionary<string, string>();

	////////////////////////////////////////
	// ポップアップタブの名前
	private string MAJIN_TAB		= "01_majin_set";
	private string WEAPON_TAB		= "02_heiki_set";
	private string ITEM_TAB			= "03_item_set";
	private string FRIEND_TAB		= "04_friend_set";
	private string EVOLUTION_TAB	= "05_majin_evolution_set";
	////////////////////////////////////////

	/// <summary>
	/// 並び替えモードの初期化
	///
	/// 本体、破棄、アイテム、フレンドの並び替え
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void Init(string mode)
	{
		m_mode = mode;

		// All five tabs are hidden before one is shown, so only the current mode's tab stays
		// visible.
		GetScript<Transform>(MAJIN_TAB).gameObject.SetActive(false);
		GetScript<Transform>(WEAPON_TAB).gameObject.SetActive(false);
		GetScript<Transform>(ITEM_TAB).gameObject.SetActive(false);
		GetScript<Transform>(FRIEND_TAB).gameObject.SetActive(false);
		GetScript<Transform>(EVOLUTION_TAB).gameObject.SetActive(false);

		// A mode other than the five codes keeps this fallback, which names the same tab as
		// MAJIN_TAB.
		string tab = "01_majin_set";
		switch(mode)
		{
			case "m":
				tab = MAJIN_TAB;
				break;
			case "w":
				tab = WEAPON_TAB;
				break;
			case "i":
				tab = ITEM_TAB;
				break;
			case "f":
				tab = FRIEND_TAB;
				break;
			case "e":
				tab = EVOLUTION_TAB;
				break;
		}

		// 各ポップアップ専用のタブだけ表示
		GetScript<Transform> (tab).gameObject.SetActive (true);

		EventDelegate.Set (GetScript<UIButton> ("btn_close").onClick, new EventDelegate.Callback (DidTapClose));
		EventDelegate.Set (GetScript<UIButton> ("btn_ok").onClick, OnTapDecideButton);

		// 並び変え、絞り込みボタン
		EventDelegate.Set(GetScript<UIButton>(tab + "/btn_tab_01").onClick, () =>
		{
			this.isSortMode = true;
		});
		EventDelegate.Set(GetScript<UIButton>(tab + "/btn_tab_02").onClick, () =>
		{
			this.isSortMode = false;
		});

		// Button names carry the mode code, e.g. "btn_up_i" for the item popup.
		EventDelegate.Set (GetScript<UIButton> ("btn_up_" + mode).onClick, DidTapUp);
		EventDelegate.Set (GetScript<UIButton> ("btn_down_" + mode).onClick, DidTapDown);

		if (m_defaultToggle.ContainsKey (mode) == true) {
			string name = m_defaultToggle [mode];
			UIToggle toggle = GetScript<UIToggle> (name);
			toggle.value = true;
		} else {
			m_defaultToggle [mode] = "btn_get_" + mode + "_t1";

			UIToggle toggle = GetScript<UIToggle> (m_defaultToggle [mode]);
			toggle.value = true;
		}

		// With no stored order, ascending ("btn_up") is selected; otherwise the toggle named by
		// the last confirmed order is, e.g. "btn_down" after a descending sort.
		if (string.IsNullOrEmpty (m_order) == true) {
			UIToggle toggle = GetScript<UIToggle> ("btn_up");
			toggle.value = true;
		} else {
			UIToggle toggle = GetScript<UIToggle> (m_order);
			toggle.value = true;
		}

		m_buttonName_filterString.Clear();

		InitFilter(mode);
	}

	public static void Reset()
	{
		m_type	= string.Empty;
		m_order	= string.Empty;
	}
		
	/// <summary>
	/// ソートメソッド、派生先でオーバーライドする
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="isOrderUp">If set to <c>true</c> is order up.</param>
	public virtual void Sort(string type, bool isOrderUp)
	{
	}

	/// <summary>
	/// 絞込みメソッド、派生先でオーバーライドする
	/// </summary>
	public virtual void Filter()
	{
	}

	/// <summary>
	/// 決定ボタンを押したときの処理
	/// </summary>
	protected void OnTapDecideButton()
	{
		// 並び替え
		if(isSortMode == true)
		{
			// ソートを行う
			Sort();

			if(OnTapSortButtonEvent != null)
			{
				OnTapSortButtonEvent(typeLabelText, orderLabelText);
			}
		}
		// 絞り込み
		else
		{
			// フィルター
			Filter();
		}

		// The popup is destroyed after either path, so it must be created and initialised again
		// for the next use.
		Destroy (this.gameObject);
	}

	/// <summary>
	/// 並び順を取得する
	/// </summary>
	/// <returns>The tab.</returns>
	private Transform GetTab()
	{
		// Returns the mode's tab_02 child, or null when Init has not set one of the five known
		// modes.
		Transform tab = null;

		switch(m_mode)
		{
		case "m":
			tab = GetScript<Transform> (MAJIN_TAB + "/tab_02");
			break;
		case "w":
			tab = GetScript<Transform> (WEAPON_TAB + "/tab_02");
			break;
		case "i":
			tab = GetScript<Transform> (ITEM_TAB + "/tab_02");
			break;
		case "f":
			tab = GetScript<Transform> (FRIEND_TAB + "/tab_02");
			break;
		case "e":
			tab = GetScript<Transform> (EVOLUTION_TAB + "/tab_02");
			break;
		default:
			break;
		}

		return tab;
	}

	/// <summary>
	/// 並びの上下 上矢印をタップしたとき
	/// </summary>
	protected void DidTapUp()
	{
		Transform tab = GetTab ();

		if(tab == null)
		{
			return;
		}

		// Passing true includes inactive toggles, so every toggle under tab_02 is switched on,
		// hidden ones too; DidTapDown does the same with false.
		UIToggle[] child = tab.gameObject.GetComponentsInChildren<UIToggle> (true);
		foreach (UIToggle obj in child) 
		{
			obj.value = true;
		}
	}

	/// <summary>
	/// 並びの上下 下矢印をタップしたとき
	/// </summary>
	protected void DidTapDown()
	{
		Transform tab = GetTab ();

		if(tab == null)
		{
			return;
		}

		UIToggle[] child = tab.gameObject.GetComponentsInChildren<UIToggle> (true);
		foreach (UIToggle toggle in child) 
		{
			toggle.value = false;
		}
	}

	/// <summary>
	/// 並び替えを行っている
	/// </summary>
	protected void Sort()
	{
		// 優先順位
		string firstName = UIToggle.GetActiveToggle (1).name;

		// 昇順 or 降順
		string secondName = UIToggle.GetActiveToggle (2).name;

		// Group 1 holds the priority toggles and group 2 the order toggles; both groups are
		// expected to have an active toggle, and their names are kept in the statics for the next
		// Init.
		m_type	= firstName;
		// Ascending is chosen when the order name contains "up": "btn_up" gives true, "btn_down"
		// gives false.
		m_order	= secondName;

		// 並び替え実行
		Sort(m_type, Regex.Match(m_order, "up").Success);
	}

	/// <summary>
	/// 閉じるボタンを押したとき
	/// </summary>
	protected void DidTapClose()
	{
		// Clears the shared type and order, so the next popup starts at ascending again.
		Reset();
		Destroy (this.gameObject);
	}

	/// <summary>
	/// グループで選ばれているトグルの名前を返す
	/// </summary>
	/// <returns>The active toggle name.</returns>
	/// <param name="group">Group.</param>
	protected string GetActiveToggleName(int group)
	{
		// Returns the text of the first UILabel under the group's active toggle, inactive children
		// included, or an empty string when the group has no active toggle or the toggle has no
		// label.
		UIToggle toggle = UIToggle.GetActiveToggle (group);

		if(toggle == null)
		{
			return string.Empty;
		}

		foreach(UILabel label in toggle.transform.GetComponentsInChildren<UILabel>(true))
		{
			return label.text;
		}

		return string.Empty;
	}

	/// <summary>
	/// フィルターの初期化
	/// </summary>
	private void InitFilter(string mode)
	{
		// The friend popup has no rarity toggles, so nothing is checked or mapped for it.
		if(mode == FRIEND)
		{
			return;
		}

		// All five rarity toggles start checked, and each name maps to its rarity code, e.g. mode
		// "i" maps "btn_SR_i_t0" to "SR".
		GetScript<UIToggle> ("btn_C_" + mode + "_t0").value = true;
		GetScript<UIToggle> ("btn_HC_" + mode + "_t0").value = true;
		GetScript<UIToggle> ("btn_R_" + mode + "_t0").value = true;
		GetScript<UIToggle> ("btn_SR_" + mode + "_t0").value = true;
		GetScript<UIToggle> ("btn_SSR_" + mode + "_t0").value = true;

		m_buttonName_filterString["btn_C_" + mode + "_t0"]="C";
		m_buttonName_filterString["btn_HC_" + mode + "_t0"]="HC";
		m_buttonName_filterString["btn_R_" + mode + "_t0"]="R";
		m_buttonName_filterString["btn_SR_" + mode + "_t0"]="SR";
		m_buttonName_filterString["btn_SSR_" + mode + "_t0"]="SSR";
	}
}
