/*
 * Holds quest progress and the data needed to resume a suspended quest. LIST has one Quest per CN
 * with sections, battles and achievements nested inside. SUSPEND records where play stopped, what
 * was cleared, and drops or gains collected so far. IsFirstTry and GetDataFromCN both search LIST
 * by CN with Array.Find and treat a null LIST as no data.
 */
using System;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

using BRARIVEL.Net.Classes;
//=============================================================================
/**
	<pre>
	依頼（クエスト）の中断データ

	ネットワークコマンドの送信IDは、APIにて決められています。
	詳細展開されるデータについては、APIでは決められていないので
	後でちゃんと確認する必要があります。

	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
public class ResQuest : ResponseBase {

	public class Quest
	{
		public Quest() { }
		
		public int    CN { get; set; }
		public int    CLEAR { get; set; }
		
		/// <summary>
		/// Each Section carries challenge and clear counts and its own Battle array.
		/// </summary>
		public Section[]  SECTION { get; set; }
		public Achieve[]  ACHIEVE { get; set; }
	}
	
	public class Suspend
	{
		public Suspend() { }
		
		public int      QUEST_CN { get; set; }
		public int      SECTION_NO { get; set; }
		public int      BATTLE_NO { get; set; }
		
		public int[]    BENEDICTION { get; set; }
		
		public int[]    BATTLE_CLEARED { get; set; }

		/// <summary>
		/// Drops already earned in the suspended battle, split into demon and weapon entries.
		/// </summary>
		public DropList    BATTLE_DROP { get; set; }

		public int[]    LOCATION_CLEARED { get; set; }
		
		public int      LOCATION_NO { get; set; }

		/// <summary>
		/// The Container type used by GetContainer is not DropInfo.Container, which is in scope
		/// only inside DropInfo.
		/// </summary>
		public GetContainer[]     GET_CONTAINER { get; set; }
	}
	
	public class Section
	{
		public Section() { }
		
		public int    NO { get; set; }
		public int    CHAL { get; set; }
		public int    CLEAR { get; set; }
		public int    RANK { get; set; }
		
		public Battle[]  BATTLE { get; set; }
	}
	
	public class Battle
	{
		public Battle() { }
		
		public int    CHAL { get; set; } 
		public int    CLEAR { get; set; }
	}

	public class DropList
	{
		public DropList() { }
		
		public DropInfo[] DEMON { get; set; }
		
		public DropInfo[] WEAPON { get; set; }
	}

	public class DropInfo
	{
		public DropInfo() { }
		
		public int NO { get; set; }
		public int CN { get; set; }

		/// <summary>
		/// Per-drop container with one ItemCount array (CN and COUNT) per category, using the same
		/// category names as the Container that ResGet fills.
		/// </summary>
		public class Container
		{
			public Container() { }
			
			public ItemCount[] ITEM { get; set; }
			public ItemCount[] MATERIAL { get; set; }
			public ItemCount[] DEMON { get; set; }
			public ItemCount[] DEMON_PARTS { get; set; }
			public ItemCount[] WEAPON { get; set; }
			public ItemCount[] JUNK { get; set; }
		}
		
		public Container CONTAINER { get; set; }
	}

	public class ItemCount
	{
		public ItemCount() { }
		
		public int CN { get; set; }
		public int COUNT { get; set; }
	}

	public class Achieve
	{
		public Achieve() { }

		public int CN { get; set; }
		public int PROGRESS { get; set; }
		public int CLEAR_COUNT { get; set; }
		/// <summary>
		/// CLEAR_FIRST and CLEAR_LAST stay raw strings; nothing here parses them.
		/// </summary>
		public string CLEAR_FIRST { get; set; }
		public string CLEAR_LAST { get; set; }
	}

	public class GetContainer
	{
		public GetContainer() {}
		
		public Container CONTAINER { get; set; }
		public string GET_TIME { get; set; }
	}

	public Quest[] LIST { get; set; }
	
	public Suspend SUSPEND { get; set; }

	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResQuest>(json);
	}

	/// <summary>
	/// This checks only whether LIST has an entry for the CN, not its CLEAR value. If LIST holds CN
	/// 10 with CLEAR 0, IsFirstTry(10) is false. A null LIST gives true.
	/// </summary>
	public bool IsFirstTry(int cn) {
		if(LIST != null) {
			Quest found = Array.Find(LIST, q=>q.CN == cn);
			return (found == null);
		}
		
		return true;
	}
	
	public Quest GetDataFromCN(int cn ) {
		if (LIST == null) { return null; }
		// With duplicate CNs, only the first match is returned.
		Quest q = Array.Find(LIST, i => i.CN == cn);
		if (q == null) { return null; }
		return q;
	}
}

}
