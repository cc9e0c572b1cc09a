/*
 * Instantiates the login bonus view under the UIRoot child; when that view reports a close, the
 * view is destroyed first and then the caller's close action runs.
 */
using UnityEngine;
using System;

//--------------------------------------------------
// [ログボ/1] ログイン日数でログインボーナス画面表示
//--------------------------------------------------
public class Loginbonus_Screen : UIBase
{
	public void Init(Action didTapClose)
	{
		m_didTapClose = didTapClose;
		loginbonusBase = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Loginbonus_View");
		loginbonusBase.GetComponent<Loginbonus_View>().Init(DidTapClose);
	}

	private Action m_didTapClose;
	private GameObject loginbonusBase;

	private void DidTapClose()
	{
		Destroy(loginbonusBase);
		m_didTapClose();
	}
}
