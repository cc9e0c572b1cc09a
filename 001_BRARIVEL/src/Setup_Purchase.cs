/*
 * Shows the purchase-history dialog, which Setup_Screen opens only after a successful
 * purchase-history request. Init reads the cached purchase response and adds one list row for each
 * container item with CN 30001, passing the history date with the item. The "no history" label is
 * hidden only when at least one row was created. Back destroys the rows and the dialog.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;

/// @file Setup_Purchase.cs
/// @brief プレミアム会員情報クラス
///  
/// プレミアム会員情報クラス
/// 
/// @date 2015/9/25

public class Setup_Purchase : UIBase
{
    /// <summary>
    /// プレミアムの購入情報の初期化を行います
    /// </summary>
	public void Init()
	{
		EventDelegate.Set(GetScript<UIButton>("btn_back").onClick, DidTapBack);

		ResPurchase res = NetworkManager.ResponseCache.PURCHASE;
		// With no response or an empty history, the dialog returns early and the "no history"
		// label stays visible.
		if (res == null || res.HISTORY == null || res.HISTORY.Length == 0) { return; }
		foreach (var history in res.HISTORY)
		{
			if (history.CONTAINER == null || history.CONTAINER.ITEM == null) { continue;  }
			foreach (var item in history.CONTAINER.ITEM)
			{
				// Items with any other CN are skipped and get no row.
				if (item.CN != 30001) { continue; }
				GameObject go = InstantiatePrefab(GetScript<Transform>("Scroll View__setup_listitem_Purchase/Grid").gameObject, "setup_listitem_Purchase");
				go.GetComponent<setup_listitem_Purchase>().Init(history.DATE, new ItemData(item.CN, item.COUNT));
			}
		}
		if (GetScript<Transform>("Scroll View__setup_listitem_Purchase/Grid").childCount > 0)
		{
			GetScript<Transform>("PGM_lab_NoHistory").gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// 戻るボタンが押されたことを判断する
    /// </summary>
	private void DidTapBack()
	{
		// The rows are destroyed one by one, followed by the dialog itself.
		foreach (Transform transform in GetScript<Transform>("Scroll View__setup_listitem_Purchase/Grid"))
		{
			Destroy(transform.gameObject);
		}
		Destroy(this.gameObject);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
}
