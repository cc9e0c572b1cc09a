/*
 * Lists one listitem_event_mission row per EventAchieveData in the given MissionInfo. Closing
 * plays a sound, runs the callback, clears the grid's rows and destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupEventMission : UIBase 
{
	Action m_didTapClose;

	public void Init( MissionInfo mi, Action didTapClose )
	{
		m_didTapClose = didTapClose;

		//閉じるボタン
		EventDelegate.Add( GetScript<UIButton>( "PGM_close" ).onClick, this.DidTapClose );

		//情報の表示
		List< EventAchieveData > dataList = mi.EventAchieveDataList;
		foreach ( EventAchieveData data in dataList )
		{
			GameObject go = InstantiatePrefab( GetScript<Transform>( "PGM_grid" ).gameObject, "listitem_event_mission" );
			go.GetComponent< listitem_event_mission >().Init( data );
		}
	}

	private void PopupClose()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eSYSTEM_CLOSE );
		if ( m_didTapClose != null ) m_didTapClose();
		ClearChildren( GetScript<Transform>( "PGM_grid" ).gameObject );
		GameObject.Destroy( gameObject );
	}

	void DidTapClose()
	{
		PopupClose();
	}
}
