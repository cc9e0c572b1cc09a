/*
 * Instantiates one hit or weapon particle prefab under this object and passes its ParticleSystem
 * to the OneShotEffect base. SetEffType must run before Start, because Start reads the index and
 * array choice it stores.
 */
using UnityEngine;

public class Battle2DHitEff : OneShotEffect {

	public GameObject[]	m_HitEffObj;
	public GameObject[]	m_WeaponEffObj;

	private int		m_efftype;	//エフェクト種類
	private bool	m_isWeaponEff;
	private int[]	ShotEffID	= new int[]{	9,	10,	11};

	public override void Start ()
	{
		GameObject HitEffObj	= Instantiate( m_isWeaponEff ? m_WeaponEffObj[m_efftype] : m_HitEffObj[m_efftype] ) as GameObject;
		HitEffObj.transform.parent			= transform;
		HitEffObj.transform.localPosition	= Vector3.zero;
		HitEffObj.transform.localEulerAngles= Vector3.zero;
		m_ParticleEffect	= HitEffObj.GetComponentInChildren<ParticleSystem> ();

		base.Start ();
	}

	public void SetEffType(int EffType,bool isWeapon,bool IsAtk=false)
	{
		// Weapon type 12 destroys this object instead of showing an effect.
		if(isWeapon && EffType == 12)
		{
			Destroy( gameObject );
			return;
		}
		
		// EffType is 1-based, so 3 selects element 2. An out-of-range index falls back to element
		// 0 of the same array, and indexes 9 to 11 switch to hit element 0 when IsAtk is false.
		m_efftype		= (int)EffType-1;
		m_isWeaponEff	= isWeapon;

		if (m_efftype < 0 || m_efftype >= (m_isWeaponEff? m_WeaponEffObj.Length : m_HitEffObj.Length)) {
			m_efftype = 0;	//NULL エフェクトをセット
		}
		
		if(!IsAtk)
		{
			for(int i=0; i<ShotEffID.Length; ++i)
			{
				if(m_efftype == ShotEffID[i])
				{
					m_efftype		=0;
					m_isWeaponEff	=false;
				}
			}
		}
	}
}
