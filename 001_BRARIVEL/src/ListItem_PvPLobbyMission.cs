/*
 * A mission row whose button, found by the GameObject's name, passes this row to Init's callback.
 */
using UnityEngine;

public class ListItem_PvPLobbyMission : UIBase {
    System.Action<ListItem_PvPLobbyMission> m_didTap;

    public void Init(System.Action<ListItem_PvPLobbyMission> didTap){
        m_didTap = didTap;
        EventDelegate.Add (GetScript<UIButton>(name).onClick, new EventDelegate.Callback (DidTapListItem));
    }

    void DidTapListItem(){
        if (m_didTap != null)
            m_didTap (this);
    }
}
