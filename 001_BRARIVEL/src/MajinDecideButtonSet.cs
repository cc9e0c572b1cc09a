/*
 * Shows one of two buttons, select or enter, according to the mode, and routes a click on either
 * to the single callback given to Init. SetMode shows the mode's button disabled with a dark grey
 * label, and IsEnabled later turns on or off whichever button the current mode shows.
 */
using UnityEngine;
using System;

public class MajinDecideButtonSet : MonoBehaviour
{

	public enum Mode
	{
		Select,	
		Enter,	
	}
	
	[SerializeField] UIButton enterButton;
	[SerializeField] UIButton selectButton;

	Action onTapButton;
	Mode currentMode;
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Mode mode, Action onTapButtonDelegate)
	{
		onTapButton = onTapButtonDelegate;
		
		// ボタンに処理をセット
		EventDelegate.Add(enterButton.onClick, 	new EventDelegate.Callback(OnTapButton));
		EventDelegate.Add(selectButton.onClick, new EventDelegate.Callback(OnTapButton));
		
		
		
		SetMode(mode);
	}
	
	
	/// <summary>
	/// ボタンの状態をセット
	/// </summary>
	public void SetMode(Mode mode)
	{
		currentMode = mode;

		if (mode == Mode.Select) {
			enterButton.gameObject.SetActive(false);
			selectButton.gameObject.SetActive(true);
			SetButtonEnable(selectButton, false);
			
		} else {
			enterButton.gameObject.SetActive(true);
			SetButtonEnable(enterButton, false);
			selectButton.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// ボタンの有効、無効切り替え
	/// </summary>
	private void SetButtonEnable(UIButton btn, bool flag)
	{
		// The button must have a UILabel child; flag false greys it to 0.3 in each channel and
		// flag true restores white.
		btn.isEnabled = flag;
		
		var label = btn.GetComponentInChildren<UILabel>();
		label.color = flag ? Color.white : new Color(0.3f, 0.3f, 0.3f);
	}
	
	
	/// <summary>
	/// ボタンタップ時
	/// </summary>
	private void OnTapButton()
	{
		if (onTapButton != null) {
			onTapButton();
		}
	}
	
	public bool IsEnabled {
		set {
			// 選択
			if (currentMode == Mode.Select) {
				SetButtonEnable(selectButton, value);
				
				// 入場
			} else {
				SetButtonEnable(enterButton, value);
			}
		}
	}
}
