using UnityEngine;
using BRARIVEL.Net;

/// <summary>
/// Result-screen button that sends a friend request to one player of the match, after a yes/no
/// check. A request that went through disables the button.
/// </summary>
public class Multiplay_FriendRequestBtn : MonoBehaviour
{
	private int m_userID;
	private string m_codeName;

	public void Init(int userID, string codeName)
	{
		m_userID = userID;
		m_codeName = codeName;
		GetComponent<UIButton>().isEnabled = true;
		EventDelegate.Set(GetComponent<UIButton>().onClick, DidTapRequest);
	}

	private void DidTapRequest()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		PopupManager.Create<PopupYN>("PopupYN").Init(m_codeName + "\n" + Localization.Get("FRIEND_REQUEST_CHECK"), () => {
			ReqFriendRequest req = new ReqFriendRequest();
			req.DIVISION = 1;
			req.TARGET = new int[]{ m_userID };
			req.OnFinishEvent += (bool bError) => {
				if (bError == true) { return; }
				GetComponent<UIButton>().isEnabled = false;
			};
			NetworkManager.ConnectBy(req);
		});
	}
}
