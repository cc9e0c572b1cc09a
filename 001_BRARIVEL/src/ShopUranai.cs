/*
 * Runs the fortune-telling screen. It lists each benediction master row whose price junk the
 * player owns, lets the player centre one in a scroll view, and on confirmation sends a purchase
 * request naming one owned junk by ID as payment. selectedItemIndex, set by the centring callback,
 * indexes benedictionList, whose order matches the icons' Index values. A successful request plays
 * the animation and shows that benediction's result text, then rebuilds the list. If no entry
 * qualifies, a popup tells the player and then triggers the back button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes.Benediction;
using BRARIVEL.Net.Master;
using BradeRel.Unity;
using UnityEngine;

public class ShopUranai : UIBase
{
	public void Init(EventDelegate.Callback callback)
	{
		this.ItemName.text = string.Empty;
		this.ItemDescription.text = string.Empty;
		EventDelegate.Add(this.BackButton.onClick, callback);
		EventDelegate.Add(this.StartUranaiButton.onClick, new EventDelegate.Callback(this.onTapStartUranaiButton));
		this.benedictionList = new List<UranaiItemIcon>();
		UICenterOnChild componentInChildren = this.ScrollView.GetComponentInChildren<UICenterOnChild>();
		if (componentInChildren != null)
		{
			componentInChildren.onCenter = delegate(GameObject centeredObject)
			{
				// Index is the position given when the icon was created, so it indexes
				// benedictionList directly.
				this.selectedItemIndex = centeredObject.GetComponent<UranaiItemIcon>().Index;
				this.UpdateDisplayInfo();
			};
		}
		this.labelResult.enabled = false;
		this.UpdateListIcon(true);
	}

	private void Start()
	{
		base.StartCoroutine(this.ResetAnimation());
	}

	private void UpdateListIcon(bool isDisplayItemNoneDialog)
	{
		bool flag = true;
		UranaiItemIcon[] componentsInChildren = this.ScrollView.GetComponentsInChildren<UranaiItemIcon>();
		foreach (UranaiItemIcon uranaiItemIcon in componentsInChildren)
		{
			// Destroy is deferred to the end of the frame, so the icons are detached first to keep
			// them out of the child lookups and grid reposition below.
			uranaiItemIcon.gameObject.transform.parent = null;
			UnityEngine.Object.Destroy(uranaiItemIcon.gameObject);
			flag = false;
		}
		UICenterOnChild componentInChildren = this.ScrollView.GetComponentInChildren<UICenterOnChild>();
		if (componentInChildren == null)
		{
			return;
		}
		if (!flag)
		{
			this.benedictionList.Clear();
		}
		GameStateManager.UserData.GetInvokedUranaiEffect();
		int num = 0;
		if (MasterDataManager.Master.BENEDICTION != null)
		{
			foreach (MstBenediction.List b in MasterDataManager.Master.BENEDICTION.LIST)
			{
				MstPrice.Junk price = MasterDataManager.Master.PRICE.GetJunkFromCN(b.PRICE);
				if (price != null)
				{
					// Skips a benediction whose CN is already listed, so duplicate master rows
					// give one icon, and skips any whose price junk is not in the inventory.
					if (!this.benedictionList.Any((UranaiItemIcon p) => p.Benediction.CN == b.CN))
					{
						if (BRARIVELApp.InventoryData.JunkList.Any((JunkData p) => p.CN == price.CN))
						{
							UranaiItemIcon uranaiItemIcon2 = UIBase.InstantiatePrefab(componentInChildren.gameObject, this.ItemIconPrefab).GetComponent<UranaiItemIcon>();
							// num++ gives consecutive indexes 0, 1, 2 only to icons actually
							// created, matching their positions in benedictionList.
							uranaiItemIcon2.Set(b, price, num++);
							this.benedictionList.Add(uranaiItemIcon2);
						}
					}
				}
			}
		}
		// With nothing to show, the grid is left untouched, and the popup appears only when the
		// caller asks for it.
		if (num == 0)
		{
			if (isDisplayItemNoneDialog)
			{
				this.DisplayItemNoneView();
			}
			return;
		}
		componentInChildren.GetComponent<UIGrid>().Reposition();
		componentInChildren.Recenter();
		componentInChildren.centeredObject.GetComponent<UranaiItemIcon>().Select();
		TutorialController.TutorialPlay(TutorialDefine.FirstShopFortunetelling, null, null);
	}

	private void onTapStartUranaiButton()
	{
		this.StartUranai();
	}

	private void StartUranai()
	{
		PopupYN popupYN = PopupManager.Create<PopupYN>("PopupYN");
		popupYN.Init(string.Format(Localization.Get("SHOP_DIALOG_03"), this.benedictionList[this.selectedItemIndex].Benediction.NAME.RemoveTag()), delegate
		{
			// The index is read when the player confirms, not when the dialog opens.
			base.StartCoroutine(this.Req(this.benedictionList[this.selectedItemIndex]));
		}, delegate
		{
		}, false);
		// When the user data holds a non-empty BenedictionDetail, the dialog adds a warning line.
		if (!string.IsNullOrEmpty(BRARIVELApp.UserData.BenedictionDetail))
		{
			popupYN.WarningLabel = Localization.Get("SHOP_03");
		}
	}

	private IEnumerator Req(UranaiItemIcon item)
	{
		bool bError = false;
		ReqBenedictionBuy req = new ReqBenedictionBuy();
		req.BENEDICTION_CN = item.Benediction.CN;
		req.USE = new Use();
		req.USE.JUNK = new Junk[1];
		req.USE.JUNK[0] = new Junk();
		// Pays with the junk instance the icon found in the inventory, identified by its ID.
		req.USE.JUNK[0].ID = (int)item.Junk.ID;
		req.OnFinishEvent += delegate(bool error)
		{
			bError = error;
		};
		NetworkManager.ConnectBy(req);
		// Polls each frame until the network manager is idle, then reads bError as set by the
		// finish handler; on error nothing further happens.
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		if (bError)
		{
			yield break;
		}
		base.StartCoroutine(this.PlayUranaiAnim(item.Benediction.CN));
		yield break;
	}

	private IEnumerator PlayUranaiAnim(int benedictionCn)
	{
		this.PanelRootObject.SetActive(false);
		this.BackButton.gameObject.SetActive(false);
		this.uranaiAnim.gameObject.SetActive(true);
		this.uranaiAnim.Play();
		this.GetScript<UIButton>("Btn_skip").gameObject.SetActive(true);
		EventDelegate.Set(this.GetScript<UIButton>("Btn_skip").onClick, delegate()
		{
			if (this.uranaiAnim != null)
			{
				this.uranaiAnim.Stop();
			}
		});
		// Waits until the animation ends or the skip button stops it, then pauses 0.3 seconds
		// before showing the result.
		while (this.uranaiAnim.isPlaying)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(0.3f);
		// The key uses the benediction CN padded to four digits, so CN 12 reads
		// BENEDICTION_RESULT_0012.
		string message = Localization.Get("BENEDICTION_RESULT_" + benedictionCn.ToString("D4"));
		PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
		popup.Init(message.ReplaceNewLine(), delegate()
		{
			this.uranaiAnim.gameObject.SetActive(false);
			this.PanelRootObject.SetActive(true);
			this.BackButton.gameObject.SetActive(true);
			// Rebuilds the list because the spent junk can change counts or remove an entry.
			this.UpdateListIcon(true);
			base.StartCoroutine(this.ResetAnimation());
			this.GetScript<UIButton>("Btn_skip").gameObject.SetActive(false);
		}, true);
		yield break;
	}

	private void UpdateDisplayInfo()
	{
		if (this.benedictionList.Count == 0)
		{
			this.DisplayItemNoneView();
			return;
		}
		// An out-of-range index, such as the initial -1, leaves the labels as they are.
		if (this.selectedItemIndex < 0 || this.selectedItemIndex >= this.benedictionList.Count)
		{
			return;
		}
		UranaiItemIcon uranaiItemIcon = this.benedictionList[this.selectedItemIndex];
		this.ItemName.text = uranaiItemIcon.Benediction.NAME;
		this.ItemDescription.text = uranaiItemIcon.Benediction.DETAIL.RemoveBR();
		UranaiItemIcon[] componentsInChildren = this.ScrollView.GetComponentsInChildren<UranaiItemIcon>();
		foreach (UranaiItemIcon uranaiItemIcon2 in componentsInChildren)
		{
			uranaiItemIcon2.Invoked = (BRARIVELApp.UserData.BenedictionCN == uranaiItemIcon2.Benediction.CN);
		}
	}

	private void DisplayItemNoneView()
	{
		this.PanelRootObject.SetActive(false);
		PopupOK popupOK = PopupManager.Create<PopupOK>("PopupOK");
		popupOK.Init(Localization.Get("SHOP_DIALOG_04"), delegate
		{
			// Acknowledging runs the back button's handlers, which include the callback passed to
			// Init.
			EventDelegate.Execute(this.BackButton.onClick);
		}, true);
	}

	private IEnumerator ResetAnimation()
	{
		if (this.uranaiAnim != null)
		{
			// Rewinds every clip to time 0 and plays for one frame so the first pose is applied,
			// then disables the states so the screen rests on that pose.
			foreach (object obj in this.uranaiAnim)
			{
				AnimationState animationState = (AnimationState)obj;
				animationState.enabled = true;
				animationState.time = 0f;
			}
			this.uranaiAnim.Play();
			yield return null;
			foreach (object obj2 in this.uranaiAnim)
			{
				AnimationState animationState2 = (AnimationState)obj2;
				animationState2.enabled = false;
			}
		}
		yield break;
	}

	[SerializeField]
	private UILabel ItemName;

	[SerializeField]
	private UILabel ItemDescription;

	[SerializeField]
	private Animation uranaiAnim;

	[SerializeField]
	private UIButton StartUranaiButton;

	[SerializeField]
	private UIButton BackButton;

	[SerializeField]
	private UIScrollView ScrollView;

	[SerializeField]
	private GameObject PanelRootObject;

	[SerializeField]
	private GameObject BaseRootObject;

	[SerializeField]
	private GameObject ItemIconPrefab;

	[SerializeField]
	private UILabel labelResult;

	private List<UranaiItemIcon> benedictionList;

	private int selectedItemIndex = -1;

	private GameObject descriptionPlate;
}
