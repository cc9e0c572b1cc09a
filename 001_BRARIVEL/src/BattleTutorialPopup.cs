/*
 * Shows the tutorial image for the chosen eTutorialKind, hides the others, and restarts the scale
 * tween from its start on each selection.
 */
using UnityEngine;

public class BattleTutorialPopup : MonoBehaviour {

	public enum eTutorialKind
	{
		eSummon,
		eBattle,
		eWin,
		eChase,

		eMajin,
		eMax
	};

	public UIButton m_btnOK = null;
	public TweenScale m_playTween = null;
	public GameObject[]  m_sprObj = new GameObject[(int)eTutorialKind.eMax];

	public void SetTutorialKind( eTutorialKind kind )
	{
		for( int i=0; i < m_sprObj.Length; i++ )
		{
			if( i == (int)kind )
			{
				m_playTween.ResetToBeginning();
				m_playTween.PlayForward();
				m_sprObj[i].SetActive(true);
			}
			else
			{
				m_sprObj[i].SetActive(false);
			}
		}
	}

}
