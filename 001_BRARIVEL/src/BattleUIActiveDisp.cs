/*
 * Switches between two icons for a passive or active state: entry 0 shows passive and entry 1
 * shows active. Start sets passive.
 */
using UnityEngine;

public class BattleUIActiveDisp : MonoBehaviour {

	public enum EActiveIcon{
		ePASSIVE = 0,
		eACTIVE = 1,
	};

	public UISprite[] m_activeIcon;

    // Use this for initialization
    void Start () {
		SetActiveIconState(EActiveIcon.ePASSIVE);
	}

	public void SetActiveIconState( EActiveIcon state )
	{
		switch( state )
		{
			case EActiveIcon.ePASSIVE:
				m_activeIcon[0].gameObject.SetActive(true);
				m_activeIcon[1].gameObject.SetActive(false);
				break;
			case EActiveIcon.eACTIVE:
				m_activeIcon[0].gameObject.SetActive(false);
				m_activeIcon[1].gameObject.SetActive(true);
				break;
		}
	}
}
