using UnityEngine;
using System;
using BRARIVEL.Net;

/// <summary>
/// Search tab panel. It shows the player's invite code, takes a code to search for, and shares the
/// invite code.
/// </summary>
public class Friend_View_Apply : UIBase {
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	public event Action<string> OnFriendSearchEvent;
	//--------------------------------------------------------------------

	public UIGrid ApplyListGrid
	{
		get{ return GetScript<UIGrid>("PGM_apply_list"); }
	}

	//--------------------------------------------------------------------

	public void Init()
	{
		// Shows the invite code from the network response cache. The Facebook button uses
		// BRARIVELApp.UserData.InviteCode instead.
		GetScript<UILabel>("PGM_search_code").text = NetworkManager.ResponseCache.USER.INV_CODE;
		GetScript<UILabel>("PGM_input_label").text = Localization.Get("FRIEND_SEARCH_CODE");
		EventDelegate.Add( GetScript<UIInput>("PGM_input").onSubmit, DidSubmit );
		EventDelegate.Add( GetScript<UIButton>("PGM_friend_search").onClick, DidTapFriendSearch );
		EventDelegate.Add( GetScript<UIButton>("PGM_twitter").onClick, DidTapTwitter );
		EventDelegate.Add( GetScript<UIButton>("PGM_facebook").onClick, DidTapFacebook );
	}

	private void DidTapTwitter()
	{
		Twitter.Tweet( string.Format( Localization.Get( "FRIEND_TWITTER_DEFAULT_MESSAGE" ), NetworkManager.ResponseCache.USER.INV_CODE ) );
	}

	private void DidTapFacebook()
	{
		// The invite code is copied to the clipboard before the feed opens, so the player can
		// paste it into the post.
		PasteBoardPlugin.Set( BRARIVELApp.UserData.InviteCode );
		BRARIVEL.Facebook.Feed("http://game-landing.example/lp", null);
	}

	private void DidTapFriendSearch()
	{
		if( OnFriendSearchEvent != null ){
			// Sends the text of PGM_input_label rather than UIInput.value. Whatever the input
			// shows there is what gets searched.
			OnFriendSearchEvent( GetScript<UILabel>("PGM_input_label").text );
		}
	}
	
	private void DidSubmit()
	{
		if( string.IsNullOrEmpty( GetScript<UIInput>("PGM_input").value ) == false ){
		}
	}
	
	//--------------------------------------------------------------------
}
