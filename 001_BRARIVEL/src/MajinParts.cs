/*
 * Holds one part's stats, built either by copying a Majin record in the constructor or from the
 * part template and majin info tables in GetMajinPartsDataByTmpId. Both paths end with
 * SetBaseParam, which snapshots the current stats as level-1 bases. Levelup then recomputes MaxHP,
 * Immunity, Armor, Power and Speed from those bases, so SetBaseParam has to run before any Levelup
 * or the bases stay zero. Clone copies the stats and the bases into a new instance, along with a
 * fresh weapon and cloned armament skills.
 */
using System;

public class MajinParts : MajinBase {
	public	const	int			SKILL_MAX = 3;
	MajinWeapon m_weapon;
	int BaseMaxHP;
	int BaseImmunity;
	int BaseArmor;
	int BaseMoveRange;
	int BasePower;
	int BaseSpeed;

	/// <summary>
	/// Every instance starts with SKILL_MAX (3) empty slots; Clone fills the new instance's own
	/// slots by index.
	/// </summary>
	Skill[] m_armamentSkillArray = new Skill[SKILL_MAX];

	public MajinParts(){}
	public MajinParts(Majin m) {
		Acquisition = m.Acquisition;
		Armor = m.Armor;
		AttackID = m.AttackID;
		Cost = m.Cost;
		CounterRate = m.CounterRate;
		Elements = m.Elements;
		Furigana = m.Furigana;
		Immunity = m.Immunity;
		Lv = m.Lv;
		MajinDetail = m.MajinDetail;
		MajinID = m.MajinID;
		MaxArmor = m.MaxArmor;
		MaxCounterRate = m.MaxCounterRate;
		MaxHP = m.MaxHP;
		MaxImmunity = m.MaxImmunity;
		MaxMoveRange = m.MaxMoveRange;
		MaxNeurotransmission = m.MaxNeurotransmission;
		MaxSighting = m.MaxSighting;
		MaxSpeed = m.MaxSpeed;
		MaxWeight = m.MaxWeight;
		ModelNumber = m.ModelNumber;
		MoveRange = m.MoveRange;
		Name = m.Name;
		Neurotransmission = m.Neurotransmission;
		PictureBookNumber = m.PictureBookNumber;
		Race = m.Race;
		Rarity = m.Rarity;
		Sighting = m.Sighting;
		Skill = m.Skill;
		Skill_02 = m.Skill_02;
		Skill_03 = m.Skill_03;
		SkillDetail = m.SkillDetail;
		Speed = m.Speed;
		Type = m.Type;
		Weight = m.Weight;
		LvLimit = m.LvLimit;
		IsLimitBreak = m.IsLimitBreak;

		// Taken after every field is copied, so the bases equal the record's stats as given.
		SetBaseParam();
	}


	public float[] DiagramParam{
		get{
			// Each stat is divided by a fixed scale: MaxHP 2500 gives 0.5 and MoveRange 4 gives
			// 0.5. A stat above its divisor gives a value over 1, and a new array is built on
			// every read.
			return new float[6]{
				(MaxHP / 5000f),
				(Immunity / 999f),
				(Armor / 999f),
				(MoveRange / 8f),
				(Power / 5000f),
				(Speed / 999f),
			};
		}
	}
	
	public MajinWeapon Weapon {
		get { return m_weapon; }
		set { m_weapon = value; }
	}

	public bool HasWeapons(){return Weapon != null;}

	public Skill[] ArmamentSkillArray {
		get { return m_armamentSkillArray; }
		set { m_armamentSkillArray = value; }
	}

	public int		Exp		{ get; set; }
	public float ExpForReinfo		{ get; set; }
	public int		MaxExp	{ get; set; }
	public int		PartsTemplateID { get ;set; }

	//========================================
	// Note: Parts 独自処理
	//========================================
	public bool IsLvMax { get { return (Lv >= LvLimit); } }
	/// <summary>
	/// Only the remainder within the current hundred counts, so Exp 250 gives 50 and a rate of 0.5.
	/// A negative Exp gives a negative rate, because C# % keeps the dividend's sign.
	/// </summary>
	public float ExpRate {
		get{ 
			int exp = Exp % 100;
			return exp/100.0f;
		}
	}
	public GameDefine.EMajinPart	Part { get; set; }
	public static MajinParts GetMajinPartsData(EMajinID id){
		Majin m = Majin.GetMajinData(id);
		MajinParts ret = new MajinParts(m);
		return ret;
	}
	/// <summary>
	/// True only for the three listed PartsTemplateID values; any other ID, including 0, gives
	/// false.
	/// </summary>
	public bool IsEvolutionTree{
		get{
			switch (PartsTemplateID) {
			case 7340066:
			case 7340069:
			case 7340033: 
				return true;
			default: break;
			}
			return false;
		}
	}

