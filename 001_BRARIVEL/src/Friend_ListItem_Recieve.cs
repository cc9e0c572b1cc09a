using static BRARIVEL.Net.ResFriend;

/// <summary>
/// Row for an incoming request: refuse, accept, and open details.
/// </summary>
public class Friend_ListItem_Recieve : Friend_ListItem_Base {
	//--------------------------------------------------------------------

	public override void Init( Friend info )
	{
		base.Init( info );

		EventDelegate.Add( GetScript<UIButton>("PGM_refuse").onClick, DidTapFriendRefuse);
		EventDelegate.Add( GetScript<UIButton>("PGM_apply").onClick, DidTapFriendApply);
		EventDelegate.Add( GetScript<UIButton>("anime").onClick, DidTapListItem);
	}

}
