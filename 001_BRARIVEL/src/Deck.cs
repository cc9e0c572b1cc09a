/*
 * Holds a deck's units in two ways. Typed lists of Majin and PlayerWeapons drive costs, counts,
 * removal, lookup and foreach. A separate 15-slot object array is filled only by Add and read only
 * by the indexer. CovertDeck builds a deck from stored UserInfo records through ConvertMajin and
 * ConvertWeapons. Positions used by Remove follow the enumeration order, which is all majin first
 * and then all weapons.
 */
using System.Collections;
using System.Collections.Generic;
//デッキデータ
//使うユニットをまとめておくクラス
/*
	ユニットを編成するのに使います
	GetEnumerator()を定義しているので、foreachで回すことが出来ます。

	使い方
	foreach (object u in (Deck)object){
		//ユニットが回ってくる
	}
*/
public class Deck {
	public string name;

	/// <summary>
	/// Add fills the first null slot and Clear swaps in a fresh array. Remove, Swap and the Convert
	/// methods leave this array untouched.
	/// </summary>
	private object[]					m_unitList = new object[15];
	private List<PlayerWeapons> 		m_weaponsList = new List<PlayerWeapons>();
	private List<Majin> 				m_majinList = new List<Majin>();

	public Deck(){
	}

	public object[] UnitList{
		get{
			return m_unitList;
		}
	}
	public List<PlayerWeapons>	weaponsList{
		get{
			return m_weaponsList;
		}
	}
	public List<Majin> 	majinList{
		get{
			return m_majinList;
		}
	}

	public void Clear(){
		m_weaponsList.Clear();
		m_majinList.Clear();
		m_unitList = new object[15];
	}
	/// <summary>
	/// メジンがあるかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance has majin; otherwise, <c>false</c>.</returns>
	public bool HasMajin(){
		return m_majinList.Count > 0;
	}
	/// <summary>
	/// 全つぎこんだコストのことです。
	/// </summary>
	/// <returns>The all cost.</returns>
	public int GetAllCost(){
		int cost = GetMajinCost ();
		cost += GetWeaponCost ();
		return cost;
	}
	/// <summary>
	/// メジンにつぎこんだコストのことです
	/// </summary>
	/// <returns>The majin cost.</returns>
	public int GetMajinCost(){
		int cost = 0;
		foreach (Majin m in m_majinList){
			cost += m.Cost;
		}
		return cost;
	}
	/// <summary>
	/// ウエポンにつぎこんだコストのことです
	/// </summary>
	/// <returns>The weapon cost.</returns>
	public int GetWeaponCost(){
		int cost = 0;
		foreach (Weapons w in m_weaponsList){
			cost += w.Cost;
		}
		return cost;
	}
	/// <summary>
	/// ユニット数数えるとき使います
	/// </summary>
	/// <returns>The number.</returns>
	public int GetNumber(){
		return m_majinList.Count + m_weaponsList.Count;
	}

	public void ConvertWeapons(List<UserInfo.SWeapon> weaponIdList){
		m_weaponsList.Clear ();
		foreach (UserInfo.SWeapon w in weaponIdList){
			m_weaponsList.Add ((PlayerWeapons)(Weapons.GetWeaponDataByTmp (w.number)));
		}
	}

	public void ConvertMajin(List<UserInfo.SMajin> majinIdList){
		m_majinList.Clear ();

		foreach (UserInfo.SMajin m in majinIdList){
			EMajinID mid = (EMajinID)m.number;
			m_majinList.Add (Majin.GetMajinData (mid));
		}
	}

	public static Deck CovertDeck(UserInfo.SDeck sdeck){
		Deck d = new Deck ();

		d.ConvertMajin (sdeck.majinInfo);
		d.ConvertWeapons (sdeck.weaponInfo);
		return d;
	}

	public void DebugDeck(){
		foreach (object u in this) {
		}

	}

	public void SetWeaponsList(List<PlayerWeapons> wList){
		m_weaponsList.Clear ();
		foreach (PlayerWeapons w in wList){
			Add (w);
		}
	}

	public void RemoveWeapons(PlayerWeapons pw){
		// Matches by Acquisition, so every entry that shares pw's Acquisition is removed, not just
		// pw itself.
		m_weaponsList.RemoveAll (a=> a.Acquisition == pw.Acquisition);
	}

	/// <summary>
	/// Removes the majin.
	/// </summary>
	/// <param name="m">M.</param>
	public void RemoveMajin(Majin m){
		m_majinList.RemoveAll (a=> a.Acquisition == m.Acquisition );
	}
	/// <summary>
	/// ユニットのremove　メジン・兵器を並び順で追加しているのでこれでも大丈夫
	/// </summary>
	/// <param name="index">Index.</param>
	public void Remove(int index){
		// The index follows enumeration order. With 2 majin and 3 weapons, 0–1 remove majin and
		// 2–4 remove weapons 0–2, while 5 or more is ignored.
		if (index < m_majinList.Count) {
			m_majinList.RemoveAt (index);
		} else if (m_majinList.Count <= index && index < m_majinList.Count + m_weaponsList.Count) {
			m_weaponsList.RemoveAt (index - m_majinList.Count);
		}else{
		}
	}

	public void Add(object value, int index=-1){
		if (value == null) {
		} else if (typeof(Majin).Equals (value.GetType ())) {
			m_majinList.Add ((Majin)value);
		} else if (typeof(PlayerWeapons).Equals (value.GetType ())) {
			m_weaponsList.Add (((PlayerWeapons)value).Clone());
		} else {
		}

		// With the default -1 the value goes into the first empty slot, and nothing is stored when
		// all 15 are taken. An explicit index overwrites that slot.
		if (index == -1) {
			for (int i = 0; i < m_unitList.Length; ++i) {
				if (m_unitList [i] != null) {
					continue;
				}
				m_unitList [i] = value;
				break;
			}
		} else {
			m_unitList [index] = value;
		}
	}

	public void Swap(object value, int index){
		// Removes by enumeration position, then appends a clone, so the new unit lands at the end
		// of its list rather than in the old position.
		if (typeof(Majin).Equals (value.GetType ())) {
			this.Remove (index);
			m_majinList.Add (((Majin)value).Clone());
		} else if (typeof(PlayerWeapons).Equals (value.GetType ())) {
			this.Remove (index);
			m_weaponsList.Add (((PlayerWeapons)value).Clone());
		} else {
		}
	}

	public object Find(int acq){
		object data = null;
		
		// Majin are searched first, so if a majin and a weapon share an Acquisition value the
		// majin is returned. Returns null when neither matches.
		data = m_majinList.Find (a => a.Acquisition == acq);
		if(data == null){
			data = m_weaponsList.Find (a => a.Acquisition == acq);
		}
		return data;
	}

	public IEnumerator<object> GetEnumerator(){
		foreach (Majin m in m_majinList) {
			yield return m;
		}
		foreach (PlayerWeapons w in m_weaponsList) {
			yield return w;
		}
    }
    public object this[int i]{
        get{
            return m_unitList[i];
        }
    }
}
