/*
 * Fills in and runs a result screen from the reward response cached at
 * NetworkManager.ResponseCache.GET. A caller picks SetParam or SetParamWithoutStory, and both
 * first run SetParamCommon. SetParamCommon writes the mission name, the money gained (scaled by an
 * invoked Yen fortune effect, if any) and the current Yen, and hides the reward slot sprites.
 * SetParam places one prefab icon per drop into the fixed m_objsItemReward slots, while
 * SetParamWithoutStory merges duplicate drops and adds counted icons to a scrolling grid. Icon
 * taps open detail views until the screen itself is tapped, which ends the screen once, through
 * OnClose or the out animation.
 */
namespace Adv2
{
	using BRARIVEL;
	using BRARIVEL.Net;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class AdvResult : UIBase
	{
		public GameObject m_object;

		public UILabel m_labsMissionName;

		public GameObject[] m_objsItemLoot;

		public GameObject[] m_objsItemReward;

		public GameObject m_labNoLoot;

		public GameObject m_labNoReward;

		public GameObject m_prfGetItem;

		public AnimationController m_animCtrl;

		public UILabel m_labGetMoney;

		public UILabel m_labMyMoney;

		public GameObject m_prfCommonItemData;

		public GameObject m_objUranaiEffect;

		/// <summary>
		/// When set, a screen tap calls this instead of playing the out animation, so the rest of
		/// the close sequence is left to the handler.
		/// </summary>
		public Action OnClose;

		/// <summary>
		/// Set by the first accepted screen tap. It stops later taps from closing twice and stops
		/// icon taps from opening detail views during the close.
		/// </summary>
		private bool m_isTapScreen;

		private void Start()
		{
			// The content object is activated and the opening sound played as soon as the
			// component starts.
			m_object.SetActive(true);
			Sound_Manager.SE.PlaySE(ESEKind.eROSENZU_IN);
		}

		public void PostOutAnim()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public void OnTapScreen()
		{
			// Taps are ignored until the in animation has finished, and also after the first
			// accepted tap.
			if (m_animCtrl.IsInAnimationEnd() && !m_isTapScreen)
			{
				m_isTapScreen = true;
				Sound_Manager.SE.PlaySE(ESEKind.eROSENZU_OUT);
				if (OnClose != null)
				{
					OnClose();
				}
				else
				{
					m_animCtrl.PlayOutAnimation();
				}
			}
		}

		public void SetParam(string name)
		{
			// SetParamCommon runs first because it disables the slot sprites before icons are
			// parented to those same slots.
			SetParamCommon(name);
			// num is both the next free slot index and the count of icons shown. It advances only
			// when a slot was available.
			int num = 0;
			ResGet gET = NetworkManager.ResponseCache.GET;
			if (gET != null)
			{
				ResGet.GetItem[] iTEM = gET.ITEM;
				foreach (ResGet.GetItem getItem in iTEM)
				{
					ItemData itemData = new ItemData(getItem.CN, getItem.COUNT);
					switch (itemData.CN)
					{
					}
				}
				// Top-level materials, junk and parts get one icon per entry, whatever their
				// COUNT.
				ResGet.GetCatalogItem[] mATERIAL = gET.MATERIAL;
				foreach (ResGet.GetCatalogItem getCatalogItem in mATERIAL)
				{
					MaterialData itemData2 = new MaterialData(getCatalogItem.CN);
					// GetItemIcon returns null once num reaches m_objsItemReward.Length, so drops
					// beyond the slot count are not shown and num stops growing.
					BattleUIResultGetItem itemIcon = GetItemIcon(num);
					if (itemIcon != null)
					{
						itemIcon.SetParam(itemData2, getCatalogItem.NEW > 0);
						itemIcon.SetButtonEvent(DidTapAction);
						itemIcon.Open();
						num++;
					}
				}
				ResGet.GetCatalogItem[] jUNK = gET.JUNK;
				foreach (ResGet.GetCatalogItem getCatalogItem2 in jUNK)
				{
					JunkData itemData3 = new JunkData(getCatalogItem2.CN);
					BattleUIResultGetItem itemIcon2 = GetItemIcon(num);
					if (itemIcon2 != null)
					{
						itemIcon2.SetParam(itemData3, getCatalogItem2.NEW > 0);
						itemIcon2.SetButtonEvent(DidTapAction);
						itemIcon2.Open();
						num++;
					}
				}
				ResGet.GetCatalogItem[] pARTS = gET.PARTS;
				foreach (ResGet.GetCatalogItem getCatalogItem3 in pARTS)
				{
					DemonPartsData demonPartsData = new DemonPartsData(getCatalogItem3.CN, 1, 40);
					BattleUIResultGetItem itemIcon3 = GetItemIcon(num);
					if (itemIcon3 != null)
					{
						itemIcon3.SetParam(demonPartsData, getCatalogItem3.NEW > 0);
						// Parts icons use DidTapActionPart, so a tap opens the parts detail screen
						// instead of the item popup.
						itemIcon3.SetButtonEvent(DidTapActionPart);
						itemIcon3.Open();
						num++;
					}
				}
				ResGet.GetPresent[] pRESENT = gET.PRESENT;
				foreach (ResGet.GetPresent getPresent in pRESENT)
				{
					if (getPresent == null)
					{
						continue;
					}
					ResGet.GetItem[] iTEM2 = getPresent.ITEM;
					foreach (ResGet.GetItem getItem2 in iTEM2)
					{
						ItemData itemData4 = new ItemData(getItem2.CN, getItem2.COUNT);
						int cN = itemData4.CN;
						// Present items with CN 30004 get no icon here; SetParamCommon adds their
						// counts into the money label instead.
						if (cN == 30004)
						{
							continue;
						}
						BattleUIResultGetItem itemIcon4 = GetItemIcon(num);
						if (itemIcon4 != null)
						{
							itemIcon4.SetParam(itemData4, getItem2.NEW > 0);
							itemIcon4.SetButtonEvent(DidTapAction);
							itemIcon4.Open();
							num++;
						}
					}
					ResGet.GetCatalogItem[] mATERIAL2 = getPresent.MATERIAL;
					foreach (ResGet.GetCatalogItem getCatalogItem4 in mATERIAL2)
					{
						MaterialData itemData5 = new MaterialData(getCatalogItem4.CN);
						// Unlike the top-level lists, present entries repeat their icon COUNT
						// times. For example, COUNT 3 fills three slots with the same material, as
						// long as slots remain.
						for (int num2 = 0; num2 < getCatalogItem4.COUNT; num2++)
						{
							BattleUIResultGetItem itemIcon5 = GetItemIcon(num);
							if (itemIcon5 != null)
							{
								itemIcon5.SetParam(itemData5, getCatalogItem4.NEW > 0);
								itemIcon5.SetButtonEvent(DidTapAction);
								itemIcon5.Open();
								num++;
							}
						}
					}
					ResGet.GetCatalogItem[] jUNK2 = getPresent.JUNK;
					foreach (ResGet.GetCatalogItem getCatalogItem5 in jUNK2)
					{
						JunkData itemData6 = new JunkData(getCatalogItem5.CN);
						for (int num3 = 0; num3 < getCatalogItem5.COUNT; num3++)
						{
							BattleUIResultGetItem itemIcon6 = GetItemIcon(num);
							if (itemIcon6 != null)
							{
								itemIcon6.SetParam(itemData6, getCatalogItem5.NEW > 0);
								itemIcon6.SetButtonEvent(DidTapAction);
								itemIcon6.Open();
								num++;
							}
						}
					}
					ResGet.GetCatalogItem[] pARTS2 = getPresent.PARTS;
					foreach (ResGet.GetCatalogItem getCatalogItem6 in pARTS2)
					{
						DemonPartsData demonPartsData2 = new DemonPartsData(getCatalogItem6.CN, 1, 40);
						for (int num4 = 0; num4 < getCatalogItem6.COUNT; num4++)
						{
							BattleUIResultGetItem itemIcon7 = GetItemIcon(num);
							if (itemIcon7 != null)
							{
								itemIcon7.SetParam(demonPartsData2, getCatalogItem6.NEW > 0);
								itemIcon7.SetButtonEvent(DidTapActionPart);
								itemIcon7.Open();
								num++;
							}
						}
					}
				}
			}
			// The no-reward label shows only when no icon was placed, which includes the case
			// where the response cache is null.
			m_labNoReward.SetActive(num <= 0);
		}

		public void SetParamWithoutStory(string name)
		{
			SetParamCommon(name);
			// flag becomes true as soon as any merged entry is passed to AddIcon, whether or not
			// the icon is actually created.
			bool flag = false;
			ResGet gET = NetworkManager.ResponseCache.GET;
			if (gET != null)
			{
				List<ResGet.GetItem> items = new List<ResGet.GetItem>();
				// Merges plain items by CN and TYPE and sums COUNT, taking NEW from the first
				// occurrence. For example, CN 5 with COUNT 2 at top level and COUNT 3 in a present
				// become one entry with COUNT 5. Null arrays are skipped.
				Action<ResGet.GetItem[]> action = delegate(ResGet.GetItem[] ITEM)
				{
					if (ITEM != null)
					{
						ResGet.GetItem itemTemp;
						foreach (ResGet.GetItem getItem in ITEM)
						{
							itemTemp = getItem;
							// The Find predicate reads itemTemp. Find runs at once, so it always
							// sees the current element.
							ResGet.GetItem getItem2 = items.Find((ResGet.GetItem p) => p.CN == itemTemp.CN && p.TYPE == itemTemp.TYPE);
							if (getItem2 == null)
							{
								getItem2 = new ResGet.GetItem();
								getItem2.CN = itemTemp.CN;
								getItem2.NEW = itemTemp.NEW;
								getItem2.TYPE = itemTemp.TYPE;
								items.Add(getItem2);
							}
							getItem2.COUNT += itemTemp.COUNT;
						}
					}
				};
				List<ResGet.GetCatalogItem> getDemons = new List<ResGet.GetCatalogItem>();
				List<ResGet.GetCatalogItem> getParts = new List<ResGet.GetCatalogItem>();
				List<ResGet.GetCatalogItem> getWeapons = new List<ResGet.GetCatalogItem>();
				List<ResGet.GetCatalogItem> getMaterials = new List<ResGet.GetCatalogItem>();
				List<ResGet.GetCatalogItem> getJunks = new List<ResGet.GetCatalogItem>();
				// Merges catalog entries by CN and TYPE into the given list, but counts
				// occurrences instead of adding each entry's COUNT. For example, two MATERIAL
				// entries with CN 7 give one entry with COUNT 2.
				Action<ResGet.GetCatalogItem[], List<ResGet.GetCatalogItem>> action2 = delegate(ResGet.GetCatalogItem[] ITEM, List<ResGet.GetCatalogItem> list)
				{
					if (ITEM != null)
					{
						ResGet.GetCatalogItem itemTemp;
						foreach (ResGet.GetCatalogItem getCatalogItem in ITEM)
						{
							itemTemp = getCatalogItem;
							ResGet.GetCatalogItem getCatalogItem2 = list.Find((ResGet.GetCatalogItem p) => p.CN == itemTemp.CN && p.TYPE == itemTemp.TYPE);
							if (getCatalogItem2 == null)
							{
								getCatalogItem2 = new ResGet.GetCatalogItem();
								getCatalogItem2.CN = itemTemp.CN;
								getCatalogItem2.NEW = itemTemp.NEW;
								getCatalogItem2.TYPE = itemTemp.TYPE;
								list.Add(getCatalogItem2);
							}
							getCatalogItem2.COUNT++;
						}
					}
				};
				action(gET.ITEM);
				action2(gET.DEMON, getDemons);
				action2(gET.PARTS, getParts);
				action2(gET.WEAPON, getWeapons);
				action2(gET.MATERIAL, getMaterials);
				action2(gET.JUNK, getJunks);
				// Present contents go into the same lists as the top-level arrays, so a drop that
				// appears in both shows as a single icon.
				if (gET.PRESENT != null)
				{
					ResGet.GetPresent[] pRESENT = gET.PRESENT;
					foreach (ResGet.GetPresent getPresent in pRESENT)
					{
						action(getPresent.ITEM);
						action2(getPresent.DEMON, getDemons);
						action2(getPresent.PARTS, getParts);
						action2(getPresent.WEAPON, getWeapons);
						action2(getPresent.MATERIAL, getMaterials);
						action2(getPresent.JUNK, getJunks);
					}
				}
				foreach (ResGet.GetItem item in items)
				{
					// The data object is built with count 1, and AddIcon shows the merged total
					// through SetNumber.
					AddIcon(new ItemData(item.CN, 1), item.COUNT, item.NEW > 0, item.TYPE);
					flag = true;
				}
				foreach (ResGet.GetCatalogItem item2 in getDemons)
				{
					AddIcon(new DemonData(item2.CN, 1), item2.COUNT, item2.NEW > 0, item2.TYPE);
					flag = true;
				}
				foreach (ResGet.GetCatalogItem item3 in getParts)
				{
					AddIcon(new DemonPartsData(item3.CN, 1, 40), item3.COUNT, item3.NEW > 0, item3.TYPE);
					flag = true;
				}
				foreach (ResGet.GetCatalogItem item4 in getWeapons)
				{
					AddIcon(new WeaponData(item4.CN), item4.COUNT, item4.NEW > 0, item4.TYPE);
					flag = true;
				}
				foreach (ResGet.GetCatalogItem item5 in getMaterials)
				{
					AddIcon(new MaterialData(item5.CN), item5.COUNT, item5.NEW > 0, item5.TYPE);
					flag = true;
				}
				foreach (ResGet.GetCatalogItem item6 in getJunks)
				{
					AddIcon(new JunkData(item6.CN), item6.COUNT, item6.NEW > 0, item6.TYPE);
					flag = true;
				}
			}
			m_labNoReward.SetActive(!flag);
		}

		private void SetParamCommon(string name)
		{
			// Only the first invoked effect targeting Yen is used. If none is found, the
			// multiplier stays at 1.
			bool flag = false;
			float num = 1f;
			UserInfo.UranaiEffectData[] invokedUranaiEffect = GameStateManager.UserData.GetInvokedUranaiEffect();
			foreach (UserInfo.UranaiEffectData item in invokedUranaiEffect)
			{
				if (item.TargetType == UserInfo.UranaiEffectTarget.Yen)
				{
					flag = true;
					num = item.Magnification;
					break;
				}
			}
			m_labsMissionName.text = name;
			m_objUranaiEffect.SetActive(flag);
			if (flag)
			{
				// The magnification is shown with one decimal, so 1.5 shows as 1.5 and 2 shows as
				// 2.0.
				m_objUranaiEffect.GetComponentInChildren<UILabel>().text = "占い\n" + num.ToString("F1") + "倍！";
			}
			int num2 = 0;
			ResGet gET = NetworkManager.ResponseCache.GET;
			if (gET != null)
			{
				ResGet.GetItem[] iTEM = gET.ITEM;
				foreach (ResGet.GetItem getItem in iTEM)
				{
					ItemData itemData = new ItemData(getItem.CN, getItem.COUNT);
					int cN = itemData.CN;
					// Top-level items count toward money only when CN is 4 or 30004, while present
					// items count only when CN is 30004.
					if (cN != 4 && cN != 30004)
					{
						continue;
					}
					num2 += itemData.Count;
				}
				ResGet.GetPresent[] pRESENT = gET.PRESENT;
				foreach (ResGet.GetPresent getPresent in pRESENT)
				{
					if (getPresent == null)
					{
						continue;
					}
					ResGet.GetItem[] iTEM2 = getPresent.ITEM;
					foreach (ResGet.GetItem getItem2 in iTEM2)
					{
						ItemData itemData2 = new ItemData(getItem2.CN, getItem2.COUNT);
						if (itemData2.CN == 30004)
						{
							num2 += itemData2.Count;
						}
					}
				}
			}
			// The total is scaled and then truncated toward zero. For example, 101 at 1.5 gives
			// 151.5, which is shown as 151.
			float num3 = (float)num2 * num;
			num2 = (int)num3;
			m_labGetMoney.text = num2.ToString();
			// Reads the inventory's current Yen; nothing here adds the gained amount to it.
			m_labMyMoney.text = BRARIVELApp.InventoryData.Yen.ToString();
			// Each reward slot's UISprite is disabled, whichever SetParam variant follows.
			for (int k = 0; k < m_objsItemReward.Length; k++)
			{
				m_objsItemReward[k].GetComponent<UISprite>().enabled = false;
			}
		}

		private BattleUIResultGetItem GetItemIcon(int index, bool isParts = false)
		{
			// An index past the last slot yields null, which callers treat as "no icon".
			if (index >= m_objsItemReward.Length)
			{
				return null;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(m_prfGetItem);
			// Assigning transform.parent keeps the world position, so localPosition and localScale
			// are reset to put the icon at the slot's origin at the slot's scale.
			gameObject.transform.parent = m_objsItemReward[index].transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			return gameObject.GetComponent<BattleUIResultGetItem>();
		}

		private void AddIcon(object obj, int count, bool bNew, int type)
		{
			// Icons go into the grid found at this path. If the grid or the icon cannot be
			// created, the entry is dropped without notice.
			UIGrid script = GetScript<UIGrid>("Scroll View__CommonIcon/Grid");
			if (!(script == null))
			{
				CommonIcon commonIcon = CommonIcon.CreateIcon(script.transform, obj);
				if (!(commonIcon == null))
				{
					// An entry with TYPE 1 is marked with the FirstBonus flag.
					if (type == 1)
					{
						commonIcon.DispFlagON(CommonIcon.DispFlag.FirstBonus);
					}
					commonIcon.SetNumber(count);
				}
			}
		}

		private void DidTapAction(BattleUIResultGetItem item)
		{
			// Detail views are blocked once the screen has been tapped to close.
			if (!m_isTapScreen && item != null)
			{
				PopupManager.Create<PopupItemDetail>("PopupItemDetail").Init(item.ItemData, (Action<PopupItemDetail>)null, false);
			}
		}

		private void DidTapActionPart(BattleUIResultGetItem item)
		{
			if (!m_isTapScreen && item != null)
			{
				// Parts icons open MajinDetails_Screen for the icon's DemonParts instead of the
				// item popup.
				MajinDetails_Screen.Open(item.DemonParts, null);
			}
		}
	}
}
