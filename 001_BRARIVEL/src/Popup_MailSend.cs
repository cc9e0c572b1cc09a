/*
 * Composes a letter: Send posts the typed title and body, and on success confirms with an OK
 * popup. That popup's callback marks the source row checked, hides its reply button and closes
 * this popup.
 */
using BRARIVEL.Net;
using System.Collections;
using UnityEngine;

public class Popup_MailSend : UIBase
{
    ListItem_MailMail m_item;

    public void Init(ListItem_MailMail item)
    {
        EventDelegate.Add(GetScript<UIButton>("Btn_Close").onClick, DidTapClose);
        EventDelegate.Add(GetScript<UIButton>("Btn_Send").onClick, DidTapSend);

        m_item = item;
    }

    void DidTapSend()
    {
        StartCoroutine(SendLetter());
    }

    IEnumerator SendLetter()
    {
        LockInputManager.SharedInstance.IsLock = true;
        var coroutine = APIHelper.ReqLetterSend(GameStateManager.UserData.m_userId, GetScript<UIInput>("Lab_mail_txt").value, GetScript<UIInput>("Label_mailpop_title").value);
        yield return StartCoroutine(coroutine);
        // Input is unlocked before the result is checked, so a failed request still frees input
        // and leaves the popup open.
        LockInputManager.SharedInstance.IsLock = false;

        if (!(bool)coroutine.Current) yield break;

        PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("MAIL_SENT"), () =>
        {
            m_item.SetMailCheckActive(true);
            m_item.SetReplyButtonActive(false);
            Destroy(gameObject);
        }, true);
    }

    void DidTapClose()
    {
        Destroy(gameObject);
    }
}
