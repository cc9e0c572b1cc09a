/*
 * One row of the letter list: Init copies sender, time and title from the letter into labels and
 * stores two callbacks. The row's own button and its reply button call these with the row itself.
 * A check sprite marks the row as read, and other classes set and read it through
 * SetMailCheckActive and GetMailCheckActive.
 */
using BRARIVEL.Net;
using System;
using UnityEngine;

public class ListItem_MailMail : UIBase
{
    public bool replyDone;
    public ResLetter.LetterData letterData;

    System.Action<ListItem_MailMail> m_didTap;
    System.Action<ListItem_MailMail> m_didTapReply;

    public void Init(ResLetter.LetterData data, System.Action<ListItem_MailMail> didTap, Action<ListItem_MailMail> didTapReply)
    {
        letterData = data;
        SetReplyButtonActive(false);
        // The row's main button is looked up by this object's own name.
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapListItem);
        EventDelegate.Add(GetScript<UIButton>("mail_btn_reply").onClick, DidTapReply);

        GetScript<UISprite>("mail_check").gameObject.SetActive(false);

        GetScript<UILabel>("Lab_sender_name").text = data.SEND.USER_NAME;
        GetScript<UILabel>("Lab_send_time").text = data.SEND.DATE;
        GetScript<UILabel>("Lab_mail_title").text = data.TITLE;

        m_didTap = didTap;
        m_didTapReply = didTapReply;
    }

    public void SetColliderActive(bool flag)
    {
        foreach (BoxCollider box in GetScript<UIButton>(name).gameObject.GetComponents<BoxCollider>())
        {
            box.enabled = flag;
        }
    }

    public void SetMailCheckActive(bool flag)
    {
        GetScript<UISprite>("mail_check").gameObject.SetActive(flag);
    }

    public bool GetMailCheckActive()
    {
        return GetScript<UISprite>("mail_check").gameObject.GetActive();
    }

    public void SetReplyButtonActive(bool flag)
    {
        GetScript<UIButton>("mail_btn_reply").gameObject.SetActive(flag);
        replyDone = true;
    }

    void DidTapListItem()
    {
        // The owner's callback runs before the check mark is shown, so it still sees the previous
        // check state.
        if (m_didTap != null) m_didTap.Invoke(this);
        SetMailCheckActive(true);
    }

    void DidTapReply()
    {
        if (m_didTapReply != null) m_didTapReply.Invoke(this);
        SetReplyButtonActive(false);
    }
}