	public MajinParts Clone(){
		MajinParts ret = new MajinParts ();
		ret.Acquisition = Acquisition;
		ret.Armor = Armor;
		ret.AttackID = AttackID;
		ret.Cost = Cost;
		ret.CounterRate = CounterRate;
		ret.Elements = Elements;
		ret.EquipWeapons = EquipWeapons;
		ret.Furigana = Furigana;
		ret.Immunity = Immunity;
		ret.Lv = Lv;
		ret.MajinDetail = MajinDetail;
		ret.MajinID = MajinID;
		ret.MaxHP = MaxHP;
		ret.ModelNumber = ModelNumber;
		ret.MoveRange = MoveRange;
		ret.Name = Name;
		ret.Neurotransmission = Neurotransmission;
		ret.PictureBookNumber = PictureBookNumber;
		ret.Power = Power;
		ret.Race = Race;
		ret.Rarity = Rarity;
		ret.Sighting = Sighting;
		ret.Skill = Skill;
		ret.Skill_02 = Skill_02;
		ret.Skill_03 = Skill_03;
		ret.SkillDetail = SkillDetail;
		ret.Speed = Speed;
		ret.Type = Type;
		ret.Weight = Weight;
		ret.BookId = BookId;
		ret.MaxArmor = MaxArmor;
		ret.MaxCounterRate = MaxCounterRate;
		ret.MaxImmunity = MaxImmunity;
		ret.MaxMoveRange = MaxMoveRange;
		ret.MaxNeurotransmission = MaxNeurotransmission;
		ret.MaxSighting = MaxSighting;
		ret.MaxSpeed = MaxSpeed;
		ret.MaxWeight = MaxWeight;
		ret.LvLimit = LvLimit;
		ret.IsLimitBreak = IsLimitBreak;

		// The clone gets a new MajinWeapon with Armor, AttackID, MaxArmor and Name copied, so it
		// does not share the weapon object. A source with no weapon leaves the clone's Weapon
		// null.
		if (Weapon != null) {
			ret.Weapon = new MajinWeapon ();
			ret.Weapon.Armor = Weapon.Armor;
			ret.Weapon.AttackID = Weapon.AttackID;
			ret.Weapon.MaxArmor = Weapon.MaxArmor;
			ret.Weapon.Name = Weapon.Name;
		}
		
		ret.Exp		= Exp;
		ret.MaxExp	= MaxExp;
		ret.Part	= Part;
		ret.PartsTemplateID = PartsTemplateID;

		// Each non-null skill is cloned into the same slot; null slots stay null.
		if( ArmamentSkillArray != null ) {
			for( int i = 0; i < ArmamentSkillArray.Length; i++ ) {
				if( ArmamentSkillArray[i] != null ) {
					ret.ArmamentSkillArray[i] = ArmamentSkillArray[i].Clone();
				}
			}
		}

		// Bases are copied directly rather than through SetBaseParam. After a Levelup the current
		// stats are scaled, and SetBaseParam would make them the clone's bases.
		ret.BaseMaxHP = BaseMaxHP;
		ret.BaseImmunity = BaseImmunity;
		ret.BaseArmor = BaseArmor;
		ret.BaseMoveRange = BaseMoveRange;
		ret.BasePower = BasePower;
		ret.BaseSpeed = BaseSpeed; 
		return ret;
	}

