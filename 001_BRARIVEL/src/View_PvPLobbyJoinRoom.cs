/*
 * Lists the lobby's rooms. UpdateList replaces the rows with one per room, and tapping a row joins
 * that room by name through the shared PhotonLobby. Reload rebuilds the list, and Create switches
 * to the create-room view.
 */
using UnityEngine;

public class View_PvPLobbyJoinRoom : UIBase {
    public View_PvPLobbyJoinRoom(){
    }

    public void Init(){
        EventDelegate.Add (GetScript<UIButton>("Btn_reload").onClick, new EventDelegate.Callback (DidTapReload));
        EventDelegate.Add (GetScript<UIButton>("Btn_search").onClick, new EventDelegate.Callback (DidTapSearch));
        EventDelegate.Add (GetScript<UIButton>("Btn_create").onClick, new EventDelegate.Callback (DidTapCreate));

        UpdateList ();
    }

    void UpdateList(){
        // Old rows are removed first so that a reload does not stack duplicates.
        RemoveItems<ListItem_PvPLobbyJoinRoom> ();

        foreach (var roomInfo in Screen_PvPLobby.PhotonLobby.GetRoomList ()) {
            GameObject item = InstantiatePrefab (GetScript<UIGrid>("Grid").gameObject, "ListItem_PvPLobbyJoinRoom");
            item.AddComponent<ListItem_PvPLobbyJoinRoom>().Init(0, roomInfo, (ListItem_PvPLobbyJoinRoom roomItem)=>{
                Screen_PvPLobby.PhotonLobby.JoinRoom(roomItem.Info.name);
            });
        }

        // Asks the grid to lay out the newly added rows again.
        GetScript<UIGrid>("Grid").repositionNow = true;
    }




    void DidTapReload(){
        UpdateList ();
    }

    void DidTapSearch(){        
    }

    void DidTapCreate(){
        Screen_PvPLobby.SharedInstance.UpdateView_PvPLobbyCreateRoom ();
    }
}
