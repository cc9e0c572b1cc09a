/*
 * A two-tab create-room view. Init wires the tab buttons and opens tab 0, and UpdateView(int)
 * shows the matching sub-view without animation.
 */
using UnityEngine;

public class View_PvPLobbyCreateRoom : UIBase {

	public View_PvPLobbyCreateRoom(){
	}

	public void Init(){
		EventDelegate.Add (GetScript<UIButton>("Btn_teito").onClick, new EventDelegate.Callback (DidTapTeito));
		EventDelegate.Add (GetScript<UIButton>("Btn_manshu").onClick, new EventDelegate.Callback (DidTapManshu));
		UpdateView (0);
	}

	void UpdateView(int id){
		string[] tabNames = new string[]{
			"View_PvPLobbyCreateRoomTeito",
			"View_PvPLobbyCreateRoomManshu",
		};

		// An id other than 0 or 1 throws IndexOutOfRangeException.
		UpdateView (tabNames [id], AnimeType.NONE);
	}

	void DidTapTeito(){
		UpdateView (0);
	}
	
	void DidTapManshu(){
		UpdateView (1);
	}
}
