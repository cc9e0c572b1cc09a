/*
 * Manages a scrolling list of ScrollListItem children under the UIGrid found in Awake, or under a
 * UITable if no grid exists. Add and Remove re-parent or destroy items and flag the layout for the
 * next update, while Clear destroys items and lays the list out at once. Awake must run before any
 * other member is used, because every list operation goes through the root it records.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ScrollList : MonoBehaviour
{
	protected UIScrollView scrollView { get; private set; }
	protected UIGrid grid { get; private set; }
	protected UITable table { get; private set; }
	//--------------------------------------------------------------
	protected const int IndexInterval = 3;
	/// <summary>
	/// Next name suffix used by Add. It rises by IndexInterval per item, and Clear resets it to 0.
	/// </summary>
	protected int itemIndex = 0;
	private GameObject listItemRoot = null;
	//--------------------------------------------------------------
	public bool IsEnabled
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}
	protected virtual void Awake()
	{
		scrollView = gameObject.GetComponentInChildren<UIScrollView>();
		grid = gameObject.GetComponentInChildren<UIGrid>();
		table = gameObject.GetComponentInChildren<UITable>();
		if(grid != null)
		{
			listItemRoot = grid.gameObject;
		}
		else if(table != null)
		{
			listItemRoot = table.gameObject;
		}
	}
	public ScrollListItem[] GetList()
	{
		return listItemRoot.GetComponentsInChildren<ScrollListItem>();
	}
	public void Clear(bool bIncludeDeactive = false)
	{
		scrollView.ResetPosition();
		// Only active items are destroyed unless bIncludeDeactive is true. Item names restart at
		// 00000 afterwards either way.
		foreach(var item in listItemRoot.GetComponentsInChildren<ScrollListItem>(bIncludeDeactive))
		{
			item.transform.parent = null;
			GameObject.DestroyImmediate(item.gameObject);
		}
		Reposition();
		this.itemIndex = 0;
	}
	public void Add(ScrollListItem listItem)
	{
		// Zero-padded names keep name order equal to add order: the first three items become
		// ListItem_00000, ListItem_00003 and ListItem_00006. Past 99999 the format widens to six
		// digits.
		listItem.name = "ListItem_" + itemIndex.ToString("00000");
		itemIndex += IndexInterval;
		listItem.transform.SetParentWithKeepPosRotScale( listItemRoot.transform );
		RepositionNow();
	}
	public void Remove(ScrollListItem listItem)
	{
		listItem.transform.parent = null;
		GameObject.DestroyImmediate(listItem.gameObject);
		RepositionNow();
	}
	public ScrollListItem IndexOf(int index)
	{
		// Only active items are counted. An index past the end returns null, while a negative one
		// throws.
		var list = new List<ScrollListItem>( listItemRoot.GetComponentsInChildren<ScrollListItem>() );
		if(index < list.Count )
		{
			return list[index];
		}
		return null;
	}
	public ScrollListItem Find(Predicate<ScrollListItem> compareProc)
	{
		return Array.Find(listItemRoot.GetComponentsInChildren<ScrollListItem>(), compareProc );
	}
	public void Reposition()
	{
		if(grid != null)
		{
			grid.Reposition();
		}
		else if(table != null)
		{
			table.Reposition();
		}
	}
	public void RepositionNow()
	{
		// 次の更新で並び変えが行われる
		if(grid != null)
		{
			grid.repositionNow = true;
		}
		else if(table != null)
		{
			table.repositionNow = true;
		}
	}
}
