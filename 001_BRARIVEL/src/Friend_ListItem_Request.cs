using System;
using static BRARIVEL.Net.ResFriend;

/// <summary>
/// Row for a sent request. Only the retract button is wired, so tapping the row body opens nothing.
/// </summary>
public class Friend_ListItem_Request : Friend_ListItem_Base {
	//--------------------------------------------------------------------

	public void Init( Friend info, Action<Friend> didTapRetract = null )
	{
		base.Init( info );

		// A non-null callback is added in addition to any handler the caller subscribes
		// afterwards, so both run on retract.
		if( didTapRetract != null ){
			OnFriendRetractEvent += didTapRetract;
		}
		EventDelegate.Add( GetScript<UIButton>("PGM_retract").onClick, DidTapFriendRetract);
	}
}
