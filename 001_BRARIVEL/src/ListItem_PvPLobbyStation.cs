/*
 * A station row that shows the given name in LabelName and reports this row when its button is
 * tapped.
 */
using UnityEngine;

public class ListItem_PvPLobbyStation : UIBase {

    public UILabel LabelName;

    System.Action<ListItem_PvPLobbyStation> m_didTap;

    public void Init(string name, System.Action<ListItem_PvPLobbyStation> didTap){
        m_didTap = didTap;
        LabelName.text = name;
        // base.name is used because the parameter called name hides the GameObject's name.
        EventDelegate.Add (GetScript<UIButton>(base.name).onClick, new EventDelegate.Callback (DidTapListItem));
    }

    void DidTapListItem(){
        if (m_didTap != null)
            m_didTap (this);
    }
}
