/*
 * Runs the weapon development screen. Five tabs each reveal a skill tree that DevelopTree builds
 * under a fixed transform. Tapping a node opens a DevelopPanel, and confirming it goes through
 * cost checks, a confirmation popup, a server request coroutine, then an enlarge, animate and
 * shrink sequence that refreshes every node. The screen takes over UICamera.onPress (restored in
 * OnDestroy) and the inventory update listener. It holds the LockInputManager lock from the
 * request until the open animation ends. Most handlers return early while WeaponDetails_View's
 * book is active, so the tree ignores input beneath an open book.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using UnityEngine;

public class weapon_develop : UIBase
{
	/// <summary>
	/// Set by the first Awake. Later instances destroy their own object.
	/// </summary>
	public static weapon_develop SharedInstance;

	private StatusMoneySet status;

	/// <summary>
	/// Maps each tab button name to the transform its tree is built under. It is filled in Init,
	/// and the trees are destroyed in OnDestroy.
	/// </summary>
	private Dictionary<string, Transform> m_weaponKindTransformDic = new Dictionary<string, Transform>();

	/// <summary>
	/// The scroll view used for dragging, centering and the edge arrows.
	/// </summary>
	public static readonly string SCROLL_VIEW = "scroll_View____listitem_20_wepon_skill_tree";

	/// <summary>
	/// The right arrow's colour, captured in Init. SetArrowActive uses it as is or at 0.35 alpha
	/// for all four arrows.
	/// </summary>
	private Color m_arrowColor;

	/// <summary>
	/// The selected node, or null when nothing is selected. DidTapDevelop and DevelopWeapon read it
	/// without a null check, so a selection must exist when they run.
	/// </summary>
	private DevelopNode m_currentNode;

	private Action<weapon_develop> m_didTap;

	/// <summary>
	/// The onPress handler that was installed before Init, put back on destroy.
	/// </summary>
	private UICamera.BoolDelegate m_prevOnPress;

	/// <summary>
	/// Static, so it outlives this instance. It holds the CN of the last selected node and is reset
	/// to 0 whenever the selection is cleared.
	/// </summary>
	public static int m_lastSelectedConditionId;

	private void Awake()
	{
		if (SharedInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			SharedInstance = this;
		}
	}

	public void Clear()
	{
		if (status != null)
		{
			UnityEngine.Object.Destroy(status.gameObject);
		}
	}

	protected override void OnDestroy()
	{
		if (m_weaponKindTransformDic != null)
		{
			// The keys are copied first so the loop can assign null to values without enumerating
			// the dictionary it is changing.
			List<string> list = new List<string>(m_weaponKindTransformDic.Keys);
			foreach (string item in list)
			{
				if (m_weaponKindTransformDic[item] != null)
				{
					DevelopTree.SharedInstance.Destroy(m_weaponKindTransformDic[item]);
					m_weaponKindTransformDic[item] = null;
				}
			}
		}
		// The saved handler is restored only if ours is still installed, so a handler set later by
		// another object is not overwritten.
		if (UICamera.onPress == (UICamera.BoolDelegate)DidTapBackground)
		{
			UICamera.onPress = m_prevOnPress;
		}
		Clear();
		base.OnDestroy();
	}

	public void Init(List<DevelopConditionData> conList, Action<weapon_develop> didTap = null)
	{
		status = InstantiatePrefab(base.gameObject, "00_status_money_set").GetComponent<StatusMoneySet>();
		status.Set();
		status.SetForWeapon(true);
		// The listener outlives Clear, which destroys status, so it checks for a destroyed status
		// before refreshing.
		BRARIVELApp.InventoryData.InventoryUpdateListener = delegate
		{
			if (status == null)
			{
				return;
			}
			status.Set();
			status.SetForWeapon(true);
		};
		// Read before SetArrowActive(false), which overwrites the arrow colours with the faded
		// version.
		m_arrowColor = GetScript<UISprite>("right").color;
		SetArrowActive(false);
		BoxCollider boxCollider = GetScript<Transform>("wepon_develop_info").gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(900f, 400f, 0f);
		GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
		GetScript<UIScrollView>(SCROLL_VIEW).onDragStarted = DidDrag;
		GetScript<UIScrollView>(SCROLL_VIEW).onStoppedMoving = DidDragFinished;
		GameObject gameObject = GetScript<Transform>(SCROLL_VIEW).gameObject;
		if (gameObject.GetComponent<UICenterOnChild>() == null)
		{
			UICenterOnChild uICenterOnChild = gameObject.AddComponent<UICenterOnChild>();
			uICenterOnChild.enabled = true;
		}
		m_weaponKindTransformDic["wepon_btn01_machinegun"] = GetScript<Transform>("listitem_20_wepon_skill_tree1/set");
		m_weaponKindTransformDic["wepon_btn02_cannon"] = GetScript<Transform>("listitem_20_wepon_skill_tree2/set");
		m_weaponKindTransformDic["wepon_btn03_artillery"] = GetScript<Transform>("listitem_20_wepon_skill_tree3/set");
		m_weaponKindTransformDic["wepon_btn04_mine"] = GetScript<Transform>("listitem_20_wepon_skill_tree4/set");
		m_weaponKindTransformDic["wepon_btn05_terrain"] = GetScript<Transform>("listitem_20_wepon_skill_tree5/set");
		// The tree id does not follow tab order: the mine tab gets 5 and the terrain tab gets 4.
		DevelopTree.SharedInstance.Create(m_weaponKindTransformDic["wepon_btn01_machinegun"], 1, DidTapNode);
		DevelopTree.SharedInstance.Create(m_weaponKindTransformDic["wepon_btn02_cannon"], 2, DidTapNode);
		DevelopTree.SharedInstance.Create(m_weaponKindTransformDic["wepon_btn03_artillery"], 3, DidTapNode);
		DevelopTree.SharedInstance.Create(m_weaponKindTransformDic["wepon_btn04_mine"], 5, DidTapNode);
		DevelopTree.SharedInstance.Create(m_weaponKindTransformDic["wepon_btn05_terrain"], 4, DidTapNode);
		EventDelegate.Set(GetScript<UIButton>("wepon_btn01_machinegun").onClick, DidTapMachinegunanon);
		EventDelegate.Set(GetScript<UIButton>("wepon_btn02_cannon").onClick, DidTapCanon);
		EventDelegate.Set(GetScript<UIButton>("wepon_btn03_artillery").onClick, DidTapArtillery);
		EventDelegate.Set(GetScript<UIButton>("wepon_btn04_mine").onClick, DidTapMine);
		EventDelegate.Set(GetScript<UIButton>("wepon_btn05_terrain").onClick, DidTapTerrain);
		GetScript<Transform>("Grid").gameObject.AddComponent<PinchZoom>();
		GetScript<PinchZoom>("Grid").useScale = true;
		GetScript<PinchZoom>("Grid").minScale = 0.5f;
		GetScript<PinchZoom>("Grid").maxScale = 1.2f;
		// The current handler must be saved before ours replaces it, or OnDestroy would have
		// nothing to restore.
		m_prevOnPress = UICamera.onPress;
		UICamera.onPress = DidTapBackground;
		// Every tree is hidden, then only the machine gun tab's tree is shown, so it is the
		// default tab.
		DisableSkillTree();
		m_weaponKindTransformDic["wepon_btn01_machinegun"].gameObject.SetActive(true);
		m_didTap = didTap;
	}

	public void GoDevelopScreen()
	{
		StartCoroutine(Step1());
	}

	/// <summary>
	/// Yields one frame before centering and refreshing the nodes.
	/// </summary>
	private IEnumerator Step1()
	{
		yield return null;
		DidTapTabCommon();
	}

	/// <summary>
	/// Tapping a different node selects it, opens the panel and centers on it. Tapping the selected
	/// node again clears the selection and hides the panel. For example, tapping CN 12 and then CN
	/// 12 again leaves m_currentNode null and m_lastSelectedConditionId 0.
	/// </summary>
	private void DidTapNode(DevelopNode node)
	{
		if (m_currentNode == null || (m_currentNode != null && m_currentNode.conditionData.CN != node.conditionData.CN))
		{
			m_currentNode = node;
			m_lastSelectedConditionId = m_currentNode.conditionData.CN;
			DidTapDevelopNode(node.conditionData);
			GetScript<UICenterOnChild>(SCROLL_VIEW).CenterOn(node.gameObject.transform);
			TutorialController.UpdatePoint("WEAPON_DEVELOP_LISTITEM_TAP");
		}
		else if (m_currentNode.conditionData.CN == node.conditionData.CN)
		{
			m_currentNode = null;
			m_lastSelectedConditionId = 0;
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the selection only on a press-down on the object named BG01. Presses are ignored
	/// during tutorials or while the book is open.
	/// </summary>
	private void DidTapBackground(GameObject obj, bool state)
	{
		if (TutorialController.IsTutorial)
		{
			return;
		}
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		if (!(obj != null) || !state || !(obj.name == "BG01"))
		{
			return;
		}
		GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
		if (m_currentNode != null)
		{
			m_currentNode.SetToggleActive(false);
			m_lastSelectedConditionId = 0;
			m_currentNode = null;
		}
	}

	/// <summary>
	/// The panel stays enabled unless the node is already developed (DisableDevelop(true)). It is
	/// also disabled with DisableDevelop(false) when the node's CN maps through m_cnRevDictionary
	/// to a weapon that is not developed. With no map entry, num is 0, flag stays true and the
	/// panel stays enabled.
	/// </summary>
	private void DidTapDevelopNode(WeaponDevelopTreeData cd)
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		GetScript<DevelopPanel>("panel").gameObject.SetActive(true);
		GetScript<DevelopPanel>("panel").Init(cd, DidTapDevelop);
		GetScript<DevelopPanel>("panel").EnableDevelop();
		if (cd.IsDeveloped)
		{
			GetScript<DevelopPanel>("panel").DisableDevelop(true);
			return;
		}
		bool flag = true;
		int num = (DevelopTree.SharedInstance.m_cnRevDictionary.ContainsKey(cd.CN) ? DevelopTree.SharedInstance.m_cnRevDictionary[cd.CN] : 0);
		WeaponData weaponData = new WeaponData(num);
		flag &= num == 0 || weaponData.IsDeveloped;
		if (!flag)
		{
			GetScript<DevelopPanel>("panel").DisableDevelop(false);
		}
	}

	/// <summary>
	/// Costs are checked in order (price, then item, then sephira), and the first shortage shows a
	/// popup and stops. Otherwise a confirmation popup lists only the nonzero costs. Its OK
	/// callback starts DevelopWeapon with the mapped CN (0 if none) and the weapon's own CN, and
	/// its cancel callback does nothing.
	/// </summary>
	private void DidTapDevelop(DevelopPanel dp)
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		WeaponDevelopTreeData weaponDevelopTreeData = m_currentNode.conditionData;
		if (weaponDevelopTreeData.PriceForDevelop > BRARIVELApp.InventoryData.Yen)
		{
			BRARIVELApp.InventoryData.ShortagePopupFromList(new object[]{ new ItemData(30004, 1) });
			return;
		}
		if (weaponDevelopTreeData.ItemForDevelop > BRARIVELApp.InventoryData.ScrapIron)
		{
			BRARIVELApp.InventoryData.ShortagePopupFromList(new object[]{ new ItemData(30005, 1) });
			return;
		}
		if (weaponDevelopTreeData.SephiraForDevelop > BRARIVELApp.InventoryData.Sephirah)
		{
			BRARIVELApp.InventoryData.ShortagePopupFromList(new object[]{ new ItemData(30001, 1) });
			return;
		}
		WeaponData w = dp.WeaponData;
		PopupChangeInventory popupChangeInventory = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
		popupChangeInventory.Init(w.Name + Localization.Get("WEAPON_DEVELOP_Q"), delegate
		{
			int cn = (DevelopTree.SharedInstance.m_cnRevDictionary.ContainsKey(w.CN) ? DevelopTree.SharedInstance.m_cnRevDictionary[w.CN] : 0);
			StartCoroutine(DevelopWeapon(cn, w.CN));
		}, delegate
		{
		});
		ItemData itemData = new ItemData(30005, 1);
		ItemData itemData2 = new ItemData(30004, 1);
		ItemData itemData3 = new ItemData(30001, 1);
		if (weaponDevelopTreeData.PriceForDevelop > 0)
		{
			popupChangeInventory.AddItem(itemData2.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemData2.CN), weaponDevelopTreeData.PriceForDevelop);
		}
		if (weaponDevelopTreeData.ItemForDevelop > 0)
		{
			popupChangeInventory.AddItem(itemData.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemData.CN), weaponDevelopTreeData.ItemForDevelop);
		}
		if (weaponDevelopTreeData.SephiraForDevelop > 0)
		{
			popupChangeInventory.AddItem(itemData3.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemData3.CN), weaponDevelopTreeData.SephiraForDevelop);
		}
		TutorialController.UpdatePoint("WEAPON_DEVELOP_ORDER");
	}

	/// <summary>
	/// The lock set here is released on failure or in onOpenAnimeFinished. After the request
	/// coroutine finishes, its last yielded value is read as the success flag.
	/// </summary>
	private IEnumerator DevelopWeapon(int cn, int advcn)
	{
		LockInputManager.SharedInstance.IsLock = true;
		NetworkManager.PopupWaitFlag = true;
		IEnumerator coroutine = APIHelper.ReqInventoryDevelopWeapon(cn, advcn);
		yield return StartCoroutine(coroutine);
		NetworkManager.PopupWaitFlag = false;
		if (!(bool)coroutine.Current)
		{
			LockInputManager.SharedInstance.IsLock = false;
			yield break;
		}
		if (TutorialController.IsTutorial)
		{
			m_currentNode.GetScript<UIButton>("icon").isEnabled = true;
		}
		// On success the grid's pinch zoom is reset to 1. Only the developed node is shown, at
		// double size, and the high spring strength makes centering on it near-instant during the
		// animation.
		m_currentNode.EndDevelop();
		m_currentNode.PlayAnime(new EventDelegate(onOpenAnimeFinished));
		GetScript<Transform>("Grid").localScale = new Vector3(1f, 1f);
		ScaleUpNode();
		GetScript<UICenterOnChild>(SCROLL_VIEW).springStrength = 1000f;
		GetScript<UICenterOnChild>(SCROLL_VIEW).CenterOn(m_currentNode.gameObject.transform);
		status.Set();
		status.SetForWeapon(true);
		TutorialController.UpdatePoint("WEAPON_DEVELOP_ACCEPT");
	}

	/// <summary>
	/// Undoes ScaleUpNode and restores the spring strength, then releases the input lock. Every
	/// node is refreshed, including inactive ones, so the nodes reflect the newly developed weapon.
	/// </summary>
	private void onOpenAnimeFinished()
	{
		ScaleDownNode();
		GetScript<UICenterOnChild>(SCROLL_VIEW).CenterOn(m_currentNode.gameObject.transform);
		GetScript<UICenterOnChild>(SCROLL_VIEW).springStrength = 8f;
		LockInputManager.SharedInstance.IsLock = false;
		GetScript<DevelopPanel>("panel").DisableDevelop(true);
		string text = m_currentNode.conditionData.Name;
		PopupManager.Create<PopupOK>("PopupOK").Init(text + Localization.Get("WEAPON_DEVELOP_DONE"), delegate
		{
			NetworkManager.SharedInstance.OpenWaitingPopup(0, null);
			TutorialController.UpdatePoint("WEAPON_DEVELOP_FINISH");
		}, true);
		m_currentNode.UpdateNode();
		DevelopNode[] componentsInChildren = base.gameObject.GetComponentsInChildren<DevelopNode>(true);
		foreach (DevelopNode developNode in componentsInChildren)
		{
			developNode.UpdateNode();
		}
	}

	/// <summary>
	/// All four arrows are shown, then each one is hidden once the scroll position passes its
	/// limit. For example, x = 500 hides the left arrow and y = -1400 hides the top arrow.
	/// </summary>
	private void DidDragging()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		GetScript<UISprite>("left").gameObject.SetActive(true);
		GetScript<UISprite>("right").gameObject.SetActive(true);
		GetScript<UISprite>("top").gameObject.SetActive(true);
		GetScript<UISprite>("under").gameObject.SetActive(true);
		Vector3 localPosition = GetScript<UIScrollView>(SCROLL_VIEW).transform.localPosition;
		if (localPosition.x >= 420f)
		{
			GetScript<UISprite>("left").gameObject.SetActive(false);
		}
		if (localPosition.y <= -1370.5f)
		{
			GetScript<UISprite>("top").gameObject.SetActive(false);
		}
		if (localPosition.x <= -1425.5f)
		{
			GetScript<UISprite>("right").gameObject.SetActive(false);
		}
		if (localPosition.y >= 970.5f)
		{
			GetScript<UISprite>("under").gameObject.SetActive(false);
		}
	}

	private void DidDragFinished()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		SetArrowActive(false);
	}

	/// <summary>
	/// Centering is turned off so it cannot pull the view back while the user drags, and the panel
	/// is hidden.
	/// </summary>
	private void DidDrag()
	{
		if (TutorialController.IsTutorial)
		{
			return;
		}
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		SetArrowActive(true);
		GetScript<UICenterOnChild>(SCROLL_VIEW).enabled = false;
		GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
	}

	/// <summary>
	/// Invokes the callback only when the book is closed and a callback was given.
	/// </summary>
	private void DidTapBack()
	{
		if ((WeaponDetails_View.SharedInstance == null || !WeaponDetails_View.SharedInstance.GetBookActive()) && m_didTap != null)
		{
			m_didTap(this);
		}
	}

	private void DisableSkillTree()
	{
		foreach (string key in m_weaponKindTransformDic.Keys)
		{
			if (m_weaponKindTransformDic[key] != null)
			{
				m_weaponKindTransformDic[key].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The five tab handlers share one pattern. Each acts only when its UIToggle reads false at
	/// click time, then hides the panel, shows only that tab's tree and recenters.
	/// </summary>
	private void DidTapCanon()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		UIToggle script = GetScript<UIToggle>("wepon_btn02_cannon");
		if (!script.value)
		{
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
			DisableSkillTree();
			m_weaponKindTransformDic["wepon_btn02_cannon"].gameObject.SetActive(true);
			DidTapTabCommon();
		}
	}

	private void DidTapMachinegunanon()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		UIToggle script = GetScript<UIToggle>("wepon_btn01_machinegun");
		if (!script.value)
		{
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
			DisableSkillTree();
			m_weaponKindTransformDic["wepon_btn01_machinegun"].gameObject.SetActive(true);
			DidTapTabCommon();
		}
	}

	private void DidTapArtillery()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		UIToggle script = GetScript<UIToggle>("wepon_btn03_artillery");
		if (!script.value)
		{
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
			DisableSkillTree();
			m_weaponKindTransformDic["wepon_btn03_artillery"].gameObject.SetActive(true);
			DidTapTabCommon();
		}
	}

	private void DidTapMine()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		UIToggle script = GetScript<UIToggle>("wepon_btn04_mine");
		if (!script.value)
		{
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
			DisableSkillTree();
			m_weaponKindTransformDic["wepon_btn04_mine"].gameObject.SetActive(true);
			DidTapTabCommon();
		}
	}

	private void DidTapTerrain()
	{
		if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive())
		{
			return;
		}
		UIToggle script = GetScript<UIToggle>("wepon_btn05_terrain");
		if (!script.value)
		{
			GetScript<DevelopPanel>("panel").gameObject.SetActive(false);
			DisableSkillTree();
			m_weaponKindTransformDic["wepon_btn05_terrain"].gameObject.SetActive(true);
			DidTapTabCommon();
		}
	}

	/// <summary>
	/// Assumes at least one DevelopNode exists and centers on the first one found. Inactive
	/// children are included so nodes in hidden trees are refreshed too.
	/// </summary>
	private void DidTapTabCommon()
	{
		DevelopNode[] componentsInChildren = base.gameObject.GetComponentsInChildren<DevelopNode>(true);
		GetScript<UICenterOnChild>(SCROLL_VIEW).CenterOn(componentsInChildren[0].gameObject.transform);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].UpdateNode();
		}
	}

	/// <summary>
	/// Hides every node's parent and the tree lines, then shows only the current node's parent at
	/// 2x scale.
	/// </summary>
	private void ScaleUpNode()
	{
		DevelopNode[] componentsInChildren = base.gameObject.GetComponentsInChildren<DevelopNode>(true);
		foreach (DevelopNode developNode in componentsInChildren)
		{
			developNode.gameObject.transform.parent.transform.gameObject.SetActive(false);
		}
		DevelopTree.SharedInstance.SetLineActive(false);
		m_currentNode.gameObject.transform.parent.transform.gameObject.SetActive(true);
		m_currentNode.gameObject.transform.parent.transform.localScale = new Vector3(2f, 2f);
	}

	/// <summary>
	/// Reactivates every node's parent, resets the current one to 1x and shows the lines again.
	/// </summary>
	private void ScaleDownNode()
	{
		DevelopNode[] componentsInChildren = base.gameObject.GetComponentsInChildren<DevelopNode>(true);
		foreach (DevelopNode developNode in componentsInChildren)
		{
			developNode.gameObject.transform.parent.transform.gameObject.SetActive(true);
		}
		m_currentNode.gameObject.transform.parent.transform.localScale = new Vector3(1f, 1f);
		DevelopTree.SharedInstance.SetLineActive(true);
	}

	/// <summary>
	/// Updates the edge arrows on every frame in which the scroll view is being dragged.
	/// </summary>
	private void Update()
	{
		if (GetScript<UIScrollView>(SCROLL_VIEW).isDragging)
		{
			DidDragging();
		}
	}

	/// <summary>
	/// The arrow panel is always activated. The flag only picks full colour or 0.35 alpha.
	/// </summary>
	private void SetArrowActive(bool flag)
	{
		GetScript<UIPanel>("arrow").gameObject.SetActive(true);
		if (flag)
		{
			GetScript<UISprite>("right").color = m_arrowColor;
			GetScript<UISprite>("left").color = m_arrowColor;
			GetScript<UISprite>("top").color = m_arrowColor;
			GetScript<UISprite>("under").color = m_arrowColor;
		}
		else
		{
			GetScript<UISprite>("right").color = new Color(m_arrowColor.r, m_arrowColor.g, m_arrowColor.b, 0.35f);
			GetScript<UISprite>("left").color = new Color(m_arrowColor.r, m_arrowColor.g, m_arrowColor.b, 0.35f);
			GetScript<UISprite>("top").color = new Color(m_arrowColor.r, m_arrowColor.g, m_arrowColor.b, 0.35f);
			GetScript<UISprite>("under").color = new Color(m_arrowColor.r, m_arrowColor.g, m_arrowColor.b, 0.35f);
		}
	}
}
