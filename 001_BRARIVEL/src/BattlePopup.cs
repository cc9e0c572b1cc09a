/*
 * Shows a message popup: Open activates it, sets the text, plays the enter sound and restarts its
 * tween, and pressing OK plays the same sound.
 */
using UnityEngine;

public class BattlePopup : MonoBehaviour
{
	public UILabel			m_labText;
	public UIButton			m_btnOK;
	public UITweenReset		m_reset;

	void Start()
	{
		// 「OK」ボタン押下
		EventDelegate.Add(m_btnOK.onClick, delegate() {
			Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		});
	}

	public void Open( string text )
	{
		gameObject.SetActive(true);
		m_labText.text = text;
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		m_reset.ResetTweenForward();
	}
}
