/*
 * A lobby row for one Photon room. Init stores the index and room, fills the number, title and
 * host labels, and wires the row's button to pass this row to the tap callback.
 */
using UnityEngine;

public class ListItem_PvPLobbyJoinRoom : UIBase {
    public int Index{ get{ return m_index; } }
    public RoomInfo Info{ get{ return m_info; } }

    int m_index;
    RoomInfo m_info;

    System.Action<ListItem_PvPLobbyJoinRoom> m_didTap;

    public void Init(int index, RoomInfo info, System.Action<ListItem_PvPLobbyJoinRoom> didTap){
        m_index = index;
        m_info = info;
        m_didTap = didTap;

        var p = m_info.customProperties;
        // The index is zero-padded to three digits: 7 becomes "No.007", while 1000 prints as
        // "No.1000".
        GetScript<UILabel>("Lab_01_number").text = string.Format("No.{0}", Index.ToString("d3"));
        GetScript<UILabel>("Lab_02_title").text = m_info.name;

        // A label is set only when its key exists, so a room without these properties keeps the
        // prefab's text.
        if(p.ContainsKey (GameDefine.PhotonCustomPropertiesKey.HostName))
            GetScript<UILabel>("Lab_host_name").text = p [GameDefine.PhotonCustomPropertiesKey.HostName].ToString ();
        
        if(p.ContainsKey (GameDefine.PhotonCustomPropertiesKey.HostRank))
            GetScript<UILabel>("Lab_host_rank").text = p [GameDefine.PhotonCustomPropertiesKey.HostRank].ToString ();


        // The button is looked up by this GameObject's own name.
        EventDelegate.Add (GetScript<UIButton>(name).onClick, new EventDelegate.Callback (DidTapListItem));
    }

    void DidTapListItem(){
        if (m_didTap != null)
            m_didTap (this);
    }
}