	/// <summary>
	/// Returns null when no template row exists for tmp_id; otherwise the part starts at Lv 1.
	/// </summary>
	public static MajinParts GetMajinPartsDataByTmpId(int tmp_id){
		BRARIVEL.Net.tm_majin_part_info_list mpi = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_part_info> ().GetDataFromID ((int)tmp_id);
		if ( mpi == null ) {
			return null;
		}
		MajinParts ret = new MajinParts ();
		ret.BookId					= mpi.book_id;
		ret.Armor					= mpi.armor;
		ret.Cost					= mpi.cost;
		ret.CounterRate				= mpi.counter;
		// The table's attack_attr and tribe count from 1 and the enums from 0, so attack_attr 1
		// maps to enum value 0.
		ret.Elements 				= (GameDefine.EFiveElements)(mpi.attack_attr - 1);
		ret.Immunity				= mpi.Immunity;
		ret.Lv						= 1;
		ret.MaxArmor				= mpi.armor_limit;
		ret.MaxCounterRate			= mpi.counter_limit;
		ret.MaxHP					= mpi.hp;
		ret.MaxImmunity				= mpi.Immunity_limit;
		ret.MaxMoveRange			= mpi.move_limit;
		ret.MaxNeurotransmission	= mpi.nerve_limit;
		ret.MaxSighting			= mpi.aim_limit;
		ret.MaxSpeed				= mpi.agility_limit;
		ret.MaxWeight				= mpi.waight;
		ret.MoveRange				= mpi.move;
		ret.Neurotransmission		= mpi.nerve;
		ret.PictureBookNumber		= mpi.book_id;
		ret.Race = (GameDefine.EMajinRace)(mpi.tribe - 1);
		ret.Rarity					= mpi.rarity;
		ret.Sighting				= mpi.aim;
		// Skill IDs are kept as their decimal strings.
		ret.Skill					= mpi.skill_id01.ToString();
		ret.Skill_02				= mpi.skill_id02.ToString();
		ret.Skill_03				= mpi.skill_id03.ToString();
		ret.Speed					= mpi.agility;
		ret.Type				= (GameDefine.EMajinType)mpi.majin_type;
		ret.Weight					= mpi.waight;
		ret.Part					= (GameDefine.EMajinPart)mpi.type;
		// Power and AttackID are taken from the weapon's attack data only when a weapon is found;
		// with none they keep their default values.
		ret.m_weapon				= MajinWeapon.GetMajinWeaponDataByTmpId(mpi.weapon_template_id );
		if ( ret.m_weapon != null ) {
			Attack a			= Attack.GetAttackData( ret.m_weapon.AttackID );
			ret.Power			= a.Power;
			ret.AttackID		= ret.m_weapon.AttackID;
		}
		ret.LvLimit = mpi.lv_limmit;
		ret.IsLimitBreak = false;
		ret.PartsTemplateID = tmp_id;
		BRARIVEL.Net.tm_majin_info_list mi = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID (mpi.book_id);
		ret.Name					= mi.name;
		// Called last so BasePower picks up the Power set from the weapon's attack.
		ret.SetBaseParam ();
		return ret;
	}

	public int GetElementValue( GameDefine.EFiveElements element )
	{
		// Looks up the attack by AttackID and indexes its Elements array by the element's enum
		// value.
		Attack a			= Attack.GetAttackData( AttackID );
		return a.Elements[(int)element];
	}

	public void LevelupTest()
	{
		// Each call multiplies these five caps by 5 again, so two calls give 25 times the
		// original.
		MaxArmor *=5;
		MaxCounterRate*=5;
		MaxImmunity*=5;
		MaxMoveRange*=5;
		MaxNeurotransmission*=5;
	}

	public void Levelup(int level)
	{
		// Lv is set first because LevelupParam reads it. MoveRange and the Max caps are not
		// rescaled.
		Lv = level;
		MaxHP = LevelupParam(BaseMaxHP);
		Immunity = LevelupParam(BaseImmunity);
		Armor = LevelupParam(BaseArmor);
		Power = LevelupParam(BasePower);
		Speed = LevelupParam(BaseSpeed);
	}

	public int LevelupParam(int param)
	{
		// Adds 5% of the base per level above 1, with integer division. Base 1000 at Lv 3 gives
		// 1000 + 1000*2*5/100 = 1100; base 333 at Lv 2 gives 333 + 1665/100 = 349.
		int lv = Lv-1;
		return param + (param*lv * 5 / 100);
	}

	public void SetBaseParam()
	{
		// Overwrites the bases with the current stats. Calling it after a Levelup makes the scaled
		// values the new bases, so later level-ups compound.
		BaseMaxHP = MaxHP;
		BaseImmunity = Immunity;
		BaseArmor = Armor;
		BaseMoveRange = MoveRange;
		BasePower = Power;
		BaseSpeed = Speed;
	}
}
