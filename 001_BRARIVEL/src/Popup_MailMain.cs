/*
 * Shows one letter's title, date, sender and body from its list row and keeps that row. Reply
 * passes the row to the send callback, and Close destroys the popup.
 */
using BRARIVEL.Net;
using System;
using UnityEngine;

public class Popup_MailMain : UIBase
{
    ListItem_MailMail m_item;
    System.Action<ListItem_MailMail> m_didTapSend;

    public ListItem_MailMail Item { get { return m_item; } }

    public void Init(ListItem_MailMail item, System.Action<ListItem_MailMail> didTapSend)
    {
        EventDelegate.Add(GetScript<UIButton>("Btn_Player Information").onClick, DidTapSenderInfo);
        EventDelegate.Add(GetScript<UIButton>("Btn_Delete").onClick, DidTapDelete);
        EventDelegate.Add(GetScript<UIButton>("Btn_Close").onClick, DidTapClose);

        // When the row reports replyDone, the Reply button is hidden instead of wired.
        if (item.replyDone)
        {
            GetScript<UIButton>("Btn_Reply").gameObject.SetActive(false);
        }
        else
        {
            EventDelegate.Add(GetScript<UIButton>("Btn_Reply").onClick, DidTapReply);
        }

        GetScript<UILabel>("Label_mailpop_title").text = item.letterData.TITLE;
        GetScript<UILabel>("Label_mailpop_day").text = item.letterData.SEND.DATE;
        GetScript<UILabel>("Label_mailpop_name").text = item.letterData.SEND.USER_NAME;
        GetScript<UILabel>("Lab_mail_txt").text = item.letterData.MESSAGE;

        m_item = item;
        m_didTapSend = didTapSend;
    }

    public void DidTapReply()
    {
        // Uses the row stored by Init, so Init must run before Reply can be tapped.
        if (m_didTapSend != null) m_didTapSend.Invoke(Item);
    }

    void DidTapSenderInfo()
    {
    }

    void DidTapClose()
    {
        Destroy(gameObject);
    }

    void DidTapDelete()
    {
    }
}
