/*
 * Fills a story selection button from a MissionInfo, setting its background texture, section text
 * and mission name, and keeps the MissionInfo for the caller. The click calls didtap with this
 * button, so the handler reads the chosen mission from MissionInfo.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;
using BradeRel;

/// @file Setup_Story.cs
/// @brief ストーリークリア状況画面クラス
///  
/// ストーリークリア状況画面クラス
/// 
/// @date 2015/9/16
public class Setup_Story_Select_Button:UIBase
{
    /// <summary>
    /// ボタンが押されたことを通知
    /// </summary>
    public void Init(MissionInfo mi, System.Action<Setup_Story_Select_Button> didtap)
    {
		m_missionInfo = mi;
		TextureGetter.GetTexture(mi, GetScript<UITexture>("Setup_Story_Select_Button(Clone)/Background"));
		GetScript<UILabel>("Setup_Story_Select_Button(Clone)/Lab_01").text = mi.SectionString;
		GetScript<UILabel>("Lab_02").text = mi.MissionName;
		// The button is found by this object's own name, and Set replaces any earlier click
		// handler.
		EventDelegate.Set(GetScript<UIButton>(this.name).onClick, () => { didtap(this); });
    }

	private MissionInfo m_missionInfo = null;
	public MissionInfo MissionInfo { get { return m_missionInfo; } }
}
