/*
 * Mirrors the inventory reply: each category is a nested class whose LIST array holds owned
 * entries, and LitJson fills them by property name. Demon and Weapon also carry a LIMIT, and the
 * top-level Limit groups caps for demons, weapons and MJ. ApplyToLocal hands the parsed object to
 * InventoryData.UpdateFrom only when InventoryData exists.
 */
using System.Collections.Generic;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

using BRARIVEL.Net.Classes;
//=============================================================================
/**
	<pre>
	インベントリ
	ネットワークコマンドの送信IDは、APIにて決められています。
	詳細展開されるデータについては、APIでは決められていないので
	後でちゃんと確認する必要があります。

	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
	public class ResInventory : ResponseBase {

		/// <summary>
		/// Owned demons with their level data and part slots, plus the category's own LIMIT.
		/// </summary>
		public class Demon
		{
			public Demon() {}
			
			public class List
			{
				public List() {}
				
				public int ID		{ get; set; }
				public int CN		{ get; set; }
				public Level LEVEL				{ get; set; }
				/// <summary>
				/// Each slot pairs a CATEGORY with the CN of the part fitted there.
				/// </summary>
				public Mass[] MASS				{ get; set; }
				public int EQUIP_JUNK			{ get; set; }
				public int CUSTODY				{ get; set; }
				/// <summary>
				/// GET stays the raw JSON string; nothing here converts it.
				/// </summary>
				public string GET		{ get; set; }
			}
			
			public class Level
			{
				public Level() {}
				public int EXP			{ get; set; }
				public int LEVEL		{ get; set; }
				public int CAP			{ get; set; }
				public int CAP_BREAK	{ get; set; }
			}
			
			public class Mass
			{
				public Mass() {}
				public int CATEGORY			{ get; set; }
				public int PARTS_CN		{ get; set; }
			}
			
			public List[] LIST			{ get; set; }
			/// <summary>
			/// This LIMIT sits beside the separate LIMIT.DEMON on the top-level Limit object; both
			/// are kept as sent.
			/// </summary>
			public int LIMIT			{ get; set; }
		}

		public class DemonParts
		{
			public DemonParts() {}
			
			public class List
			{
				public List() {}
				public int ID			{ get; set; }
				public int CN			{ get; set; }
				public string GET { get; set; }
			}
			
			public List[] LIST		{ get; set; }
		}
		
		public class Item
		{
			public Item() {}
			
			/// <summary>
			/// Items reuse CollectCount (CN and COUNT) rather than a nested List class.
			/// </summary>
			public CollectCount[] LIST	{ get; set; }
		}

		public class Weapon
		{
			public Weapon() {}
			
			public class List
			{
				public List() {}
				
				public int ID			{ get; set; }
				public int CN			{ get; set; }

				public string REPAIR	{ get; set; }
				public int EQUIP_JUNK	{ get; set; }
				public int CUSTODY		{ get; set; }
				public string GET { get; set; }
			}
			
			public List[] LIST			{ get; set; }
			public int LIMIT			{ get; set; }
		}
		
		public class Material
		{
			public Material() {}
			
			public class List
			{
				public List() {}
				
				/// <summary>
				/// Material and Junk IDs are long, while Demon, DemonParts and Weapon IDs are int.
				/// </summary>
				public long ID			{ get; set; }
				public int CN			{ get; set; }
				public string GET { get; set; }
			}
			
			public List[] LIST		{ get; set; }
		}

		public class Junk
		{
			public Junk() { }

			public class List
			{
				public List() { }

				public long ID { get; set; }
				public int CN { get; set; }
				public string GET { get; set; }
			}

			public List[] LIST { get; set; }
		}

		public class Limit
		{
			public Limit() {}
			
			public int DEMON { get; set; }
			public int WEAPON { get; set; }
			/// <summary>
			/// MJ is the cap field here; the matching category elsewhere in this class is Junk.
			/// </summary>
			public int MJ { get; set; }
		}

		public Demon DEMON					{ get; set; }
		public DemonParts DEMON_PARTS		{ get; set; }

		public Item ITEM					{ get; set; }

		public Weapon WEAPON				{ get; set; }
		public Material MATERIAL			{ get; set; }
		public Junk		JUNK				{ get; set; }

		public Limit LIMIT					{ get; set; }
		
		public ResInventory() { }
		
		public override void ApplyToLocal() {
			// When InventoryData is null, the update is skipped silently.
			if (BRARIVELApp.InventoryData != null) BRARIVELApp.InventoryData.UpdateFrom(this);
		}

		/// <summary>
		/// パース。自身を返す
		/// </summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResInventory>(json);
		}
	}
}
