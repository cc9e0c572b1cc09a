/*
 * Combo gauge. UpdateGauge sets a target capped at 1, and Update moves the slider toward it at
 * m_addValue per second. When the gauge reaches 1, Update shows the combo button, turns the toggle
 * on and replays every effect tween. UseRengeki empties the gauge and hides the button.
 */
using UnityEngine;

public class BattleUIRengeki : MonoBehaviour {
	/// <summary>
	/// 状態
	/// </summary>
	public enum EState
	{
		eMAX = 0,
		eACTIVE,
	}
	
	//-----------------------------------------
	
	public UISlider m_gauge;
	public GameObject m_rengekiBtn;
	public UIToggle m_rengekiToggle;
	private float m_current;
	private float m_targetVal;
	
	private bool m_bAdd;
	public float m_addValue;
	public GameObject[] m_effList;
	
	//-----------------------------------------
	
	// Use this for initialization
	void Start () {
		m_gauge.value = 0;
		m_current = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bAdd) {
			// For example, with m_addValue 0.5, filling from 0 to 1 takes two seconds; the value
			// snaps to the target on the frame that overshoots.
			m_current += m_addValue * Time.deltaTime;
			if (m_current >= m_targetVal) {
				m_current = m_targetVal;
				m_bAdd = false;
			}
			m_gauge.value = m_current;
			
			if (m_current >= 1f) {
				m_rengekiToggle.value = true;
				m_rengekiBtn.SetActive(true);
	
				// エフェクト
				for(int i=0; i<m_effList.Length; ++i)
				{
					UITweener []tweens= m_effList[i].GetComponents<UITweener>();
					for(int j=0 ; j<tweens.Length ; ++j)
					{
						tweens[j].ResetToBeginning();
						tweens[j].PlayForward();
					}
				}
			}
		}
		// Keyboard shortcuts: Space fills the gauge fully and S uses it.
		if (Input.GetKeyDown(KeyCode.Space)) {
			UpdateGauge(1);
		} 
		else if (Input.GetKeyDown(KeyCode.S)) {
			UseRengeki();
		}
	}
	
	/// <summary>
	/// ゲージを更新
	/// </summary>
	public void UpdateGauge(float value) {
		// The target builds on the current value, not the old target, so a call while filling
		// counts from where the bar is: current 0.4 plus 0.3 gives 0.7, and 0.8 plus 0.5 caps at
		// 1.
		m_targetVal = m_current + value;
		
		if (m_targetVal >= 1) {
			m_targetVal = 1;
		}
		
		m_bAdd = true;
	}
	
	public void OnToggleChange() {
		if (m_rengekiToggle.value) {
			// チェックオン
		}
		else {
			// チェックオフ
		}
	}
	
	
	/// <summary>
	/// 連撃アイコンを使用する
	/// </summary>
	public void UseRengeki() {
		m_targetVal = 0;
		m_current = 0;
		m_gauge.value = 0f;
		m_rengekiBtn.SetActive(false);
	}
	
	/// <summary>
	/// 動いているか
	/// </summary>
	public bool IsRengeki() {
		bool ret = false;
		if (m_rengekiBtn.activeSelf && !m_rengekiToggle.value) {
			ret = true;
		}
		
		return ret;
	}
}
