/*
 * Shows the fortune bonus banner on the result screen. Init fills its label with the localized
 * text formatted with power, then waits frame by frame until the anime scale tween disables itself
 * before calling the end callback.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 結果画面で使用
/// </summary>
public class BattleResultUranai : UIBase
{

	private System.Action m_actionEnd;
	
	public void Init(string localize, float power, System.Action actionEnd)
	{
		gameObject.SetActive(true);
		m_actionEnd = actionEnd;
		
		UILabel effect = GetScript<UILabel>("PGM_kouka");
		effect.text = String.Format(Localization.Get(localize), power);
		StartCoroutine(OnDispUranai());
	}


	private IEnumerator OnDispUranai()
	{
		TweenScale uranai = this.GetScript<TweenScale>("anime");
		while (uranai.enabled)
		{
			yield return null;
		}

		if (m_actionEnd != null)
		{
			m_actionEnd();
		}
	}
}
