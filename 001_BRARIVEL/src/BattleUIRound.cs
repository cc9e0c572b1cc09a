/*
 * Plays the round-number intro. PlayInAnim restarts the object and its tweens, shows the round as
 * two digit sprites and plays a sound, and IsPlaying reports whether the tween is still enabled.
 */
using UnityEngine;

public class BattleUIRound : MonoBehaviour {
	public UISprite m_sprScore1;
	public UISprite m_sprScore10;
	
	
	public UITweener	m_tween;
	public AnimationController	m_animCtrl;
	
	public UITweenReset m_reset;
	
	#region Debug
	
	public bool m_dbgPlay;
	
	#endregion
	const string cRoundScoreName = "2d_score_";
	
	void Update() {
		if (m_dbgPlay) {
			PlayInAnim(25);
			m_dbgPlay = false;
		}
	}
	
	public void PlayInAnim(int roundNum) {
		if(m_sprScore1 == null || m_sprScore10 == null) {
			return;
		}
		
		// Toggling inactive then active runs OnDisable and OnEnable on its components before the
		// tweens are rewound.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		
		m_reset.ResetTweenForward();
		
		// Round 25 gives sprites 2d_score_5 and 2d_score_2; a round of 100 or more gives a tens
		// value above 9.
		int lowerVal = roundNum % 10;
		int upperVal = roundNum / 10;
		
		m_sprScore1.spriteName = cRoundScoreName + lowerVal;
		m_sprScore10.spriteName = cRoundScoreName + upperVal;
		
		Sound_Manager.SE.PlaySE(ESEKind.ePHASE_START);
	}
	
	public bool IsPlaying() {
		return m_tween.isActiveAndEnabled;
	}
	
	public void SetInActive() {
		gameObject.SetActive(false);
	}
}
