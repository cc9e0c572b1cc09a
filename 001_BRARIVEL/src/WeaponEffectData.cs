/*
 * Holds a fixed weapon bonus to attack, defense and aim, set once in the constructor and read
 * through properties. The enum names the same three kinds.
 */
using UnityEngine;

public class WeaponEffectData {

	public enum EWeaponEffectAddType
	{
		eATK = 0,
		eDEF = 1,
		eAIM = 2,
	}
	
	private float addAtk;
	private float addDef;
	private float addAim;
	
	public WeaponEffectData (float atk, float def, float aim)
	{
		this.addAtk = atk;
		this.addDef = def;
		this.addAim = aim;
	}

	public float AddAtk
	{
		get
		{
			return this.addAtk;
		}
	}
	
	public float AddDef
	{
		get
		{
			return this.addDef;
		}
	}
	
	public float AddAim
	{
		get
		{
			return this.addAim;
		}
	}

}
