/*
 * Runs the shop screen as a single instance that switches between a top view and a shared
 * "View_Shop" view. The shared view is set up for buying or selling by attaching View_ShopBuy or
 * View_ShopSell. Buying first runs a shop-list request and opens the view only if that request
 * reports success, while selling opens at once. ShopItemData is the abstract row model used by the
 * list rows. Subclasses supply the name, price, stock and tab, may set Item, Material or Junk, and
 * hold SelectedCount, the quantity the player picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;

/// @file Screen_Shop.cs
/// @brief 購入・売却画面クラス
///  
/// 購入・売却画面クラス
/// 
/// @date 2015/5/16

public class Screen_Shop : UIBase
{
	public static Screen_Shop SharedInstance;

    /// <summary>
    /// インスタンスを登録する
    /// </summary>
	private void Awake()
	{
		// The first instance registers itself, and any later one destroys its own GameObject
		// before registering.
		if (SharedInstance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		SharedInstance = this;
	}

    /// <summary>
    /// ショップトップを表示してボイスを再生する
    /// </summary>
	private void Start()
	{
		UpdateView_ShopTop();
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		// The current voice is stopped first so the greeting does not overlap it.
		Sound_Manager.VO.Stop();
		Sound_Manager.VO.Play("vo_0022_201", false, 0f);
	}

    /// <summary>
    /// ショップトップを表示する
    /// </summary>
	public void UpdateView_ShopTop()
	{
		UpdateView("View_ShopTop", UIBase.AnimeType.NONE);
	}

    /// <summary>
    /// 占い分岐でショップトップを表示する
    /// </summary>
	public void UpdateView_ShopUranai()
	{
		// The static flag is set before the top view is shown. UpdateView_ShopTop leaves it
		// unchanged.
		View_ShopTop.IsBranchUranai = true;
		UpdateView("View_ShopTop", UIBase.AnimeType.NONE);
	}

    /// <summary>
    /// 購入画面を表示する
    /// </summary>
	public void UpdateView_ShopBuy()
	{
		StartCoroutine(ReqShopItemList());
	}

	private IEnumerator ReqShopItemList()
	{
		// The request coroutine's last yielded value is its bool result. On false, the screen
		// stays on its current view.
		IEnumerator coroutine = APIHelper.ReqCommon<ReqShopList>(false);
		yield return StartCoroutine(coroutine);
		if ((bool)coroutine.Current != true)
		{
			yield break;
		}
		GameObject view = UpdateView("View_Shop", UIBase.AnimeType.NONE);
		// The component is added only if missing, so reopening the view does not stack duplicate
		// components.
		if (view.GetComponent<View_ShopBuy>() == null)
		{
			view.AddComponent<View_ShopBuy>();
		}
	}

    /// <summary>
    /// 売却画面を表示する
    /// </summary>
	public void UpdateView_ShopSell()
	{
		GameObject view = UpdateView("View_Shop", UIBase.AnimeType.NONE);
		if (view.GetComponent<View_ShopSell>() == null)
		{
			view.AddComponent<View_ShopSell>();
		}
	}
}

/// <summary>
/// アイテムデータ
/// </summary>
public abstract class ShopItemData
{
	/// <summary>
	/// タブタイプお確認
	/// </summary>
	public enum TabType
	{
		/// <summary>
		/// None and All are negative, so the real tabs count up from 0: Item 0, Material 1,
		/// Conductor 2, Etcetera 3 and SpecialPrice 4.
		/// </summary>
		None = -2,
		All = -1,
		Item,
		Material,
		Conductor,
		Etcetera,
		SpecialPrice,	// 所持価格が高い=レアリティが高い
	}

    /// <summary>
    /// 初期化を行います
    /// </summary>
	public ShopItemData()
	{
		// Every row model starts with nothing selected.
		SelectedCount = 0;
	}

    /// <summary>
    /// アイテムデータ
    /// </summary>
	public BRARIVEL.ItemData Item { get; protected set; }
    /// <summary>
    /// マテリアルデータ
    /// </summary>
	public BRARIVEL.MaterialData Material { get; protected set; }
    /// <summary>
    /// ジャンクデータ
    /// </summary>
	public BRARIVEL.JunkData Junk { get; protected set; }
    /// <summary>
    /// 要素で選択したカウント
    /// </summary>
	public int SelectedCount { get; set; }

    /// <summary>
    /// アイテムか
    /// </summary>
	public bool IsItem { get { return Item != null; } }
    /// <summary>
    /// マテリアルか
    /// </summary>
	public bool IsMaterial { get { return Material != null; } }
    /// <summary>
    /// ジャンクか
    /// </summary>
	public bool IsJunk { get { return Junk != null; } }
    /// <summary>
    /// レアリティのスプライト
    /// </summary>
	public string RaritySpriteName
	{
		get
		{
			// Item, Material and Junk are checked in that order, and the first non-null one
			// supplies the sprite. The result is an empty string when none is set.
			if (Item != null) { return Item.RaritySpriteName; }
			if (Material != null) { return Material.RaritySpriteName; }
			if (Junk != null) { return Junk.RaritySpriteName; }
			return string.Empty;
		}
	}
    /// <summary>
    /// 基底のアイテムデータ
    /// </summary>
	public ItemData ItemBase
	{
        get
        {
            // This uses the same order as RaritySpriteName and returns null when none is set.
            if (Item != null) { return Item; }
            if (Material != null) { return Material; }
            if (Junk != null) { return Junk; }
            return null;
        }
	}
	public abstract int CN { get; }
	public abstract int Price { get; }
	public abstract int UseItemCN { get; }
	public abstract string Name { get; }
	public abstract string Kana { get; }
	public abstract string Detail { get; }
	public abstract string IconSpriteName { get; }
	public abstract string IconAssetPath { get; }
	
	public abstract string CategoryName { get; }
	/// <summary>
	/// Stock is the upper limit the list rows allow for SelectedCount.
	/// </summary>
	public abstract int Stock { get; }
	public abstract bool IsEnable { get; }
	public abstract TabType Tab { get; }

    /// <summary>
    /// データを比較する
    /// </summary>
    /// <param name="data">比較するデータ</param>
    /// <returns></returns>
	public abstract bool IsSame(ShopItemData data);
}
