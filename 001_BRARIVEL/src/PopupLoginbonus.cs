/*
 * Shows one login bonus reward in one of two prefab sections, each filled from a fixed slot of the
 * user's login bonus list. The chosen Init activates its section, spawns a CommonIcon for the
 * reward, fills the name and count labels and hooks its close button. DidTapOk runs the callback,
 * then destroys the icon and the popup.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupLoginbonus : UIBase
{
	private GameObject m_CommonIcon;
	private System.Action m_didTapOk;  //!< OKボタン押下時のアクション

	/// <summary>
	/// * 返却用 - 三拝のコールバック
	/// </summary>
	public void InitSanpai( Action didTapOk )
	{
		m_didTapOk = didTapOk;

		this.GetScript<Transform>("sanpai_set").gameObject.SetActive( true );
		var parent = this.GetScript<Transform>("sanpai_set/haichi__commonicon_new");
		m_CommonIcon = this.InstantiatePrefab( parent.gameObject, "CommonIcon" );

		// Slot 0 feeds this section, so the list needs at least one entry.
		RewardData data = BRARIVELApp.UserData.Loginbonus[0];
		this.GetScript<UILabel>("sanpai_set/PGM_item_name_new").text = data.Name;
		// Count and unit are separated by a space. For example, 5 with unit "U" gives "5 U".
		this.GetScript<UILabel>("sanpai_set/PGM_item_number_new").text = data.Count.ToString() + " " + data.Unit;

		CommonIcon icon        = m_CommonIcon.GetComponent<CommonIcon>();
		icon.Init( data );

		EventDelegate.Add( this.GetScript<UIButton>("sanpai_set/btn_close_new").onClick, DidTapOk );
	}

	/// <summary>
	/// * 返却用 - 開館ボーナスのコールバック
	/// </summary>
	public void InitKaikin( Action didTapOk )
	{
		m_didTapOk = didTapOk;

		this.GetScript<Transform>("kaikin_set").gameObject.SetActive( true );
		var parent = this.GetScript<Transform>("kaikin_set/haichi__commonicon_new");
		m_CommonIcon = this.InstantiatePrefab( parent.gameObject, "CommonIcon" );

		// Slot 1 feeds this section, so the list needs at least two entries.
		RewardData data = BRARIVELApp.UserData.Loginbonus[1];
		this.GetScript<UILabel>("kaikin_set/PGM_item_name_new").text = data.Name;
		this.GetScript<UILabel>("kaikin_set/PGM_item_number_new").text = data.Count.ToString()+ " " + data.Unit;
		CommonIcon icon        = m_CommonIcon.GetComponent<CommonIcon>();
		icon.Init( data );

		EventDelegate.Add( this.GetScript<UIButton>("kaikin_set/btn_close_new").onClick, DidTapOk );
	}


	private void DidTapOk()
	{
		if( m_didTapOk != null ) 
		{ 
			m_didTapOk(); 
		}
		// Each Init overwrites m_CommonIcon, so only the icon from the latest Init is destroyed
		// here.
		if( m_CommonIcon != null )
			Destroy( m_CommonIcon );
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE);
		Destroy( this.gameObject );
	}
}
