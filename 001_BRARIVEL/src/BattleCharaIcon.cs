/*
 * Holds the inspector-assigned parts of a battle character icon: its state variants, defeat
 * animation, texture and effect objects.
 */
using UnityEngine;

public class BattleCharaIcon : MonoBehaviour
{
	public GameObject				m_iconChara;
	public GameObject				m_iconCharaDamage;
	public GameObject				m_iconCharaDying;
	public GameObject				m_iconCharaDefeat;
	public GameObject				m_iconCharaCritical;
	public Animation			m_defeatAnim;
	public UITexture			m_charaTexture;

	public GameObject[] m_charaNormalEffect;
	public GameObject[] m_charaDeathEffect;
}
