using UnityEngine;
using System;
using BRARIVEL.Net;
using static BRARIVEL.Net.ResFriend;
using BRARIVEL.Net.Classes.Friend;

/// <summary>
/// Base for one row of the friend list. It keeps the Friend it was built from and turns button taps
/// into events that carry that Friend, so the screen decides what each tap does.
/// </summary>
public class Friend_ListItem_Base : UIBase {
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	// info
	//--------------------------------------------------------------------
	private Friend m_info = null;
	public Friend FriendInfo { get { return( m_info ); }}

	private UIGrid m_grid;

	private bool m_bHistory = false;

	//--------------------------------------------------------------------
	// life cycle
	//--------------------------------------------------------------------
	void Awake()	
	{
		// Each row gets its own UIPanel so that Friend_Screen_Top.FixedUpdate can give every row a
		// panel depth of its own after sorting.
		gameObject.AddComponent<UIPanel>();
	}

	/// <summary>
	/// Fills the shared labels. Subclasses call this first and then wire their own buttons, which
	/// each prefab must provide under the names used.
	/// </summary>
	public virtual void Init( Friend info )
	{
		m_info = info;

		GetScript<UILabel>("PGM_user_name").text = info.NAME;
		GetScript<UILabel>("PGM_user_rank").text = info.RANK.ToString();
		GetScript<UILabel>("PGM_icon_count").text = info.TAC_RANK.ToString();
		GetScript<UILabel>("PGM_comment").text = info.STATUS.ONE_WORD;
		GetScript<UILabel>("PGM_last_login_date").text = info.STATUS.GetLastLoginFromText();
	}

	public void ShowHistory()
	{
		// Guard so that repeated taps send only one history request. The flag is cleared only on
		// error, so after a success this row never sends the request again.
		if( m_bHistory == true ){
			return;
		}
		m_bHistory = true;

		User user = new User();
		user.USER_ID = m_info.ID;

		ReqFriendShowHistory req = new ReqFriendShowHistory();
		req.LIST = new User[]{ user };
		req.OnFinishEvent += ( bool bError ) => {
			if( bError == true ){
				m_bHistory = false;
				return;
			}
		};

		NetworkManager.ConnectBy( req );
	}

	//--------------------------------------------------------------------
	// action
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	// ユーザーON/OFF
	//--------------------------------------------------------------------
	public void DidTapChange ()
	{
		// Only CORRELATION 1 and 3 send a request here. Any other value does nothing.
		if( m_info.CORRELATION == 1 ){
			ReqFriendRefuse req = new ReqFriendRefuse();
			req.TARGET = new int[]{ m_info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if( bError == true ){ return; }
			};
			NetworkManager.ConnectBy ( req );
		} else if( m_info.CORRELATION == 3 ){
			ReqFriendHandShake req = new ReqFriendHandShake();
			req.TARGET = new int[]{ m_info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if( bError == true ){ return; }
			};
			NetworkManager.ConnectBy ( req );
		}
	}

	/// <summary>
	/// Raised with the row's Friend. With no subscriber the tap is ignored, and every DidTap method
	/// below works the same way.
	/// </summary>
	public event Action<Friend> OnListItemEvent;

	public void DidTapListItem()
	{
		if( OnListItemEvent != null ){
			OnListItemEvent( m_info );
		}
	}

	//--------------------------------------------------------------------

	public event Action<Friend> OnSendMessageEvent;

	public void DidTapMessage()
	{
		if( OnSendMessageEvent != null ){
			OnSendMessageEvent( m_info );
		}
	}

	public event Action<Friend> OnFriendApplyEvent;

	public void DidTapFriendApply()
	{
		if( OnFriendApplyEvent != null ){
			OnFriendApplyEvent( m_info );
		}
	}

	public event Action<Friend> OnFriendRefuseEvent;

	public void DidTapFriendRefuse()
	{
		if( OnFriendRefuseEvent != null ){
			OnFriendRefuseEvent( m_info );
		}
	}


	public event Action<Friend> OnFriendReleaseEvent;

	public void DidTapFriendRelease()
	{
		if( OnFriendReleaseEvent != null ){
			OnFriendReleaseEvent( m_info );
		}
	}

	public event Action<Friend> OnFriendRetractEvent;

	public void DidTapFriendRetract()
	{
		if( OnFriendRetractEvent != null ){
			OnFriendRetractEvent( m_info );
		}
	}


	//--------------------------------------------------------------------
}
