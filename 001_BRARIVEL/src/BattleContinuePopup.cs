/*
 * Holds the current, next and lacking Sephira labels of the continue popup.
 */
using UnityEngine;

public class BattleContinuePopup : MonoBehaviour
{
	public UILabel m_curSephira;
	public UILabel m_nextSephira;
	public UILabel m_lackSephira;
}
