/*
 * Holds everything a GET reply grants, split by category, plus optional presents and experience
 * gained. Parse builds a new instance through LitJson. GetDemonList and GetMaterialList merge the
 * top-level list with the matching list of every present. ToContainer converts each non-null
 * top-level category into CollectCount arrays. ApplyToLocal passes the whole object to
 * UserData.UpdateFrom when UserData exists.
 */
using System;
using System.Collections.Generic;
using LitJson;

using BRARIVEL.Net.Classes;
using Define = BRARIVEL.Net.NetSysDefine;

//=============================================================================
/**
	<pre>
	取得レスポンスデータクラス
	取得（GET）し終わったタイミングで各所に状態が表示されるもの全てをサーバから得ている
	・アイテム（ITEM）

	・悪魔（DEMON）
	・悪魔パーツ（PARTS）
	・武器（WEAPON）
	・素材（MATERIAL）
	・MJ（JUNK）
		になり、現状で情報が解禁されているものから新規に、という扱いになる

	さらに内数扱いとして
	・プレゼント（PRESENT）
		になる
	前述した６つの取得品について、次光画面で所得した際にはプレゼント扱いとし
	再度ここに代入する

	以下、外部からは、それぞれのメソッドから取得コンテナに入れ変えて利用する
	</pre>
**/


namespace BRARIVEL.Net
{
public class ResGet : ResponseBase {

	//アイテム取得リスト
	public class GetItem
	{
		public GetItem() {}

		/// <summary>
		/// Only CN and COUNT reach the CollectCount, so NEW and TYPE are dropped here.
		/// </summary>
		public CollectCount ToCollectCount() {
			return
				new CollectCount() {
					CN = CN,
					COUNT = COUNT,
				};
		}

		public int CN { get; set; }
		public int COUNT { get; set; }
		public int NEW { get; set; }
		public int TYPE { get; set; }
	}

	//アイテムのカタログ取得リスト
	public class GetCatalogItem
	{
		public GetCatalogItem() {}

		/// <summary>
		/// Like GetItem.ToCollectCount: ID, NEW and TYPE are dropped and only CN and COUNT are
		/// copied.
		/// </summary>
		public CollectCount ToCollectCount() {
			return
				new CollectCount() {
					CN = CN,
					COUNT = COUNT,
				};
		}

		public int ID { get; set; }
		public int CN { get; set; }
		public int COUNT { get; set; }
		public int NEW { get; set; }
		public int TYPE { get; set; }
	}

	//プレゼント
	public class GetPresent
	{
		public GetPresent() {}

		/// <summary>
		/// Builds a Container from this one present. A null category is skipped, so the matching
		/// Container field is left as the constructor set it.
		/// </summary>
		public Container ToContainer() {
			Container c = new Container();
			// One list is reused for every category. Clear before each fill keeps one category's
			// entries out of the next, and ToArray snapshots the contents, so arrays already
			// assigned are unaffected.
			List<CollectCount> tmp = new List<CollectCount>();

			if (ITEM != null) {
				tmp.Clear();
				Array.ForEach(ITEM, p => { tmp.Add(p.ToCollectCount()); });
				c.ITEM = tmp.ToArray();
			}

			if (MATERIAL != null) {
				tmp.Clear();
				Array.ForEach(MATERIAL, p => { tmp.Add(p.ToCollectCount()); });
				c.MATERIAL = tmp.ToArray();
			}

			if (DEMON != null) {
				tmp.Clear();
				Array.ForEach(DEMON, p => { tmp.Add(p.ToCollectCount()); });
				c.DEMON = tmp.ToArray();
			}

			if (PARTS != null) {
				tmp.Clear();
				Array.ForEach(PARTS, p => { tmp.Add(p.ToCollectCount()); });
				// PARTS is the one category whose Container field has a different name,
				// DEMON_PARTS.
				c.DEMON_PARTS = tmp.ToArray();
			}

			if (WEAPON != null) {
				tmp.Clear();
				Array.ForEach(WEAPON, p => { tmp.Add(p.ToCollectCount()); });
				c.WEAPON = tmp.ToArray();
			}

			if (JUNK != null) {
				tmp.Clear();
				Array.ForEach(JUNK, p => { tmp.Add(p.ToCollectCount()); });
				c.JUNK = tmp.ToArray();
			}

			return c;
		}

