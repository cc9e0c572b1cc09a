/*
 * Shows a grid of reward icons built from server reward containers. The GetContainer overload
 * keeps only entries that have both a container and a get time, sorts them newest first, and
 * passes their containers to the List overload. That overload clears the grid and merges every
 * entry into a list keyed by type and CN. It then spawns one CommonIcon per merged entry in order
 * and asks the grid to lay them out.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using static BRARIVEL.Net.ResQuest;

public class BootyList : UIBase
{
	public UIGrid Grid { get { return GetScript<UIGrid>("Grid"); } }

	/// <summary>
	/// Each child is detached before Destroy because Unity defers destruction to the end of the
	/// frame, so a grid update in the same frame no longer sees the old icons.
	/// </summary>
	public void Reset()
	{
		var grid = this.Grid;
		if (grid == null) return;
		var children = grid.GetChildList();
		foreach (var i in children) {
			i.transform.parent = null;
			Destroy(i.gameObject);
		}
	}

	/// <summary>
	/// Clears every display flag, including the Custody and New flags that CreateIcon turns on, so
	/// only the "×count" number is added; returns null when no Grid exists.
	/// </summary>
	public CommonIcon AddItem(object obj, int count)
	{
		var grid = this.Grid;
		if (grid == null) return null;

		var icon = CommonIcon.CreateIcon(grid.transform, obj);
		icon.UpdateDispFlag(0);
		icon.SetNumber(count);
		return icon;
	}

	public void UpdateList(GetContainer[] containers)
	{
		if (containers == null) return;
		GetContainer[] colle =
			Array.FindAll(containers, p => p.CONTAINER != null && !string.IsNullOrEmpty(p.GET_TIME));

		// Subtracting a from b puts later times first: with a at 10:00 and b at 10:05 the result
		// is +300, so b sorts before a.
		Array.Sort(colle, (a, b) =>
		{
			// NOTE: 日時の並び順を逆にしたいので、異なる順番で計算する
			var targetDate = DateTimeOffset.Parse(a.GET_TIME);
			var dateForCompare = DateTimeOffset.Parse(b.GET_TIME);
			return (int)(dateForCompare - targetDate).TotalSeconds;
		});

		// Icons appear in this sorted order because merged entries keep the position where their
		// key first appeared.
		UpdateList(colle.Select(p => p.CONTAINER).ToList());
	}

	public void UpdateList(List<Container> containers)
	{
		var grid = Grid;
		if (grid == null) return;
		Reset();

		if (containers == null) return;

		var items = new List<Item>();
		// Every kind passes type 0, so entries of different kinds that share a CN merge into one
		// entry that keeps the first kind's data object.
		foreach (var x in containers) {
			// Only ITEM entries carry their own COUNT; each entry of the other kinds adds 1.
			if (x.ITEM != null) Array.ForEach(x.ITEM,
				p => AddItem(items, 0, p.CN, p.COUNT, new ItemData(p.CN, 1)));

			if (x.MATERIAL != null) Array.ForEach(x.MATERIAL,
				p => AddItem(items, 0, p.CN, 1, new MaterialData(p.CN)));

			if (x.DEMON != null) Array.ForEach(x.DEMON,
				p => AddItem(items, 0, p.CN, 1, new DemonData(p.CN, 1)));

			if (x.DEMON_PARTS != null) Array.ForEach(x.DEMON_PARTS,
				p => AddItem(items, 0, p.CN, 1, new DemonPartsData(p.CN, 1, 40)));

			if (x.WEAPON != null) Array.ForEach(x.WEAPON,
				p => AddItem(items, 0, p.CN, 1, new WeaponData(p.CN)));

			if (x.JUNK != null) Array.ForEach(x.JUNK,
				p => AddItem(items, 0, p.CN, 1, new JunkData(p.CN)));

		}

		int count = 0;
		foreach (var item in items) {
			var icon = this.AddItem(item.obj, item.count);
			// Icons are named "0", "1", "2"… in merged-list order.
			icon.name = count.ToString();
			count++;
		}
		grid.repositionNow = true;
	}

	private class Item
	{
		public int type;
		public int cn;
		public int count;
		public object obj;
	};

	/// <summary>
	/// Looks up an entry with the same type and cn; only the first call creates it and stores obj,
	/// and later calls just add to its count. For example, ITEM entries for CN 5 with counts 2 and
	/// 3 give one icon showing ×5.
	/// </summary>
	private void AddItem(List<Item> list, int type, int cn, int count, object obj)
	{
		var item = list.Find(p => p.type == type && p.cn == cn);
		if (item == null) {
			item = new Item();
			item.type = type;
			item.cn = cn;
			item.count = 0;
			item.obj = obj;
			list.Add(item);
		}

		item.count += count;
	}
}
