/*
 * Fills one friend list row with the friend's name and rank and, when its change button is tapped,
 * sends a network request about that friend chosen by its CORRELATION value.
 */
using UnityEngine;

using BRARIVEL.Net;

public class Friend_ListItem : UIBase
{
		ResFriend.Friend m_info = null;

		public void Init (ResFriend.Friend info)
		{
				m_info = info;
				GetScript<UILabel> ("PGM_user_name").text = info.NAME;
				GetScript<UILabel> ("PGM_user_rank").text = info.RANK.ToString ();

				EventDelegate.Add (GetScript<UIButton> ("PGM_change").onClick, DidTapChange);
		}

		void DidTapChange ()
		{
				// CORRELATION 1 sends a refuse request and 3 a handshake, both targeting this
				// friend's ID; other values send nothing. Init must run first so m_info is set.
				if (m_info.CORRELATION == 1) {
						ReqFriendRefuse req = new ReqFriendRefuse ();
						req.TARGET = new int[] {m_info.ID};
						req.OnFinishEvent += (bool bError) => {
								if (bError) {
										return;
								}
						};
						NetworkManager.ConnectBy (req);
				} else if (m_info.CORRELATION == 3) {
						ReqFriendHandShake req = new ReqFriendHandShake ();
						req.TARGET = new int[] {m_info.ID};
						req.OnFinishEvent += (bool bError) => {
								if (bError) {
										return;
								}
						};
						NetworkManager.ConnectBy (req);
				}
		}
}
