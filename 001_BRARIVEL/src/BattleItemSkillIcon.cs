/*
 * Maps an item skill number, offset from cItemSkillOrigin, to its sprite and optional effect icon.
 */
using UnityEngine;

public class BattleItemSkillIcon : BattleSkillIcon
{
	public UISprite		m_ItemSkillSprite;
	public GameObject   m_ItemEff;

	public GameObject[]	m_ItemEffList;

	GameObject IconObj;

	public static readonly int cItemSkillOrigin = 40000;
	public static readonly string cItemSkillSpriteName = "battle_insho_";
	public void SetItemSkillIcon(int SkillNum)
	{
		// E.g. 40003 gives num 3 and sprite "battle_insho_003"; num also indexes m_ItemEffList, so
		// it must lie within that array.
		int num = SkillNum - cItemSkillOrigin;
		string sprName = cItemSkillSpriteName + string.Format("{0:000}", num);

		if (m_ItemSkillSprite != null) {
			m_ItemSkillSprite.spriteName = sprName;
		}

		if ( m_ItemEff != null && m_ItemEffList[num] != null ) {

			// エフェクトアイコン生成
			IconObj = Instantiate(m_ItemEffList[num]) as GameObject;
			IconObj.transform.parent        = m_ItemEff.transform;
			IconObj.transform.localPosition = Vector3.zero;
			IconObj.transform.localScale    = Vector3.one;

			// 属性アイコンを隠す
			m_skillEffectLabel.gameObject.SetActive(false);
		}

	}


}
