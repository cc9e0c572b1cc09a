/*
 * Builds Attack values, each bundling a base power, target cell offsets, per-element rates, a
 * special effect and a hit sound, from one of three sources. The id overload parses a text asset
 * fetched through AttackManager.GetData. The DemonData and WeaponData overloads take the values
 * from those objects. Every instance starts from the constructor defaults, so anything a source
 * does not set stays at power 0, an empty range, MaxRange 0 and 100 for each element.
 */
using System;
using UnityEngine;
#pragma warning disable
using BRARIVEL;
#pragma warning restore

/// <summary>
/// 攻撃力、攻撃範囲格納
/// </summary>
public class Attack
{
	public const int MAX_POWER = 999;

	public Attack()
	{
		// Range starts as an empty array rather than null, and each of the cNum element slots
		// starts at 100.
		Power = 0;
		this.Range = new SNodePos[0];
		MaxRange = 0;
		Elements = new int[(int)GameDefine.EFiveElements.cNum];
		for (int i = 0; i < Elements.Length; i++)
		{
			Elements[i] = 100;
		}
	}

	/// <summary>
	/// 基礎攻撃力
	/// </summary>
	public int Power { get; set; }

	/// <summary>
	/// 攻撃範囲配列
	/// </summary>
	public SNodePos[] Range { get; set; }
	public int[] Elements { get; set; }
	public GameDefine.ESpecialEffects Effects { get; set; }
	public int MaxRange { get; set; }
	public EAttackID ID { get; set; }
	public ESEKind Sound { get; set; }

