/*
 * Holds one player's deck, item and fortune-effect state. Init fills m_deckInfo with default
 * weapon and majin entries, using a different set for co-op play. It then calls MakeFormationData,
 * which numbers the builder's weapons and majin in acquisition order and splits them evenly across
 * the DECK_MAX decks in m_DeckArray; the DeckBuilder shares that array. Items are kept in two
 * lists: m_itemList holds one Item per unit with its acquisition number, and m_itemInfoList holds
 * one count per template; AddItem and SubtractItem update both. Fortune effects are parsed from
 * comma-separated commands into m_UranaiEffect.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net;

public class UserInfo
{
	public const int DECK_MAX = 3;
	public const int WEAPON_MAX_DIFF = 5;

	public const int WEAPON_TOTAL_NUMBER = 30;

	public int m_userId;
	/// <summary>
	/// A new SDeck has null lists until Init runs.
	/// </summary>
	public SDeck m_deckInfo = new SDeck();

	public int m_rank_next_all;

	public int	m_nowHP;

    //マルチプレイの記録
    public SMultiplayRecord m_multiplayRecord;

	public List<UranaiEffectData> m_UranaiEffect = new List<UranaiEffectData>();

	/// <summary>
	/// Entries stay null until MakeFormationData creates them.
	/// </summary>
	public Deck [] m_DeckArray = new Deck[DECK_MAX];
	public DeckBuilder m_deckBuilder = new DeckBuilder ();
	/// <summary>
	/// An index into m_DeckArray, so it must stay within 0..DECK_MAX-1; the value 1 selects the
	/// second deck.
	/// </summary>
	public int m_deckNumber = 1;

	public List<SItemInfo> m_itemInfoList = new List<SItemInfo>();
	public List<Item> m_itemList = new List<Item>();
	/// <summary>
	/// Next acquisition number for AddItem. It only grows, so numbers stay unique even after items
	/// are removed.
	/// </summary>
	int item_acquisition = 0;

	/// <summary>
	/// Returns the count of the first entry for the template, or 0 when there is none.
	/// </summary>
	public int GetItemNum(int templateID)
	{
		foreach(var item in m_itemInfoList){
			if (item.templateID == templateID)
				return item.number;
		}
		return 0;
	}

	public Deck CurrentDeck {
		get {
			 return m_DeckArray [m_deckNumber];
		}
	}

	public void Init()
	{

        m_deckInfo.Init();

		// Outside co-op, four weapons go to columns 4 and 5, rows 1 and 3. i = 0 and 1 take column
		// 4 with number 2; i = 2 and 3 take column 5 with number 0.
		if (GameStateManager.IsCoopPlay == false) {
			m_deckInfo.weaponInfo.Clear();
			// 武器を生成
			for (int i = 0; i < 4; ++i) {
				SWeapon weapon = new SWeapon();
				weapon.Init();
				weapon.node.column = (i / 2) == 0 ? 4 : 5;
				weapon.node.row = (i % 2) == 0 ? 1 : 3;
				weapon.number = (i / 2) == 0 ? 2 : 0;
				m_deckInfo.weaponInfo.Add( weapon );
			}
			m_deckInfo.majinInfo.Clear();
			// 魔神を生成
			for (int i = 0; i < 9; ++i) {
				SMajin majin = new SMajin();
				majin.Init();
				// The nine majin get numbers 0, 1, 2, 3, 4, 0, 1, 2 and, for the last, 8.
				if( i == 8 ) {
					majin.number = 8;
				} else {
					majin.number = (i % 5);
				}
				m_deckInfo.majinInfo.Add( majin );
			}
		} else {
			m_deckInfo.weaponInfo.Clear();
			// 武器を生成
			for (int i = 0; i < 2; ++i) {
				SWeapon weapon = new SWeapon();
				weapon.Init();
				weapon.node.column = 4;
				weapon.node.row = (i == 0)? 0 : 4;
				weapon.number = 12;
				m_deckInfo.weaponInfo.Add( weapon );
			}
			m_deckInfo.majinInfo.Clear();
			// 魔神を生成
			for (int i = 0; i < 2; ++i) {
				SMajin majin = new SMajin();
				majin.Init();

				majin.number = 10;
				m_deckInfo.majinInfo.Add( majin );
			}
		}

		ItemListInit ();

		// The builder receives the same array reference, so the decks filled next are the ones it
		// reads.
		m_deckBuilder.deckArray = m_DeckArray;
		MakeFormationData();
	}

	void ItemListInit ()
	{
	}

	/// <summary>
	/// ユーザーの持つ武器と魔神リストから3部隊を作成
	/// </summary>
	void MakeFormationData()
	{
		var weaponIdList = new List<int>();
		var majinIdList = new List<int>();
		int DECK_SIZE = 4;
		int MAJIN_SIZE = 1;
		var maxScaleArray = new SDeck[DECK_MAX];

		for (int i = 0; i < DECK_MAX; ++i)
		{
			maxScaleArray[i].Init();
			maxScaleArray[i].weaponInfo.Clear();
			maxScaleArray[i].majinInfo.Clear();
		}


        // すべての魔神の部隊の種類を変える
		m_deckBuilder.ConvertAllMajin( majinIdList);
		m_deckBuilder.ConvertAllWeapons( weaponIdList);

		// 部隊初期配置位置をセット
		SNodePos [] posList = new SNodePos[4];
		posList[0].column = 4; posList[0].row = 0;
		posList[1].column = 5; posList[1].row = 1;
		posList[2].column = 6; posList[2].row = 2;
		posList[3].column = 7; posList[3].row = 4;

		// 獲得順序を決めるIndex
		int acquisitionIndex = 0;

		// 部隊の初期ポジをセット
		for (int i = 0; i < m_deckBuilder.weaponList.Count; ++i)
		{
			var weapon = m_deckBuilder.weaponList[i];
			weapon.CurrentHP = weapon.MaxHP;
			// Positions repeat every four weapons: weapon 5 takes posList[1], which is column 5,
			// row 1.
			weapon.Position = posList[i % DECK_SIZE];
            weapon.Acquisition = acquisitionIndex++;
		}
		foreach (var majin in m_deckBuilder.majinList) {
            majin.Acquisition = acquisitionIndex++;
        }

		// 部隊編成
		for (int pageNum = 0; pageNum < DECK_MAX; ++pageNum)
		{
			m_DeckArray[pageNum] = new Deck ();
			// Each deck takes Count / DECK_MAX weapons and starts reading at pageNum times that share;
			// with 12 weapons, deck 1 gets indices 4..7, and the leftover Count % DECK_MAX are
			// never placed.
			for (int memberNum = 0; memberNum < m_deckBuilder.weaponList.Count / DECK_MAX; ++memberNum) {
				var index = pageNum * (m_deckBuilder.weaponList.Count / DECK_MAX) + memberNum;
				m_DeckArray[pageNum].Add( m_deckBuilder.weaponList[index] ,-1);
			}
			// With 9 majin, each deck takes 3, and deck 2 reads indices 6 to 8; with 10 majin, the
			// tenth is left out.
			for (int memberNum = 0; memberNum < m_deckBuilder.majinList.Count / DECK_MAX; ++memberNum) {
				// Each deck starts at pageNum times its share, so the ranges read by different
				// decks do not overlap.
				var index = pageNum * (m_deckBuilder.majinList.Count / DECK_MAX) + memberNum;
				m_DeckArray[pageNum].Add( m_deckBuilder.majinList[index] ,-1);
			}
			// Every deck gets the same name.
			m_DeckArray [pageNum].name = "黒ノ八号師士隊";
		}
	}

    //---------------------------------------
    // アイテムの扱い
    //---------------------------------------
    /// <summary>
    /// アイテムの記憶
    /// </summary>
    public class SItemInfo
    {
        /// <summary>
        /// Per-template total, matched by templateID with the Item entries in m_itemList.
        /// </summary>
        public int templateID;
        public int number;
        public SItemInfo(int templateID, int number)
        {
            this.templateID = templateID;
            this.number = number;
        }
        public void SetNumber(int num){
            number = num;
        }
        public void AddNumber(int num){
            number += num;
        }
    }
    public class Item
    {
        public int templateID;
        /// <summary>
        /// Order in which this unit was added, taken from item_acquisition.
        /// </summary>
        public int acquisition;
        public Item (int templateID , int acquisition) {
            this.templateID = templateID;
            this.acquisition = acquisition;
        }
    }


	/// <summary>
	/// トライ用のアイテムを追加
	/// </summary>
	public void AddItem( int templateID, int count )
	{
		// Adds count units with consecutive numbers: with the counter at 5, AddItem(7, 3) adds 5,
		// 6 and 7 and leaves the counter at 8.
		for( int i = 0; i < count; i++) {
			m_itemList.Add( new Item( templateID, item_acquisition ) );
			item_acquisition++;
		}

		// An existing entry for the template is increased; otherwise one is appended, so a count
		// of 0 still creates an entry with number 0.
		foreach (var item in m_itemInfoList){
			if( item.templateID == templateID ) {
				item.AddNumber(count);
				return;
			}
		}

		m_itemInfoList.Add(new SItemInfo(templateID, count));
	}

	/// <summary>
	/// 通常、隠し以外のアイテム
	/// </summary>
	public int GetItemCount()
	{
		int count = 0;
		foreach( Item item in m_itemList) {
			// Each unit's template is looked up in the item parameter table, and units whose type
			// is DustBox are not counted.
			var data = BRARIVELApp.ParamManager.GetParam <tm_item_info> ().GetDataFromID (item.templateID);
			if( data.type != (int)ItemType.DustBox ) {
				count++;
			}
		}
		return count;
	}

    /// <summary>
    /// アイテムの消費
    /// </summary>
    /// <returns>If the item is consumed, return true. </returns>
    public bool SubtractItem( int templateID, int count)
    {
		// Each pass removes the first unit with the template. When fewer than count exist, the
		// extra passes remove nothing.
		for( int i = 0; i < count; i++) {
			for ( int j = 0; j < m_itemList.Count; j++) {
				if( m_itemList[j].templateID == templateID ) {
					m_itemList.RemoveAt(j);
					break;
				}
			}
		}

        foreach (var item in m_itemInfoList){
            if( item.templateID == templateID ) {
                // The stored count drops by the full count, however many units were actually
                // removed.
                item.AddNumber(-count);
                // Returns true only when the count lands exactly on 0: 3 minus 2 leaves 1 and
                // returns false, while 3 minus 3 removes the entry and returns true. Returning
                // right after Remove keeps the foreach from continuing over a changed list.
                if( item.number == 0 ) {
                    // 1つになくなる　リスト消去
                    m_itemInfoList.Remove( item );
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public enum UranaiEffectTarget
    {
        Experience,
        Yen,
        Exploits,
        Material,
    }
    public class UranaiEffectData
    {
        public UranaiEffectData (int ID, string cmd) {
            ItemTemplateID = ID;
            // The first two characters pick the target, ignoring case; any other prefix keeps the
            // default, Experience. A command shorter than two characters makes Substring throw.
            if (cmd.Substring(0,2).ToUpper() == "EX") {
                TargetType = UranaiEffectTarget.Experience;
            }else if (cmd.Substring(0,2).ToUpper() == "YE") {
                TargetType = UranaiEffectTarget.Yen;
            }else if (cmd.Substring(0,2).ToUpper() == "ME") {
                TargetType = UranaiEffectTarget.Exploits;
            }else if (cmd.Substring(0,2).ToUpper() == "MA") {
                TargetType = UranaiEffectTarget.Material;
            }else {
                // error
            }
            // Everything from index 3 on is parsed as the multiplier, so index 2 is skipped: "ye
            // 1.5" gives Yen with 1.5. A non-numeric rest makes float.Parse throw.
            Magnification = float.Parse(cmd.Substring(3 , cmd.Length - 3));
        }
        public int ItemTemplateID {
            get;
            private set;
        }
        public UranaiEffectTarget TargetType {
            get;
            private set;
        }
        public float Magnification {
            get;
            private set;
        }
    }
    /// <summary>
    /// 占いアイテムのエフェクトデータを登録
    /// </summary>
    /// <param name="info">Info.</param>
    public void RegistUranaiEffectData (tm_shop_uranai_info_list info) {
        // Entries with template ID 0 survive re-registration; all others are replaced by the new
        // commands.
        m_UranaiEffect.RemoveAll(i => i.ItemTemplateID != 0);
        // Empty pieces are dropped, so "EX 2,,YE 1.5" yields two effects, both tagged with
        // info.item_template_id.
        var list = info.cmd.Split(new string[]{","},System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string cmd in list) {
            m_UranaiEffect.Add(new UranaiEffectData(info.item_template_id,cmd));
        }
    }

    /// <summary>
    /// 現在有効な占いエフェクトを取得
    /// </summary>
    /// <returns>The invoked uranai effect.</returns>
    public UranaiEffectData[] GetInvokedUranaiEffect (){
        // Returns only entries with a non-zero template ID.
        return m_UranaiEffect.FindAll(i => i.ItemTemplateID != 0).ToArray();
    }

    /// <summary>
    /// 指定IDの占いのエフェクトが有効かを判定するメソッド
    /// </summary>
    /// <returns><c>true</c>, if used uranai effect was exist , <c>false</c> otherwise.</returns>
    /// <param name="itemTemplateID">Item template I.</param>
    public bool ExistsInvokedUranaiEffect(int itemTemplateID) {
        // Passing 0 matches any surviving ID-0 entry.
        return (m_UranaiEffect.Find(i => i.ItemTemplateID == itemTemplateID) != null);
    }

    // PvPの勝率を返す
    public string GetPvPRecorde () {
        int win = BRARIVELApp.UserData.PVPWinTimes;
        int lose = BRARIVELApp.UserData.PVPLoseTimes;
        // The leading string.Empty makes + concatenate text, so 3 wins and 2 losses give "3勝2敗".
        return string.Empty + win + "勝" + lose + "敗";
    }

    /// <summary>
    /// Sと部隊が編成中に含まれているかチェック
    /// </summary>
    /// <returns><c>true</c>, if Sが含まれている, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    public bool IsDeckJoin (object data) {
        // Checks slots 0 to DECK_MAX_NUMBER-1 of every deck and returns true on the first slot
        // holding the same reference as data.
        foreach (var deck in m_DeckArray) {
            for (int slot = 0; slot < DeckBuilder.DECK_MAX_NUMBER; ++slot) {
                if (data != deck[slot]) {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    public struct SMagicGate
    {
        public SNodePos node;
        public void Init()
        {
            // Fixed default node at column 6, row 2.
            node.column = 6;
            node.row = 2;
        }
    }

    public struct SWeapon
    {
        public int number;
        public SNodePos node;
        public void Init()
        {
            number = 0;
            node.column = 0;
            node.row = 0;
        }
    }
	public struct SMajin
	{
		public int number;
		public void Init()
		{
			number = 0;
		}
	}

    /// <summary>
    /// A struct holding list references, so copies share the same lists, and default instances have
    /// null lists until Init runs.
    /// </summary>
    public struct SDeck
    {
        public List<SWeapon> weaponInfo;
		public List<SMajin> majinInfo;

        public void Init()
        {
            weaponInfo = new List<SWeapon>();
			majinInfo = new List<SMajin>();
        }
    }

    //マルチプレイの記録型
    public struct SMultiplayRecord
    {
        //協力プレイの回数
        public int coopPlayNum;
        //協力プレイでの成功数
        public int coopSuccessNum;
        //協力プレイでの失敗数
        public int coopFailureNum;
        //協力プレイでのMVP数
        public int coopMVPNum;

        //PVPの回数
        public int pvpPlayNum;
        //PVPでの勝利数
        public int pvpWinNum;
        //PVPでの敗北数
        public int pvpLoseNum;
    }

    public class MilitaryExploits
	{
		public string name = string.Empty;
		public string description = string.Empty;
	}

	public class Medal
	{
		public string name = string.Empty;
		public string description = string.Empty;
	}
}
