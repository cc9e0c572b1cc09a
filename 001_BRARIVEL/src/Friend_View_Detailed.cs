/*
 * Shows one friend's profile in a detail popup and turns its buttons into events that carry that
 * friend. Init fills the labels from the Friend and from the cached war-record list. It then
 * activates one button panel chosen by CORRELATION and binds that panel's buttons. Each tap
 * handler forwards the stored m_info to whoever subscribed, and the close button destroys the
 * popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BRARIVEL.Net;
using static BRARIVEL.Net.ResFriend;

public class Friend_View_Detailed : UIBase
{
	public event Action<Friend> OnSendMessageEvent;
	public event Action<Friend> OnFriendApplyEvent;
	public event Action<Friend> OnFriendRefuseEvent;
	public event Action<Friend> OnFriendReleaseEvent;
	public event Action<Friend> OnFriendRequestEvent;
	public event Action OnChangeStateEvent;
		
	/// <summary>
	/// Set by Init and passed to each Friend event, so Init must run before any button handler
	/// fires.
	/// </summary>
	private Friend m_info;

	public void Init(Friend info)
	{
		m_info = info;

		GetScript<UILabel>("PGM_user_name").text			= info.NAME;
		GetScript<UILabel>("PGM_user_rank").text			= info.RANK.ToString();
		GetScript<UILabel>("PGM_icon_count").text			= info.TAC_RANK.ToString();
		GetScript<UILabel>("PGM_comment").text				= info.STATUS.ONE_WORD;
		GetScript<UILabel>("PGM_search_code").text			= info.INV_CODE;
		GetScript<UILabel>("PGM_last_login_date").text		= info.STATUS.GetLastLoginFromText();
		
		// 対戦成績
		ResFriendWarRecord.List recordList = NetworkManager.ResponseCache.FRIEND_WAR_RECORD.GetListDataFromUserID(info.ID);
		// With no cached records for this user, the record labels keep whatever text they already
		// had.
		if(recordList != null)
		{
			int[] keys = new int[]{ 10001, 10002, 10003, 10004, 10005, 20001, 20002, 20003 };
			foreach(int key in keys)
			{
				// Each key both names the label and selects the value: key 10001 fills the label
				// "PGM_10001" with GetRecordValue(10001).
				GetScript<UILabel>("PGM_" + key).text = recordList.GetRecordValue(key).ToString();
			}
		}
		
		// ボタンのセット
		if(m_info.CORRELATION == 1)
		{
			// フレンド
			GetScript<Transform>("PGM_state_01_root").gameObject.SetActive(true);
			// Only one of the four panels is activated. A CORRELATION outside 0 to 3 activates
			// none of them and binds only the close button.
			EventDelegate.Add(GetScript<UIButton>("PGM_state_01_00").onClick, DidTapSendMail);
			EventDelegate.Add(GetScript<UIButton>("PGM_state_01_01").onClick, DidTapFriendRelease);
		}
		else if(m_info.CORRELATION == 2)
		{
			GetScript<Transform>("PGM_state_02_root").gameObject.SetActive(true);
			EventDelegate.Add(GetScript<UIButton>("PGM_state_02_00").onClick, DidTapFriendRefuse);
		}
		else if(m_info.CORRELATION == 3)
		{
			GetScript<Transform>("PGM_state_03_root").gameObject.SetActive(true);
			EventDelegate.Add(GetScript<UIButton>("PGM_state_03_00").onClick, DidTapFriendRefuse);
			EventDelegate.Add(GetScript<UIButton>("PGM_state_03_01").onClick, DidTapFriendApply);
		}
		else if(m_info.CORRELATION == 0)
		{
			// 申請なし
			GetScript<Transform>("PGM_state_00_root").gameObject.SetActive(true);
			EventDelegate.Add(GetScript<UIButton>("PGM_state_00_00").onClick, DidTapFriendRequest);
		}
		
		EventDelegate.Add(GetScript<UIButton>("PGM_close").onClick, DidTapClose);
		
	}
	
	void DidTapChangeState()
	{
		if(OnChangeStateEvent != null)
		{
			OnChangeStateEvent();
		}
	}
	
	void DidTapSendMail()
	{
		// The null check is needed because raising an event with no subscribers throws a
		// NullReferenceException; the other handlers follow the same pattern.
		if(OnSendMessageEvent != null)
		{
			OnSendMessageEvent(m_info);
		}
	}
	
	void DidTapFriendRelease()
	{
		if(OnFriendReleaseEvent != null)
		{
			OnFriendReleaseEvent(m_info);
		}
	}
	
	void DidTapFriendRequest()
	{
		if(OnFriendRequestEvent != null)
		{
			OnFriendRequestEvent(m_info);
		}		
	}
	
	public void DidTapFriendApply()
	{
		if(OnFriendApplyEvent != null)
		{
			OnFriendApplyEvent(m_info);
		}
	}
	
	public void DidTapFriendRefuse()
	{
		if(OnFriendRefuseEvent != null)
		{
			OnFriendRefuseEvent(m_info);
		}
	}
	
	void DidTapClose()
	{
		// Closing destroys the whole popup object without raising any event, so listeners are not
		// told about the close.
		Destroy(gameObject);
	}
	
}
