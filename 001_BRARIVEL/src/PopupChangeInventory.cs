/*
 * Yes/no confirmation with an optional title, an optional warning line and a table of rows added
 * through AddItem after Init. Either button reports the POPUP_TAP tutorial point, runs its
 * callback if one was given, and destroys the popup.
 */
using UnityEngine;
using System;


public class PopupChangeInventory : UIBase
{
	Action m_didTapYes;
	Action m_didTapNo;
	
	public string WarningLabel
	{
		set
		{
			GetScript<UILabel>( "warning" ).gameObject.SetActive( true );
			GetScript<UILabel>( "warning" ).text = value;
		}
	}
	
	public void Init( string msg, Action didTapYes, Action didTapNo )
	{
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		
		// A null message keeps the title already set in the prefab.
		if ( msg != null )
		{
			GetScript<UILabel>( "PGM_title" ).text = msg;
		}
		
		EventDelegate.Add( GetScript<UIButton>( "PGM_yes" ).onClick, DidTapYes );
		EventDelegate.Add( GetScript<UIButton>( "PGM_no" ).onClick, DidTapNo );
	}
	
	/// <summary>
	/// アイテム追加
	/// </summary>
	public void AddItem( string name, int value0, int value1 )
	{
		GameObject grid = InstantiatePrefab( GetScript<UITable>( "PGM_table" ).gameObject, Resources.Load( "Popup/PopupChangeInventory_ListItem" ) as GameObject );
		grid.AddComponent<PopupChangeInventory_ListItem>().Init( name, value0, value1 );
	}
	
	void PopupClose()
	{
		GameObject.Destroy( gameObject );
	}
	
	void DidTapYes()
	{
		TutorialController.UpdatePoint( "POPUP_TAP" );
		
		if ( m_didTapYes != null ) m_didTapYes();
		PopupClose();
	}
	
	void DidTapNo()
	{
		TutorialController.UpdatePoint( "POPUP_TAP" );
		if ( m_didTapNo != null ) m_didTapNo();
		PopupClose();
	}
}
