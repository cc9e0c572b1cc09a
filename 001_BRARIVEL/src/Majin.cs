/*
 * Represents a majin as MajinBase stats plus seven part slots, where a part's slot index is its
 * EMajinPart value. The static factories build a majin from a text resource, a master template ID,
 * a DemonData, or an enemy entry in the battle response. Only the template factory sums part stats
 * into the majin, through CalcParamByParts; the demon factories copy stats directly. Queries such
 * as element value, attack range and required-part checks scan the slot array and skip empty
 * slots. The experience properties read the level-up master table by level or by experience, and
 * MajinWeapon builds weapon data from the weapon master.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魔人データ
/// </summary>
[System.Serializable]
public class Majin : MajinBase
{
	//------------------------------------------
	// 定数.
	public const int MAJIN_PARTS_MAX = 7;

	// Pool of registered available skill
	private List<Int32> m_skillCNList = new List<Int32>();

	// 魔人パーツ管理配列
	private MajinParts[] m_majinPartsArray = new MajinParts[MAJIN_PARTS_MAX];

	/// <summary>
	/// int LimitbreakCount
	/// </summary>
	private int LimitbreakCount;

	/// <summary>
	/// int SellItem01
	/// </summary>
	private int SellItem01;

	/// <summary>
	/// int SellItem02
	/// </summary>
	private int SellItem02;

	/// <summary>
	/// int SellItem03
	/// </summary>
	private int SellItem03;

	/// <summary>
	/// int SellItem04
	/// </summary>
	private int SellItem04;
	
	/// <summary>
	/// int SellItem05
	/// </summary>
	private int SellItem05;
	
	/// <summary>
	/// GetMajinDataByDemonData stores its source DemonData here.
	/// </summary>
	public DemonData TempDemonData { get; set; }
	
	public float[] DiagramParam
	{
		// Six radar-chart ratios, each stat divided by a fixed divisor and not clamped, so a MaxHP
		// of 10000 gives 0.5 and one above 20000 gives more than 1. A new array is built on every
		// read.
		get { return new float[6] { MaxHP / 20000.0f, Immunity / 5000.0f, Armor / 5000.0f, MoveRange / 8.0f, Power / 9999.0f, Speed / 5000.0f }; }
	}
	public float[] DiagramElements
	{
		// Five ratios in the order Tree, Fire, Soil, Gold, Water, each divided by 500; a fire
		// value of 250 gives 0.5. Each entry rescans the parts through GetElementValue.
		get { return new float[5] { GetElementValue(GameDefine.EFiveElements.eTree) / 500.0f, GetElementValue(GameDefine.EFiveElements.eFire) / 500.0f, GetElementValue(GameDefine.EFiveElements.eSoil) / 500.0f, GetElementValue(GameDefine.EFiveElements.eGold) / 500.0f, GetElementValue(GameDefine.EFiveElements.eWater) / 500.0f }; }
	}

	/// <summary>
	/// The getter hands out the live array, so writing into it changes this majin's slots directly.
	/// </summary>
	public MajinParts[] MajinPartsArray
	{
		get { return m_majinPartsArray; }
		// Clone and the factories index up to MAJIN_PARTS_MAX, so an assigned array needs at least
		// that length.
		set { m_majinPartsArray = value; }
	}
	
	public int ItemTemplateID { get; set; }

	public Skill SpecialSkill { get; set; }

	/// <summary>
	///   胴体パーツテンプレート ID
	/// </summary>
	/// <value>int BodyPartsTemplateID</value>
	public int BodyTemplateID { get; set; }

	/// <summary>
	/// Returns the live list; the demon factories fill it with skill CNs.
	/// </summary>
	public List<Int32> SkillCNList
	{
		get { return m_skillCNList; }
	}
	

	/// <summary>
	/// 五属性値取得
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	public int GetElementValue(GameDefine.EFiveElements element)
	{
		// Takes the largest value among the parts, not the sum; parts with 120 and 300 give 300.
		// With no qualifying part the result is 0.
		int elementMaxValue = 0;
		//最大値を習得
		foreach (MajinParts parts in m_majinPartsArray)
		{
			// Parts without weapons add nothing, even if they carry element values.
			if (parts == null || !parts.HasWeapons()) continue;
			if (elementMaxValue < parts.GetElementValue(element))
			{
				elementMaxValue = parts.GetElementValue(element);
			}
		}
		return elementMaxValue;
	}

	/// <summary>
	/// 魔神の攻撃範囲取得
	/// </summary>
	/// <returns></returns>
	public SNodePos[] GetMajinAttackRange()
	{
		MajinParts[] parts = MajinPartsArray;
		List<SNodePos> rangeList = new List<SNodePos>();
		foreach (MajinParts p in parts)
		{
			//部品セットしていないかはてな魔人なら除く
			if (p == null || !p.HasWeapons()) continue;
			// Each weapon-bearing part adds its weapon's attack range, and overlapping cells are
			// kept, so the result can list the same node more than once.
			Attack attackData = Attack.GetAttackData(p.Weapon.AttackID);
			foreach (SNodePos nodePos in attackData.Range)
			{
				rangeList.Add(nodePos);
			}
		}
		return rangeList.ToArray();
	}

	/// <summary>
	/// すべての必要パーツを装備しているかどうか
	/// </summary>
	/// <returns></returns>
	public bool HasAllParts()
	{
		bool has = false;
		// Only the limb parts for each type are checked, not the body; a Type outside the three
		// cases returns false. Each check goes through GetMajinPart, which clones any part it
		// finds.
		switch (Type)
		{
			case GameDefine.EMajinType.eBiped:
				has = GetMajinPart(GameDefine.EMajinPart.eLeftArm) != null
					&& GetMajinPart(GameDefine.EMajinPart.eRightArm) != null
					&& GetMajinPart(GameDefine.EMajinPart.eLeg) != null;
				break;
			case GameDefine.EMajinType.e4Legged:
				has = GetMajinPart(GameDefine.EMajinPart.eFrontFoot) != null
					&& GetMajinPart(GameDefine.EMajinPart.eHindFoot) != null;
				break;
			case GameDefine.EMajinType.eWinged:
				has = GetMajinPart(GameDefine.EMajinPart.eLeftArm) != null
					&& GetMajinPart(GameDefine.EMajinPart.eRightArm) != null
					&& GetMajinPart(GameDefine.EMajinPart.eLeg) != null
					&& GetMajinPart(GameDefine.EMajinPart.eWing) != null;
				break;
		}
		return has;
	}

	/// <summary>
	/// 魔人が持つ指定された部品を探す
	/// </summary>
	/// <returns>The majin part.</returns>
	/// <param name="majinPart">Majin part.</param>
	public MajinParts GetMajinPart(GameDefine.EMajinPart majinPart)
	{
		foreach (MajinParts parts in m_majinPartsArray)
		{
			if (parts == null)
			{
				continue;
			}

			if (parts.Part == majinPart)
			{
				// Returns the Clone result of the first slot whose Part matches, not the stored
				// instance.
				return parts.Clone();
			}
		}
		return null;
	}

	/// <summary>
	/// 指定された部品のみかどうか
	/// </summary>
	/// <param name="majinPart"></param>
	/// <returns></returns>
	public bool HasOnlyMajinPart(GameDefine.EMajinPart majinPart)
	{
		// Body and empty slots are ignored. The result is true only if at least one other part
		// exists and every such part is the given one. Body plus leg, asked for eLeg, gives true;
		// body plus leg plus left arm gives false; body alone gives false.
		bool haspart = false;
		foreach (MajinParts parts in m_majinPartsArray)
		{
			if (parts == null || parts.Part == GameDefine.EMajinPart.eBody)
			{
				continue;
			}

			//指定されたものがなければやめる
			if (parts != null && (parts.Part != majinPart))
			{
				haspart = false;
				break;
			}
			else
			{
				if (parts.Part == majinPart)
				{
					haspart = true;
				}
			}
		}
		return haspart;
	}

	/// <summary>
	/// ユニットタイプを返す
	/// </summary>
	public string GetUnitType()
	{
		// Defaults to the multi type; another type wins only when its stat strictly exceeds the
		// other three. Speed 50, Armor 50, Weight 10, MoveRange 3 is a tie, so it stays multi. The
		// raw values are compared with no scaling between stats.
		string unitType = GameDefine.cUnitType[(int)GameDefine.EUnitType.eMulti];
		if (Speed > Armor && Speed > Weight && Speed > MoveRange)
		{
			unitType = GameDefine.cUnitType[(int)GameDefine.EUnitType.eSpeed];
		}
		else if (Armor > Speed && Armor > Weight && Armor > MoveRange)
		{
			unitType = GameDefine.cUnitType[(int)GameDefine.EUnitType.eArmor];
		}
		else if (Weight > Speed && Weight > Armor && Weight > MoveRange)
		{
			unitType = GameDefine.cUnitType[(int)GameDefine.EUnitType.eWeight];
		}
		else if (MoveRange > Speed && MoveRange > Armor && MoveRange > Weight)
		{
			unitType = GameDefine.cUnitType[(int)GameDefine.EUnitType.eExcise];
		}
		return unitType;
	}

	/// <summary>
	/// 指定部品が存在しているかどうかを取得する
	/// </summary>
	/// <returns>The exists parts.</returns>
	/// <param name="parts">Parts.</param>
	public bool ExistsParts(GameDefine.EMajinPart parts)
	{
		// 胴体は必ずある想定
		if (parts == GameDefine.EMajinPart.eBody) return true;

		// Answers from Type alone, whether the slot applies to this body plan, not whether a part
		// is equipped; HasAllParts checks the slots themselves.
		switch (this.Type)
		{
			case GameDefine.EMajinType.eBiped:
				if (parts == GameDefine.EMajinPart.eLeftArm) return true;
				if (parts == GameDefine.EMajinPart.eRightArm) return true;
				if (parts == GameDefine.EMajinPart.eLeg) return true;
				break;
			case GameDefine.EMajinType.e4Legged:
				if (parts == GameDefine.EMajinPart.eFrontFoot) return true;
				if (parts == GameDefine.EMajinPart.eHindFoot) return true;
				break;
			case GameDefine.EMajinType.eWinged:
				if (parts == GameDefine.EMajinPart.eLeftArm) return true;
				if (parts == GameDefine.EMajinPart.eRightArm) return true;
				if (parts == GameDefine.EMajinPart.eLeg) return true;
				if (parts == GameDefine.EMajinPart.eWing) return true;
				break;
		}
		return false;
	}

	/// <summary>
	/// レア度の頭文字を取得(遅延あり)
	/// </summary>
	/// <param name="offset">遅延.</param>
	/// <returns>The rarity sign.</returns>
	public string GetRaritySign(int offset = 0)
	{
		// Rarity is one-based, and the offset shifts it before it is clamped to table indices 0 to
		// 5. Rarity 3 with offset 2 gives index 4; Rarity 6 with offset 1 gives 6, clamped to 5.
		int raritynum = Rarity - 1 + offset;
		if (raritynum < 0) raritynum = 0;
		if (raritynum > 5) raritynum = 5;
		return GameDefine.cRarityNames[raritynum];
	}	

	/// <summary>
	/// 覚醒できる部位があるかどうか
	/// </summary>
	/// <returns></returns>
	public bool ExistsAwakableParts()
	{
		foreach (MajinParts parts in MajinPartsArray)
		{
			// A part qualifies when it is at maximum level and not yet limit-broken.
			if (parts != null && parts.IsLvMax && !parts.IsLimitBreak) return true;
		}
		return false;
	}

	/// <summary>
	/// データ複製
	/// </summary>
	/// <returns>The clone.</returns>
	public Majin Clone()
	{
		// Copies the listed stat fields one by one. The skill list, sell items, ItemTemplateID,
		// ElementsList, Attribute, charge values, SpecialSkill and TempDemonData are not assigned
		// here, so the clone keeps their initial values.
		Majin clone = new Majin();
		clone.Acquisition = this.Acquisition;
		clone.Armor = this.Armor;
		clone.AttackID = this.AttackID;
		clone.Cost = this.Cost;
		clone.CounterRate = this.CounterRate;
		clone.Elements = this.Elements;
		clone.EquipWeapons = this.EquipWeapons;
		clone.Furigana = this.Furigana;
		clone.Immunity = this.Immunity;
		clone.Lv = this.Lv;
		clone.MajinDetail = this.MajinDetail;
		clone.MajinID = this.MajinID;
		clone.MaxHP = this.MaxHP;
		clone.ModelNumber = this.ModelNumber;
		clone.MoveRange = this.MoveRange;
		clone.Name = this.Name;
		clone.Neurotransmission = this.Neurotransmission;
		clone.PictureBookNumber = this.PictureBookNumber;
		clone.Race = this.Race;
		clone.Rarity = this.Rarity;
		clone.Sighting = this.Sighting;
		clone.Skill = this.Skill;
		clone.SkillDetail = this.SkillDetail;
		clone.Speed = this.Speed;
		clone.Type = this.Type;
		clone.Weight = this.Weight;
		clone.Power = this.Power;
		//Majin
		clone.MaxArmor = this.MaxArmor;
		clone.MaxCounterRate = this.MaxCounterRate;
		clone.MaxImmunity = this.MaxImmunity;
		clone.MaxMoveRange = this.MaxMoveRange;
		clone.MaxNeurotransmission = this.MaxNeurotransmission;
		clone.MaxSighting = this.MaxSighting;
		clone.MaxSpeed = this.MaxSpeed;
		clone.MaxWeight = this.MaxWeight;
		clone.BookId = this.BookId;
		clone.LvLimit = this.LvLimit;
		clone.IsLimitBreak = this.IsLimitBreak;
		clone.BodyTemplateID = this.BodyTemplateID;
		// parts
		clone.MajinPartsArray = new MajinParts[MAJIN_PARTS_MAX];
		for( int i = 0; i < MAJIN_PARTS_MAX; i++ ){
			if( this.MajinPartsArray[i] != null ){
				clone.MajinPartsArray[i] = this.MajinPartsArray[i].Clone();
			}
		}
		clone.Exp = this.Exp;
		return clone;
	}

	/// <summary>
	/// 魔人ステータスに射手のステータスを足す
	/// </summary>
	/// <param name="provider"></param>
	public void AddStatus(Majin provider)
	{
		// Adds only these six stats, the same ones DiagramParam shows; the Max limits other than
		// MaxHP are left alone. MaxHP 1000 plus a provider's 200 gives 1200.
		MaxHP += provider.MaxHP;
		Immunity += provider.Immunity;
		Armor += provider.Armor;
		MoveRange += provider.MoveRange;
		Power += provider.Power;
		Speed += provider.Speed;
	}

	/// <summary>
	/// 魔人ステータスを射手のステータスに置き換える
	/// </summary>
	/// <param name="provider"></param>
	public void ChangeStatus(Majin provider)
	{
		// Overwrites the same six stats that AddStatus adds to; all other fields keep their
		// values.
		MaxHP = provider.MaxHP;
		Immunity = provider.Immunity;
		Armor = provider.Armor;
		MoveRange = provider.MoveRange;
		Power = provider.Power;
		Speed = provider.Speed;
	}


	/// <summary>
	/// 魔人IDからデータ取得
	/// </summary>
	/// <returns>The majin data.</returns>
	/// <param name="id">Identifier.</param>
	public static Majin GetMajinData(EMajinID id)
	{
		// Reads the TextAsset at Data/Majin/ followed by the enum name, splits it into CRLF lines
		// and each line on commas, then uses the first field as a key. The resource must exist,
		// because its text is read without a check.
		Majin majin = new Majin();
		majin.MajinID = id;
		//データ取得
		string path = "Data/Majin/"+id.ToString();
		//読み込み
		TextAsset result = Resources.Load(path) as TextAsset; 
		//全行抜き出し
		string[] lineArray = result.text.Trim().Split(new String[]{"\r\n"}, System.StringSplitOptions.None);
		
		// Only the first two fields are used, so any text after a second comma is dropped. Every
		// line with a known key must contain a comma, because param[1] is read directly. Unknown
		// keys are skipped.
		foreach(string line in lineArray){
			//カンマで分割
			string[] param = line.Split(',');
			switch(param[0]){
				case "名前":
					majin.Name = param[1];
					break;
				case "Lv":
					majin.Lv = param[1].GetIntToString(0);
					break;
				case "最大HP":
					majin.MaxHP = param[1].GetIntToString(0);
					break;
				case "素早さ":
					majin.Speed = param[1].GetIntToString(0);
					break;
				case "攻撃用データ":
					// The enum value is taken from the position of the matching name, so this
					// needs EAttackID values to equal their declaration index. If no name matches,
					// AttackID keeps its default.
					string[] mg = Enum.GetNames(typeof(EAttackID));
					for(int i=0;i<mg.Length;i++){
						if(mg[i] == param[1]){
							majin.AttackID = (EAttackID)i;
							break;
						}
					}
					break;
				case "移動範囲":
					majin.MoveRange = param[1].GetIntToString(0);
					break;
				case "魔人タイプ":
					// An unrecognised type string leaves Type at its default; the element switch
					// below works the same way.
					switch(param[1]){
						case "人型" : majin.Type = GameDefine.EMajinType.eBiped; break;
						case "四足" : majin.Type = GameDefine.EMajinType.e4Legged; break;
						case "飛行" : majin.Type = GameDefine.EMajinType.eWinged; break;
					}
					break;
				case "属性":
					switch(param[1]){
						case "木" : majin.Elements = GameDefine.EFiveElements.eTree; break;
						case "火" : majin.Elements = GameDefine.EFiveElements.eFire; break;
						case "土" : majin.Elements = GameDefine.EFiveElements.eSoil; break;
						case "金" : majin.Elements = GameDefine.EFiveElements.eGold; break;
						case "水" : majin.Elements = GameDefine.EFiveElements.eWater; break;
					}
					break;
				case "コスト":
					majin.Cost = param[1].GetIntToString(0);
					break;
				case "重量":
					majin.Weight = param[1].GetIntToString(0);
					break;
				case "装甲":
					majin.Armor = param[1].GetIntToString(0);
					break;
				case "型番":
					majin.ModelNumber = param[1];
					break;
				case "免疫力":
					majin.Immunity = param[1].GetIntToString(0);
					break;
				case "神経伝達能力":
					majin.Neurotransmission = param[1].GetIntToString(0);
					break;
				case "照準補正":
					majin.Sighting = param[1].GetIntToString(0);
					break;
				case "種族":
					//文字列比較で取得
					for(int raceIndex = 0; raceIndex < GameDefine.cMajinRaceName.Length; raceIndex++){
						if(param[1] == GameDefine.cMajinRaceName[raceIndex]){
							majin.Race = (GameDefine.EMajinRace)raceIndex;
						}
					}
					break;
				case "搭載兵器":
					majin.EquipWeapons = param[1];
					break;
				case "スキル":
					majin.Skill = param[1];
					break;
				case "スキル説明":
					// Each of the text fields turns <br> markers into newlines.
					majin.SkillDetail = param[1].Replace("<br>","\n");
					break;
				case "魔神の説明":
					majin.MajinDetail = param[1].Replace("<br>","\n");
					break;
				case "振り仮名":
					majin.Furigana = param[1].Replace("<br>","\n");
					break;
			}
		}
		return majin;
	}

	/// <summary>
	/// テンプレートID指定で魔人データを取得する
	/// </summary>
	/// <param name="tmp_id">テンプレートID</param>
	/// <returns>魔人データ</returns>
	public static Majin GetMajinDataByTmp(int tmp_id)
	{
		// Returns null when the template ID has no master row. Otherwise it fills the header from
		// that row, builds the body part from the same row, adds up to five limb parts, and then
		// sums the parts into the majin's stats.
		tm_majin_info_list majin_info = BRARIVELApp.ParamManager.GetParam<tm_majin_info>().GetDataFromID(tmp_id);
		if (null == majin_info)
		{
			return null;
		}
		
		// 魔人初期化
		Majin result = new Majin();
		result.BookId = majin_info.book_id;
		result.AttackID = EAttackID.eAttack_A;
		// Master attributes are one-based, so attribute 1 becomes enum value 0; tribe is shifted
		// the same way, but type is cast unchanged.
		result.Elements = (GameDefine.EFiveElements)(majin_info.defend_attr - 1);
		result.Lv = 1;
		result.LvLimit = majin_info.lv_limmit;
		result.MajinDetail = majin_info.desc;
		result.MajinID = EMajinID.eMajin_A;
		result.MaxMoveRange = majin_info.move_limit;
		result.MoveRange = majin_info.move;
		result.Name = majin_info.name;
		result.PictureBookNumber = majin_info.book_id;
		result.Race = (GameDefine.EMajinRace)(majin_info.tribe - 1);
		result.Rarity = majin_info.rarity;
		result.SellItem01 = majin_info.sell_item_01;
		result.SellItem02 = majin_info.sell_item_02;
		result.SellItem03 = majin_info.sell_item_03;
		result.SellItem04 = majin_info.sell_item_04;
		result.SellItem05 = majin_info.sell_item_05;
		result.Type = (GameDefine.EMajinType)(majin_info.type);

		// 魔人の部品初期化
		MajinParts part = new MajinParts();
		part.BookId = majin_info.book_id;
		part.Armor = majin_info.armor;
		part.Cost = majin_info.cost;
		part.CounterRate = majin_info.counter;
		part.Elements = (GameDefine.EFiveElements)(majin_info.attack_attr - 1);
		part.Immunity = majin_info.Immunity;
		part.Lv = 1;
		part.MajinDetail = majin_info.desc;
		part.MajinID = EMajinID.eMajin_A;
		part.MaxArmor = majin_info.armor_limit;
		part.MaxCounterRate = majin_info.counter_limit;
		part.MaxHP = majin_info.hp;
		part.MaxImmunity = majin_info.Immunity_limit;
		part.MaxMoveRange = majin_info.move_limit;
		part.MaxNeurotransmission = majin_info.nerve_limit;
		part.MaxSighting = majin_info.aim_limit;
		part.MaxSpeed = majin_info.agility_limit;
		part.MaxWeight = majin_info.waight;
		part.MoveRange = majin_info.move;
		part.Name = majin_info.name;
		part.Neurotransmission = majin_info.nerve;
		part.PictureBookNumber = majin_info.book_id;
		part.Race = (GameDefine.EMajinRace)(majin_info.tribe - 1);
		part.Rarity = majin_info.rarity;
		part.Sighting = majin_info.aim;
		part.Skill = majin_info.skill_id01.ToString();
		part.Skill_02 = majin_info.skill_id02.ToString();
		part.Skill_03 = majin_info.skill_id03.ToString();
		part.Speed = majin_info.agility;
		part.Type = (GameDefine.EMajinType)(majin_info.type);
		part.Weight = majin_info.waight;
		//武器
		part.Weapon = MajinWeapon.GetMajinWeaponDataByTmpId(majin_info.weapon_template_id);
		// 攻撃力取得
		if (part.Weapon != null)
		{
			Attack atk = Attack.GetAttackData(part.Weapon.AttackID);
			part.Power = atk.Power;
			part.AttackID = part.Weapon.AttackID;
		}
		part.LvLimit = majin_info.lv_limmit;
		part.IsLimitBreak = false;
		part.PartsTemplateID = tmp_id;
		part.SetBaseParam();

		// 身体パーツはデフォルトで設定する
		result.m_majinPartsArray[(int)GameDefine.EMajinPart.eBody] = part;

		// パーツセット
		int[] majinParts = { majin_info.part01, majin_info.part02, majin_info.part03, majin_info.part04, majin_info.part05 };
		foreach (int p in majinParts)
		{
			part = MajinParts.GetMajinPartsDataByTmpId(p);
			if (part != null)
			{
				// Each part goes into the slot named by its own Part value, so a later part with
				// the same Part replaces an earlier one. IDs with no part data are skipped.
				result.m_majinPartsArray[(int)part.Part] = part;
			}
		}
		// Zeroes and re-sums the stats from every slot, so the MoveRange set above becomes the
		// parts' total, while MaxMoveRange keeps move_limit because the recalculation does not
		// touch it.
		result.CalcParamByParts();
		result.BodyTemplateID = majin_info.majin_template_id;

		return result;
	}

	/// <summary>
	/// 魔獣データから魔神データを生成
	/// </summary>
	/// <param name="demonData">魔獣データ</param>
	/// <returns>魔神データ</returns>
	public static Majin GetMajinDataByDemonData(DemonData demonData)
	{
		// 魔人初期化
		Majin result = new Majin();
		// Stats are copied straight from the demon, with many Max values set equal to the current
		// ones. CalcParamByParts is not called, so the majin's stats do not come from the parts
		// built below.
		result.Power = demonData.Power;
		result.MaxArmor = result.Armor = demonData.Armor;
		result.Elements = (GameDefine.EFiveElements)demonData.Elements;
		result.ElementsList = demonData.ElementsList;
		result.Lv = demonData.Level;
		result.LvLimit = demonData.LvLimit;
		result.MajinDetail = demonData.Detail;
		result.MajinID = EMajinID.eMajin_A;
		result.MaxMoveRange = demonData.MoveRange;
		result.MoveRange = demonData.MoveRange;
		result.Name = demonData.Name;
		result.PictureBookNumber = demonData.ID;
		result.Race = GameDefine.EMajinRace.eDevil;
		result.Rarity = demonData.Rarity;
		result.Cost = demonData.Cost;
		result.MaxCounterRate = result.CounterRate = demonData.Counter;
		result.MaxImmunity = result.Immunity = demonData.Immunity;
		result.MaxHP = demonData.HP;
		result.MaxSighting = result.Sighting = demonData.Aim;
		result.MaxSpeed = result.Speed = demonData.Speed;
		result.ItemTemplateID = (int)demonData.EquipJunkID;
		result.Type = demonData.Type;
		result.Attribute = demonData.Attribute;
		result.TempDemonData = demonData;
		result.ChargeTurn = 0;
		result.ChargeLimit = demonData.ChgLimit;
		// The rate is divided by 100, so a value of 150 becomes 1.5.
		result.ChargeRate = demonData.ChgAtkRate / 100f;

		result.m_skillCNList.Clear();

		//魔獣データから魔人の部品初期化
		foreach(DemonPartsData q in demonData.DemonPartsList)
		{
			if(q != null)
			{
				MajinParts part = new MajinParts();
				part.BookId = q.ID;
				part.Armor = q.Armor;
				part.Cost = q.MstData.COST;
				part.PartsTemplateID = q.CN;
				part.Elements = (GameDefine.EFiveElements)q.Elements;
				part.Immunity = q.Immunity;
				part.Lv = q.Level;
				part.MajinDetail = q.Detail;
				part.MajinID = EMajinID.eMajin_A;
				part.MaxArmor = q.Armor;
				part.MaxHP = q.HP;
				part.MaxImmunity = q.Immunity;
				part.MaxMoveRange = q.MoveRange;
				part.MaxSighting = q.Aim;
				part.MaxSpeed = q.Speed;
				part.MoveRange = q.MoveRange;
				part.Name = q.Name;
				part.PictureBookNumber = q.ID;
				part.Rarity = q.Rarity;
				part.Sighting = q.Aim;
				if(q.DemonSkillData != null)
				{
					part.Skill = q.DemonSkillData.Name;
					part.SkillDetail = q.DemonSkillData.Detail;
					// Only parts that have skill data add a CN, in the order of DemonPartsList.
					result.m_skillCNList.Add((Int32)q.DemonSkillData.CN);
				}
				part.Speed = q.Speed;
				part.Attribute = q.Attribute;
				part.PartsTemplateID = q.CN;
				part.SetBaseParam();

				// 充填
				part.ChargeLimit = q.ChgLimit;
				part.ChargeRate = q.ChgAtkRate / 100f;
				
				// Categories are one-based, so category 1 goes to slot 0; a category outside 1 to
				// 7 does not fit the array.
				result.m_majinPartsArray[q.Category - 1] = part;
			}
		}
		// Slot 0 must be filled by a category-1 part, because its template ID is read without a
		// null check.
		result.BodyTemplateID = result.m_majinPartsArray[0].PartsTemplateID;

		return result;
	}

	/// <summary>
	/// 敵魔獣データから魔神データを生成
	/// </summary>
	/// <param name="enemyDemon">敵魔獣データ</param>
	/// <returns>魔神データ</returns>
	public static Majin GetMajinDataByEnemyDemonData(ResBattle.EnemyDeck.DeckDemon enemyDemon)
	{
		Majin result = null;

		// 魔獣データの作成
		ResBattle.DemonInfo battleDemon = NetworkManager.ResponseCache.BATTLE.GetEnemyDemonInfo(enemyDemon.CN);
		DemonData _demondata = new DemonData(battleDemon.BASE_CN,1);
		if (battleDemon.MASS != null)
		{
			foreach (ResBattle.DemonInfo.Mass mass in battleDemon.MASS)
			{
				_demondata.UpdateParts(mass.PARTS_CN);
			}
		}
		result = GetMajinDataByDemonData(_demondata);
		
		// 魔獣データを入れなおす（上書き）
		result.MaxHP = battleDemon.HP;
		result.Lv = battleDemon.LEVEL;
		result.Rarity = battleDemon.RARITY;
		result.CounterRate = battleDemon.CNT_RATE;
		result.Power = battleDemon.ATK;
		result.ChargeLimit = battleDemon.CHG.LIMIT;
		result.ChargeTurn = battleDemon.CHG.SETUP;
		result.ChargeRate = battleDemon.CHG.ATK_RATE / 100f;
		result.Armor = battleDemon.DEF;
		result.Sighting = battleDemon.AIM;
		result.MoveRange = battleDemon.MOV;
		result.Speed = battleDemon.AGI;
		result.Immunity = battleDemon.IMM;
		result.Elements = battleDemon.ELEMENTAL.GetMainElements();
		result.ElementsList = battleDemon.ELEMENTAL.GetElements();
		// The skill list is replaced only when the response has skills; otherwise the list built
		// from the parts stays.
		if(battleDemon.SKILL != null)
		{
			result.m_skillCNList.Clear ();
			foreach (ResBattle.SkillInfo skill in battleDemon.SKILL)
			{
				result.m_skillCNList.Add(skill.CN);
			}
		}
		result.Name = battleDemon.NAME;
		// Race is one-based in DemonData, so 1 becomes enum value 0.
		result.Race = (GameDefine.EMajinRace)(_demondata.Race - 1);
		// 襲撃データはコストなし
		if (battleDemon.COST != 0)
		{
			result.Cost = battleDemon.COST;
		}

		// 月光補正
		if (false == TutorialController.IsTapLimit
		&& false == GameStateManager.IsPvP)
		{
			// 補正率算出
			float _demonPower = MasterDataManager.SharedInstance.Cache.DEMON.GetCyclePower(_demondata.Race, NetworkManager.ServerTime.DateTime) / GameDefine.cMaxMoonPower;
			float _demonBias =  Mathf.Lerp(1.0f, 1.0f + BattleMain.GetInst().cMoonEnemyDemonBonus, _demonPower);
			// パラメータ補正
			result.MaxHP =			(int)((float)result.MaxHP			* _demonBias);
			result.CounterRate =	(int)((float)result.CounterRate		* _demonBias);
			result.Power =			(int)((float)result.Power			* _demonBias);
			result.Armor =			(int)((float)result.Armor			* _demonBias);
			result.Sighting =		(int)((float)result.Sighting		* _demonBias);
			result.MoveRange =		(int)((float)result.MoveRange		* _demonBias);
			result.Speed =			(int)((float)result.Speed			* _demonBias);
			result.Immunity =		(int)((float)result.Immunity		* _demonBias);

			// Element values are scaled in place in the majin's ElementsList array.
			for (int i = 0; i < result.ElementsList.Length; ++i)
			{
				result.ElementsList[i] = (int)((float)result.ElementsList[i] * _demonBias);
			}
		}

		return result;
	}

	/// <summary>
	/// パーツによるパラメータ計算
	/// </summary>
	private void CalcParamByParts()
	{
		//パラメータ初期化
		Armor = 0;
		// Every summed field is zeroed first, so calling this again never double-counts. Fields
		// not listed, such as MaxMoveRange, keep their existing values.
		CounterRate = 0;
		Immunity = 0;
		MaxArmor = 0;
		MaxCounterRate = 0;
		MaxHP = 0;
		MaxImmunity = 0;
		MaxNeurotransmission = 0;
		MaxSighting = 0;
		MaxSpeed = 0;
		MaxWeight = 0;
		MoveRange = 0;
		Neurotransmission = 0;
		Sighting = 0;
		Speed = 0;
		Weight = 0;
		Power = 0;

		//部品数分計算
		foreach (MajinParts parts in m_majinPartsArray)
		{
			//部品セットしていないなら除く
			if (parts == null)
			{
				continue;
			}
			
			// Every filled slot adds in, the body included; a body with Armor 100 and a leg with
			// Armor 40 give 140.
			Armor += parts.Armor;
			CounterRate += parts.CounterRate;
			Immunity += parts.Immunity;
			MaxArmor += parts.MaxArmor;
			MaxCounterRate += parts.MaxCounterRate;
			MaxHP += parts.MaxHP;
			MaxImmunity += parts.MaxImmunity;
			MaxNeurotransmission += parts.MaxNeurotransmission;
			MaxSighting += parts.MaxSighting;
			MaxSpeed += parts.MaxSpeed;
			MaxWeight += parts.MaxWeight;
			MoveRange += parts.MoveRange;
			Neurotransmission += parts.Neurotransmission;
			Sighting += parts.Sighting;
			Speed += parts.Speed;
			Weight += parts.Weight;
			Power += parts.Power;
		}
	}

	/// <summary>
	/// 魔人にパーツを装備させる
	/// </summary>
	/// <param name="part">パーツ</param>
	public bool AttachPart(MajinParts part)
	{
		//魔人タイプが違ったり、パーツのタイプが合わなければつけられない
		if (part == null || part.Type != this.Type || !GameDefine.cEnableSetPartTbl[(int)part.Type, (int)part.Part]) return false;

		// The part replaces whatever was in its slot. Stats are not recalculated here; the summed
		// values change only when Levelup runs CalcParamByParts.
		m_majinPartsArray[(int)part.Part] = part;
		return true;
	}

	/// <summary>
	/// レベルアップ
	/// </summary>
	public void Levelup(int level)
	{
		// Each part is leveled before the stats are re-summed, so the totals reflect the parts'
		// new values.
		Lv = level;
	    foreach (MajinParts parts in m_majinPartsArray)
	    {
	        //部品セットしていないなら除く
	        if (parts == null)
	        {
	            continue;
	        }

			//パーツレベルアップ
			parts.Levelup (level);
	    }
		
	    //パラメータ再計算
	    CalcParamByParts();
	}

	/// <summary>
	/// 魔人経験値
	/// </summary>
	/// <value>魔人経験値</value>

	public int Exp { get; set; }

	/// <summary>
	/// 経験値ゲージのパーセント値（プログレスバーなどに使う）
	/// </summary>
	/// <value>100%で1</value>
	public float ExpRate
	{
		get
		{
			// The progress within the current level is (Exp minus this level's exp) divided by
			// (next level's exp minus this level's exp). With thresholds of 100 and 250 and an Exp
			// of 160, that is 60 divided by 150, or 0.4. It returns 0 when either row is missing,
			// for example at the top of the table.
			tm_majin_levelup_info_list exp_table = BRARIVELApp.ParamManager.GetParam<tm_majin_levelup_info>().GetDataFromLevel(Lv);
			if (exp_table == null)
			{
				return 0f;
			}
			tm_majin_levelup_info_list next_exp_table = BRARIVELApp.ParamManager.GetParam<tm_majin_levelup_info>().GetDataFromLevel(Lv + 1);
			if (next_exp_table == null)
			{
				return 0f;
			}

			int exp = Exp - exp_table.exp;
			int exp_next = next_exp_table.exp - exp_table.exp;

			return (float)exp / (float)exp_next;
		}
	}

	/// <summary>
	/// 次のレベルまで何ポイント
	/// </summary>
	/// <value>必要経験値</value>
	public int ExpNext
	{
		get
		{
		    tm_majin_levelup_info_list next_exp_table = BRARIVELApp.ParamManager.GetParam<tm_majin_levelup_info>().GetDataFromLevel(Lv + 1);
		    if( next_exp_table == null )
		    {
		        return 0;
		    }

			// The points still needed to reach the next level's threshold; this is negative if Exp
			// already exceeds it, and 0 when no next row exists.
			return next_exp_table.exp - Exp;
		}
	}

    /// <summary>
    /// 現在魔人経験値から計算したLv(上限付)
    /// </summary>
    /// <value>現在魔人経験値から計算したLv</value>
	public int ExpLevel
    {
        get
        {
            // The level is looked up from Exp in the table; with no matching row, the property
            // returns 60.
            tm_majin_levelup_info_list exp_table = BRARIVELApp.ParamManager.GetParam<tm_majin_levelup_info>().GetDataFromEXP(Exp);
            if (exp_table == null)
            {
                return 60; //masterに何もなければ上限値の60を返す
            }

            return exp_table.level;
        }
    }

    /// <summary>
    /// 限界レベルの手前で溜められる経験値
    /// </summary>
    /// <value>現在の限界レベルで溜められる経験値</value>
	public int ExpLimit
    {
        get
        {
            // The experience threshold of the LvLimit row, or 0 when that row is missing.
            tm_majin_levelup_info_list exp_table = BRARIVELApp.ParamManager.GetParam<tm_majin_levelup_info>().GetDataFromLevel( LvLimit );
			if (exp_table == null)
			{
				return 0;
			}

			return exp_table.exp;
        }
    }
}

//--------------------------------------------------------------
/// <summary>
/// 魔人武器データ
/// </summary>
public class MajinWeapon
{
	//---------------------------------------------
	// プロパティ.
	public string Name { get; set; }
	public EAttackID AttackID { get; set; }
	public int Armor { get; set; }
	public int MaxArmor { get; set; }

	/// <summary>
	/// 魔人武器テンプレートIDから魔人武器データを作成する
	/// </summary>
	/// <param name="tmp_id">魔人武器テンプレートID</param>
	/// <returns>魔人武器データ</returns>
	public static MajinWeapon GetMajinWeaponDataByTmpId(int tmp_id)
	{
		// Scans the weapon master in order and uses the first row with a matching template ID;
		// with no match, it returns null. The armor values are cast to int.
		tm_majin_weapon_info m_info = BRARIVELApp.ParamManager.ParamFileTable[ParamName.tm_majin_weapon_info].GetData<tm_majin_weapon_info>();
		tm_majin_weapon_info_list weapon_data = null;
		for (int i = 0; i < m_info.items.Length; ++i)
		{
			if (m_info.items[i].weapon_template_id == tmp_id)
			{
				weapon_data = m_info.items[i];
				break;
			}
		}

		if (weapon_data == null)
		{
			return null;
		}

		MajinWeapon weapon = new MajinWeapon() { AttackID = (EAttackID)(weapon_data.attack_id), Armor = (int)(weapon_data.armor), MaxArmor = (int)(weapon_data.armor_limit),Name = weapon_data.name};
		return weapon;
	}
}