		public GetItem[]		ITEM		{ get; set; }
		public GetCatalogItem[]	MATERIAL	{ get; set; }
		public GetCatalogItem[]	DEMON		{ get; set; }
		public GetCatalogItem[]	PARTS		{ get; set; }
		public GetCatalogItem[]	WEAPON		{ get; set; }
		public GetCatalogItem[]	JUNK		{ get; set; }
	}

	//得たランク、作戦レベル
	public class GetExp
	{
		public GetExp() {}
		public int RANK { get; set; }
		public int TACTICS { get; set; }
	}

	public GetItem[] ITEM { get; set; }
	public GetCatalogItem[] DEMON { get; set; }
	public GetCatalogItem[] PARTS { get; set; }
	public GetCatalogItem[] WEAPON { get; set; }
	public GetCatalogItem[] MATERIAL { get; set; }
	public GetCatalogItem[] JUNK { get; set; }

	//↑それぞれのプレゼント分
	//プレゼント配列は空だった時、配列は存在しない。そのままnullになるはず。
	public GetPresent[] PRESENT { get; set; }

	/// <summary>
	/// Rank and tactics experience gained, as sent by the server.
	/// </summary>
	public GetExp EXP { get; set; }

	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResGet>(json);
	}
	
	/**
		<summary>配列が空ではないか判定するよ</summary>
	**/
	public bool IsPresent() { return PRESENT != null && PRESENT.Length > 0; }
	
	/**
		<summary>悪魔アイテムを取得し、配列で返すよ</summary>
	**/
	public GetCatalogItem[] GetDemonList() { 
		// Order is top-level DEMON first, then each present's DEMON in PRESENT order. Null arrays
		// add nothing, so the result is never null but may be empty, and duplicates by CN are
		// kept. For example, 2 top-level entries plus presents holding 1 and null give 3.
		List<GetCatalogItem> item = new List<GetCatalogItem>();
		if (DEMON != null) foreach(GetCatalogItem i in DEMON) item.Add(i);
		if (PRESENT != null) {
			foreach(GetPresent p in PRESENT) {
				if (p.DEMON != null) foreach(GetCatalogItem i in p.DEMON) item.Add(i);
			}
		}
		return item.ToArray();
	}
	
	/**
		<summary>素材アイテムを取得し、配列で返すよ</summary>
	**/
	public GetCatalogItem[] GetMaterialList() { 
		// Same merge as GetDemonList: top-level MATERIAL first, then each present's MATERIAL in
		// order, with null arrays skipped.
		List<GetCatalogItem> item = new List<GetCatalogItem>();
		if (MATERIAL != null) foreach(GetCatalogItem i in MATERIAL) item.Add(i);
		if (PRESENT != null) {
			foreach(GetPresent p in PRESENT) {
				if (p.MATERIAL != null) foreach(GetCatalogItem i in p.MATERIAL) item.Add(i);
			}
		}
		return item.ToArray();
	}

	/// <summary>
	/// Only the top-level lists are converted. PRESENT is not included, so presents need
	/// GetPresent.ToContainer per entry.
	/// </summary>
	public Container ToContainer() {
		Container container = new Container();
		List<CollectCount> tmp = new List<CollectCount>();

		if (ITEM != null) {
			tmp.Clear();
			Array.ForEach(ITEM, p => { tmp.Add(p.ToCollectCount()); });
			container.ITEM = tmp.ToArray();
		}

		if (MATERIAL != null) {
			tmp.Clear();
			Array.ForEach(MATERIAL, p => { tmp.Add(p.ToCollectCount()); });
			container.MATERIAL = tmp.ToArray();
		}

		if (DEMON != null) {
			tmp.Clear();
			Array.ForEach(DEMON, p => { tmp.Add(p.ToCollectCount()); });
			container.DEMON = tmp.ToArray();
		}

		if (PARTS != null) {
			tmp.Clear();
			Array.ForEach(PARTS, p => { tmp.Add(p.ToCollectCount()); });
			container.DEMON_PARTS = tmp.ToArray();
		}

		if (WEAPON != null) {
			tmp.Clear();
			Array.ForEach(WEAPON, p => { tmp.Add(p.ToCollectCount()); });
			container.WEAPON = tmp.ToArray();
		}

		if (JUNK != null) {
			tmp.Clear();
			Array.ForEach(JUNK, p => { tmp.Add(p.ToCollectCount()); });
			container.JUNK = tmp.ToArray();
		}

		return container;
	}

	public override void ApplyToLocal() {
		// When UserData is null, the update is skipped with no error.
		if (BRARIVELApp.UserData != null) BRARIVELApp.UserData.UpdateFrom(this);

		return;
	}
}

}
