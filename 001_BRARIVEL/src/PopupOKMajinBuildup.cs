/*
 * Shows a before-and-after stat comparison for a demon after an upgrade. Init fills each stat's
 * new value and signed difference, disables the close button and schedules OnStartEvent one second
 * later. The tween OnStartEvent plays re-enables the button when it finishes. Tapping close runs
 * the callback once, guarded by bFinish, then plays the closing tween and destroys the object when
 * that ends.
 */
using System;
using UnityEngine;

public class PopupOKMajinBuildup : UIBase
{
	private bool bFinish = false;
	private Action m_didTapOk;
	private UITweenController m_tween;
	private PopupOKMajin m_color;

	private void Awake()
	{
		// Awake runs when the prefab is instantiated, so m_color is ready before Init reads its
		// colours.
		m_color = gameObject.GetComponent<PopupOKMajin>();
		if (m_color == null) {
			m_color = gameObject.AddComponent<PopupOKMajin>();
		}
	}

	public void Init(string msg, BRARIVEL.DemonData newMajin, BRARIVEL.DemonData prevMajin, Action didTapOk)
	{
		this.GetScript<Transform>("01").gameObject.SetActive(true);
		this.GetScript<UILabel>("Lab_popup").text = msg;
		
		m_didTapOk = didTapOk;
		
		// レベル
		this.GetScript<UILabel>("Lab_Lv01").text = prevMajin.LevelText;
		this.GetScript<UILabel>("Lab_Lv02").text = newMajin.LevelText;
		// レベル増えてたら色付き
		if (prevMajin.Level != newMajin.Level) {
			this.GetScript<UILabel>("Lab_Lv02").color = m_color.ColorLevel;
			this.GetScript<UILabel>("Lab_Lv02").effectColor = m_color.ColorLevelEffect;
		}

		// HP
		this.GetScript<UILabel>("PGM_hp-").gameObject.SetActive(false);
		int dif = LabelSetDifferenceParam("PGM_hp+", newMajin.HP, prevMajin.HP);
		SetParamValue("PGM_hp", newMajin.HP, dif);
		
		// 防御力
		this.GetScript<UILabel>("PGM_immunity-").gameObject.SetActive(false);
		dif = LabelSetDifferenceParam("PGM_immunity+", newMajin.Immunity, prevMajin.Immunity);
		SetParamValue("PGM_immunity", newMajin.Immunity, dif);
		
		// 守備力
		this.GetScript<UILabel>("PGM_defense-").gameObject.SetActive(false);
		dif = LabelSetDifferenceParam("PGM_defense+", newMajin.Armor, prevMajin.Armor);
		SetParamValue("PGM_defense", newMajin.Armor, dif);

		// 移動力
		this.GetScript<UILabel>("PGM_mobility-").gameObject.SetActive(false);
		dif = LabelSetDifferenceParam("PGM_mobility+", newMajin.MoveRange, prevMajin.MoveRange);
		SetParamValue("PGM_mobility", newMajin.MoveRange, dif);

		// 攻撃力
		this.GetScript<UILabel>("PGM_attack-").gameObject.SetActive(false);
		dif = LabelSetDifferenceParam("PGM_attack+", newMajin.Power, prevMajin.Power);
		SetParamValue("PGM_attack", newMajin.Power, dif);

		// 移動速度
		this.GetScript<UILabel>("PGM_speed-").gameObject.SetActive(false);
		dif = LabelSetDifferenceParam("PGM_speed+", newMajin.Speed, prevMajin.Speed);
		SetParamValue("PGM_speed", newMajin.Speed, dif);

		// 閉じる
		GetScript<UIButton>("btn_close").isEnabled = false;
		EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, DidTapOk );

		m_tween = gameObject.AddComponent<UITweenController>();
		// Invoke calls the method by name, so renaming OnStartEvent would leave the close button
		// disabled with no error.
		Invoke("OnStartEvent", 1f);
	}

	private void OnStartEvent()
	{
		m_tween.Play(0, delegate {
			GetScript<UIButton>("btn_close").isEnabled = true;
		});
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void PopupClose()
	{
		m_tween.Play(1, delegate{ Destroy(gameObject); } );
	}
	
	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	private void DidTapOk()
	{
		// Ignores repeat taps while the closing tween plays.
		if (bFinish) {
			return;
		}
		bFinish = true;
		TutorialController.UpdatePoint( "POPUP_MAJIN_TAP" );
		if(m_didTapOk != null) {
			m_didTapOk();
		}
		PopupClose();
	}

	private int LabelSetDifferenceParam(string name, int param0, int param1)
	{
		// New minus previous. For example, HP 120 against 100 gives 20, shown as "( +20)" in the
		// gain colour. A difference of -5 shows "(  -5)" in red, and 0 clears the text.
		int dif = param0 - param1;
		
		if(dif == 0)
		{
			this.GetScript<UILabel>(name).text = string.Empty;
		}
		else if(dif > 0)
		{
			this.GetScript<UILabel>(name).text = string.Format("({0, 4})", dif.ToString("+0;-0"));
			this.GetScript<UILabel>(name).color = new Color32(22, 145, 140, 255);
		}
		else if(dif < 0)
		{
			this.GetScript<UILabel>(name).text = string.Format("({0, 4})", dif.ToString("+0;-0"));
			this.GetScript<UILabel>(name).color = new Color32(239, 0, 0, 255);
		}
		
		return dif;
	}
	
	private void SetParamValue(string name, int param, int difParam)
	{
		UILabel o = this.GetScript<UILabel>(name);
		o.text = param.ToString();
		// The value label takes ColorStatus only when the stat changed.
		if(difParam != 0) 
			o.color = m_color.ColorStatus;
	}
}