	/// <summary>
	/// IDから攻撃範囲計算
	/// </summary>
	/// <param name="id">攻撃ID</param>
	/// <returns>攻撃情報</returns>
	public static Attack GetAttackData(EAttackID id)
	{
		Attack returnData = new Attack();

		//id名のデータを取得
		var attackDataFile = AttackManager.GetData(id.ToString());

		//行ごとに分割
		string[] lineArray = attackDataFile.text.Trim().Split(new string[] {"\r\n"}, System.StringSplitOptions.None);

		string[] lineWords;
		// attackRangeIndex counts the cell lines stored so far; attackRangeLength is the capacity
		// set by the range-count line.
		int attackRangeIndex = 0;
		int attackRangeLength = 0;

		//すべての行を解析
		foreach (string line in lineArray)
		{
			//カンマで分割
			lineWords = line.Split(',');

			//何列目かで条件分岐
			//ここでも 0 からスタート
			switch (lineWords[0])
			{
				case "攻撃力":
					returnData.Power = Util.GetIntToString(lineWords[1]);
					break;
				// The count line allocates Range, so it has to come before the cell lines.
				case "攻撃マス数":
					attackRangeLength = Util.GetIntToString(lineWords[1]);
					returnData.Range = new SNodePos[attackRangeLength];
					break;
				case "攻撃マス":
					// Cell lines past the declared count are dropped, and so is every cell line
					// when no count line came first; a count of 2 followed by three cell lines
					// keeps the first two.
					if (attackRangeIndex >= attackRangeLength)
					{
						break;
					}
					returnData.Range[attackRangeIndex].column = Util.GetIntToString(lineWords[1]);
					returnData.Range[attackRangeIndex].row = Util.GetIntToString(lineWords[2]);
					// MaxRange is the largest absolute column among the stored cells; cells at
					// columns -3 and 1 give 3. Row values do not enter it.
					int maxAbsolute = Mathf.Abs(returnData.Range[attackRangeIndex].column);
					returnData.MaxRange = returnData.MaxRange < maxAbsolute ? maxAbsolute : returnData.MaxRange;
					attackRangeIndex++;

					break;
				case "木属性":
					returnData.Elements[(int)GameDefine.EFiveElements.eTree] = Util.GetIntToString(lineWords[1]);
					break;
				case "火属性":
					returnData.Elements[(int)GameDefine.EFiveElements.eFire] = Util.GetIntToString(lineWords[1]);
					break;
				case "土属性":
					returnData.Elements[(int)GameDefine.EFiveElements.eSoil] = Util.GetIntToString(lineWords[1]);
					break;
				case "金属性":
					returnData.Elements[(int)GameDefine.EFiveElements.eGold] = Util.GetIntToString(lineWords[1]);
					break;
				case "水属性":
					returnData.Elements[(int)GameDefine.EFiveElements.eWater] = Util.GetIntToString(lineWords[1]);
					break;
				case "特殊効果":
					switch (lineWords[1])
					{
						case "なし":
							returnData.Effects = GameDefine.ESpecialEffects.eNone;
							break;
						case "装甲値減少":
							returnData.Effects = GameDefine.ESpecialEffects.eDebuffArmor;
							break;
						// An effect name not listed here leaves Effects at whatever it held
						// before.
						default:
							break;
					}
					break;
				case "効果音":
					switch (lineWords[1])
					{
						case "中打撃":	returnData.Sound = ESEKind.eBLOWS_NORMAL; break;
						case "キャノン":	returnData.Sound = ESEKind.eCANNON_HIT; break;
						case "ライフル":	returnData.Sound = ESEKind.eRIFLE_HIT; break;
						case "マシンガン":	returnData.Sound = ESEKind.eMACHINE_GUN_HIT; break;
						case "ボム":		returnData.Sound = ESEKind.eBOMB_HIT; break;
						case "火":	returnData.Sound = ESEKind.eFIRE_HIT; break;
						case "水":	returnData.Sound = ESEKind.eWATER_HIT; break;
						case "木":	returnData.Sound = ESEKind.eWOOD_HIT; break;
						case "土":	returnData.Sound = ESEKind.eEARTH_HIT; break;
						case "金":	returnData.Sound = ESEKind.eMETAL_HIT; break;
						// Any sound name not listed falls back to the cannon hit sound.
						default:	returnData.Sound = ESEKind.eCANNON_HIT; break;
					}
					break;
			}
		}
		// ID is set after parsing, so it always equals the requested id whatever the file
		// contains.
		returnData.ID = id;

		return returnData;
	}
	/// <summary>
	/// 悪魔から攻撃範囲計算
	/// </summary>
	/// <param name="demonData">悪魔情報</param>
	/// <returns>攻撃情報</returns>
	public static Attack GetAttackData(DemonData demonData)
	{
		Attack returnData = new Attack();

		returnData.Power = demonData.Power;
		returnData.Range = demonData.AttackRange;
		returnData.MaxRange = demonData.AttackMaxRange;

		returnData.Elements[(int) GameDefine.EFiveElements.eTree] = demonData.ElementsList[(int) GameDefine.EFiveElements.eTree];
		returnData.Elements[(int) GameDefine.EFiveElements.eFire] = demonData.ElementsList[(int) GameDefine.EFiveElements.eFire];
		returnData.Elements[(int) GameDefine.EFiveElements.eSoil] = demonData.ElementsList[(int) GameDefine.EFiveElements.eSoil];
		returnData.Elements[(int) GameDefine.EFiveElements.eGold] = demonData.ElementsList[(int) GameDefine.EFiveElements.eGold];
		returnData.Elements[(int) GameDefine.EFiveElements.eWater] = demonData.ElementsList[(int) GameDefine.EFiveElements.eWater];

		returnData.Effects = GameDefine.ESpecialEffects.eNone;
		// Attribute is an int compared with the EAttribute values; any other value gets the cannon
		// hit sound.
		switch(demonData.Attribute)
		{
			case (int)GameDefine.EAttribute.CANNON:	returnData.Sound = ESEKind.eCANNON_HIT; break;
			case (int)GameDefine.EAttribute.RIFLE:	returnData.Sound = ESEKind.eRIFLE_HIT; break;
			case (int)GameDefine.EAttribute.BLOWS:		returnData.Sound = ESEKind.eBLOWS_NORMAL; break;
			case (int)GameDefine.EAttribute.BOMB:		returnData.Sound = ESEKind.eBOMB_HIT; break;
			case (int)GameDefine.EAttribute.SLASH:		returnData.Sound = ESEKind.eSLASH_NORMAL; break;
			case (int)GameDefine.EAttribute.MACHINEGUN:	returnData.Sound = ESEKind.eMACHINE_GUN_HIT; break;
			default:															returnData.Sound = ESEKind.eCANNON_HIT; break;
		}

		return returnData;
	}

	/// <summary>
	/// 武器情報から攻撃範囲計算
	/// </summary>
	/// <param name="weaponData">武器情報</param>
	/// <returns>攻撃情報</returns>
	public static Attack GetAttackData(WeaponData weaponData)
	{
		// Only power, range, MaxRange and effect come from the weapon; Elements stay at 100 each,
		// and Sound and ID keep their default values.
		return new Attack()
		{
			Power = weaponData.Power ,
			Range = weaponData.AttackRange,
			MaxRange = weaponData.MaxRange,
			Effects = GameDefine.ESpecialEffects.eNone
		};
	}
}
