/*
 * Shows a skip button that runs the caller's action, and a label showing the remaining count.
 */
using UnityEngine;
using System;

using BRARIVEL;

using Random = UnityEngine.Random;

// イベントガチャスキップ表示

public class Gacha_View_EventSkip : UIBase
{
	/// <summary>スキップ時の動作</summary>
	Action m_didTap;
	
	/// <summary>初期化</summary>
	public void Init(Action didTap)
	{
		m_didTap = didTap;
		
		// スキップ
		EventDelegate.Add(GetScript<UIButton>("Btn_skip").onClick, DidTapSkip);
	}
	
	// 回数更新
	public void UpdateCount(int now, int max)
	{
		// Written as now/max, for example 3/10.
		GetScript<UILabel>("remain_times").text = string.Format("{0}/{1}", now, max);
	}
	
	// スキップ
	void DidTapSkip()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		
		if(m_didTap != null)
		{
			m_didTap();
		}
	}
}
