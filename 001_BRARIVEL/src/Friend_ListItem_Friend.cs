using static BRARIVEL.Net.ResFriend;

/// <summary>
/// Row for an existing friend: end friendship, message, and open details.
/// </summary>
public class Friend_ListItem_Friend : Friend_ListItem_Base {

	//--------------------------------------------------------------------

	public override void Init( Friend info )
	{
		base.Init( info );

		EventDelegate.Add( GetScript<UIButton>("PGM_change").onClick, DidTapFriendRelease);
	 	EventDelegate.Add( GetScript<UIButton>("PGM_message").onClick, DidTapMessage);
		EventDelegate.Add( GetScript<UIButton>("anime").onClick, DidTapListItem);
	}
}
