/*
 * Holds one unit's stats as a serializable bag of fields and properties, with two helpers that
 * derive values from them. GetMoveRangeNodePos turns a raw move-range number into a list of grid
 * offsets, and GetElementAttack scales Power by a five-element matchup. Skill is a plain record
 * whose Clone gives the copy its own Range array. DropTable fills a weighted list of DropItem
 * entries from a JSON resource in LoadTable, and ChoseItem then draws one entry with probability
 * proportional to its weight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using BRARIVEL.Net.Master;

[System.Serializable]

public class MajinBase {

	public virtual int Lv{ get; set;}
	public string Name;
	public int MaxHP;
	public virtual int MaxSpeed{ get; set;}
	public int MaxMoveRange{ get; set;}
	public int MoveRange{ get; set;}
	public int Power;
	public int Speed;
	public GameDefine.EMajinType Type{ get; set;}
	public virtual int Cost{ get; set;}
	public EAttackID AttackID{ get; set;}
	public int Attribute{ get; set;}
	public GameDefine.EFiveElements Elements{ get; set;}
	public int[] ElementsList;
	public virtual int MaxWeight{ get; set;}
	public virtual int Weight{ get; set;}
	public int Armor;
	public virtual int MaxArmor{ get; set;}
	public string ModelNumber{ get; set;}
	public int Immunity;
	public virtual int MaxImmunity{ get; set;}
	public virtual int Neurotransmission{ get; set;}
	public virtual int MaxNeurotransmission{ get; set;}
	public int Sighting;
	public int MaxSighting{ get; set;}
	
	public	EMajinID	MajinID{ get; set; }
	public GameDefine.EMajinRace Race{ get; set; }
	public string Skill{ get; set; }
	public string Skill_02{ get; set; }
	public string Skill_03{ get; set; }
	public string SkillDetail{ get; set;}
	public string MajinDetail{ get; set;}
	public int CounterRate;
	public virtual int MaxCounterRate{ get; set; }
	public string Furigana{ get; set;}
	public int PictureBookNumber{ get; set;}

	public int Rarity{ get; set;} 
	public int Acquisition{ get; set;} 
	public int BookId{ get; set;} 
	public int LvLimit{ get; set;} 
	public bool IsLimitBreak{ get; set;} 
	public bool Protect{ get; set;}
	public bool IsAwakening{ get; set; }
	public bool IsEvolution{get; set;}
	public string EquipWeapons{ get; set; } 
	public int ChargeTurn{ get; set; } 

	public int ChargeLimit{ get; set; } 

	public float ChargeRate{ get; set; } 

	// 最大移動距離のノード座標を返す this.MaxMoveRange を引数に渡す
	public static SNodePos[] GetMoveRangeNodePos( int moveRange )
	{

		int moveRangeLevel = 1;

		// Bands of 100 map to levels 1 to 9, for example 250 gives 3 and 900 gives 9; a negative
		// value keeps the default level 1.
		if( 0 <= moveRange && moveRange < 101 )			moveRangeLevel = 1;
		else if( 101 <= moveRange && moveRange < 201 )	moveRangeLevel = 2;
		else if( 201 <= moveRange && moveRange < 301 )	moveRangeLevel = 3;
		else if( 301 <= moveRange && moveRange < 401 )	moveRangeLevel = 4;
		else if( 401 <= moveRange && moveRange < 501 )	moveRangeLevel = 5;
		else if( 501 <= moveRange && moveRange < 601 )	moveRangeLevel = 6;
		else if( 601 <= moveRange && moveRange < 701 )	moveRangeLevel = 7;
		else if( 701 <= moveRange && moveRange < 801 )	moveRangeLevel = 8;
		else if( 801 <= moveRange )						moveRangeLevel = 9;

		List<SNodePos> nodeList = new List<SNodePos>();

		int range = moveRangeLevel + 1;
		// Builds the forward wedge: row r spans columns from -(level-r) to level-r. That gives
		// level squared entries, for example (0,1),(1,1),(-1,1),(0,2) at level 2.
		for (int row = 1; row <= moveRangeLevel; row++) {
			for( int col = 0; col < range - row; col++)
			{
				if( col == 0 )
				{
					nodeList.Add( new SNodePos( col, row ) );
				}
				else
				{
					nodeList.Add( new SNodePos( col, row ) );
					nodeList.Add( new SNodePos( -col, row ) );
				}				
			}

		}
		// The three lists below rotate the forward wedge by swapping and negating its coordinates
		// to cover the other three directions. The result has 4 × level² entries, 4 at level 1 and
		// 16 at level 2, and cells on the diagonals appear more than once.
		List<SNodePos> corrctNode = new List<SNodePos>();
		foreach( SNodePos pos in nodeList )
		{
			corrctNode.Add( new SNodePos( pos.row, pos.column ) );
		}

		List<SNodePos> corrctNode2 = new List<SNodePos>();
		foreach( SNodePos pos in nodeList )
		{
			corrctNode2.Add( new SNodePos( pos.column,- pos.row ) );
		}

		List<SNodePos> corrctNode3 = new List<SNodePos>();
		foreach( SNodePos pos in nodeList )
		{
			corrctNode3.Add( new SNodePos( - pos.row,pos.column ) );
		}
		
		nodeList.AddRange( corrctNode );
		nodeList.AddRange( corrctNode2 );
		nodeList.AddRange( corrctNode3 );

		return nodeList.ToArray();
	}
	
	// 属性補正攻撃力を返す
	public int GetElementAttack( GameDefine.EFiveElements element ) {
		// Works in double so the multipliers apply without truncation until the single rounding at
		// the end.
		double rtnVal = (double)this.Power;
		
		// 特殊相性判定
		switch( element )
		{
		// The case is chosen by the incoming element, and this unit's own Elements picks the
		// multiplier. For example, eFire against an eGold unit multiplies Power by
		// cDamageRateWeak. Any pair not listed, including the same element on both sides, leaves
		// Power unchanged.
		case GameDefine.EFiveElements.eFire:
			if( this.Elements == GameDefine.EFiveElements.eGold ) {
				rtnVal *= GameDefine.cDamageRateWeak;
			}else if( this.Elements == GameDefine.EFiveElements.eWater ) {
				rtnVal *= GameDefine.cDamageRateTolerance;
			}
			break;
		case GameDefine.EFiveElements.eGold:
			if( this.Elements == GameDefine.EFiveElements.eTree ) {
				rtnVal *= GameDefine.cDamageRateWeak;
			}else if( this.Elements == GameDefine.EFiveElements.eFire ) {
				rtnVal *= GameDefine.cDamageRateTolerance;
			}
			break;
		case GameDefine.EFiveElements.eSoil:
			if( this.Elements == GameDefine.EFiveElements.eWater ) {
				rtnVal *= GameDefine.cDamageRateWeak;
			}else if( this.Elements == GameDefine.EFiveElements.eTree ) {
				rtnVal *= GameDefine.cDamageRateTolerance;
			}
			break;
		case GameDefine.EFiveElements.eTree:
			if( this.Elements == GameDefine.EFiveElements.eSoil ) {
				rtnVal *= GameDefine.cDamageRateWeak;
			}else if( this.Elements == GameDefine.EFiveElements.eGold ) {
				rtnVal *= GameDefine.cDamageRateTolerance;
			}
			break;
		case GameDefine.EFiveElements.eWater:
			if( this.Elements == GameDefine.EFiveElements.eFire ) {
				rtnVal *= GameDefine.cDamageRateWeak;
			}else if( this.Elements == GameDefine.EFiveElements.eSoil ) {
				rtnVal *= GameDefine.cDamageRateTolerance;
			}
			break;
		}
		// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
		return (int)Math.Round( rtnVal );
	}
}

public class Skill
{
	public bool isAttack{ get; set;}
	public int Lv{ get; set;}
	public string	Name { get; set;}
	public string	Condition{ get; set;}
	public SNodePos[] Range{ get; set;}
	public string Description{ get; set;}
	/// <summary>
	/// Strings are shared with the original, but Range gets a new array so that replacing an entry
	/// in the clone leaves the source untouched; a null Range stays null.
	/// </summary>
	public Skill Clone(){
		Skill skill=new Skill();
		skill.Condition=this.Condition;
		skill.Description=this.Description;
		skill.isAttack=this.isAttack;
		skill.Lv=this.Lv;
		skill.Name=this.Name;
		if(this.Range!=null){
			skill.Range=new SNodePos[this.Range.Length];
			for(int i=0;i<skill.Range.Length;i++){
				skill.Range[i]=this.Range[i];
			}
		}
			return skill;
	}
}

public class DropItem {
	public int itemId;
	public int weight;
	public GameDefine.EBoxType	boxId;
	public int unitId;
	public int count;
}

public class DropTable {
	private List<DropItem>	m_itemList = new List<DropItem>();
	
	/// <summary>
	/// Draws a number in [0, sum) and walks the list, subtracting each weight until it goes
	/// negative. With weights 3 and 1, draws 0 to 2 pick the first item and 3 picks the second. An
	/// empty list or all-zero weights returns null.
	/// </summary>
	public DropItem ChoseItem() {
		int sum = 0;

		foreach( DropItem di in m_itemList ) {
			sum += di.weight;
		}

		int ball = UnityEngine.Random.Range( 0, sum );

		foreach( DropItem di in m_itemList ) {
			ball -= di.weight;

			if ( ball < 0 ) {
				return di;
			}
		}

		return null;
	}

	public void LoadTable( int id ) {
		// The id is zero-padded to four digits, so 12 loads "Data/Majin/DropTable_0012".
		string fileName = "Data/Majin/DropTable_" + id.ToString( "D4" );
		
		TextAsset fileObj = Resources.Load( fileName ) as TextAsset;
		IList jsonDataAsDict = (IList)MiniJSON.Json.Deserialize( fileObj.ToString() );
		foreach(IDictionary charData in jsonDataAsDict){
			DropItem temp = new DropItem();
			// The ID text is parsed as hexadecimal.
			temp.itemId = System.Convert.ToInt32( (string)charData[ "ID" ], 16 );
			temp.weight = Util.GetIntToString( (string)charData[ "WEIGHT" ], 0 );

			// A BOX value not listed here leaves boxId at the enum's default; unitId and count are
			// never set by this loader.
			switch( (string)charData[ "BOX" ] ) {
			case "NONE":
				temp.boxId = GameDefine.EBoxType.eNone;
				break;
				
			case "GOLD":
				temp.boxId = GameDefine.EBoxType.eGold;
				break;
				
			case "SILVER":
				temp.boxId = GameDefine.EBoxType.eSilver;
				break;
				
			case "BRONZE":
				temp.boxId = GameDefine.EBoxType.eBronze;
				break;
			}
			
			// Entries are appended without clearing the list, so calling LoadTable twice merges
			// both tables into one draw.
			m_itemList.Add( temp );
		}
	}
}
