/*
 * Builds the letter list from the cached letter response, one row per letter, and handles opening
 * letters. Tapping a row shows its detail popup and, if the letter is unopened, sends an open
 * request; All Read opens every letter after a confirm. After a successful open, the rows' check
 * marks, the All Read button and Screen_Mail's badges are updated. The reply path, from a row or
 * from the detail popup, opens the send popup. Screen_Mail.SharedInstance must exist before Init
 * runs.
 */
using BRARIVEL;
using BRARIVEL.Net;
using System.Collections;
using UnityEngine;

public class View_MailMail : UIBase
{
    public void Init()
    {
        ResLetter letters = NetworkManager.ResponseCache.LETTER;
        int defaultCount = letters.LIST.Length;
        int mailCheckCount = 0;

        for (int i = 0; i < defaultCount; i++)
        {
            GameObject obj = InstantiatePrefab(GetScript<UIGrid>("mail_list_grid").gameObject, "ListItem_MailMail");
            ListItem_MailMail item = obj.GetComponent<ListItem_MailMail>();
            item.Init(letters.LIST[i], this.DidTapItem, DidTapReply);

            // Only the last row's colliders are switched on here; with a single letter both tests
            // pick row zero.
            if (defaultCount == 1 && i == 0) item.SetColliderActive(true);
            if (i == defaultCount - 1) item.SetColliderActive(true);

            item.SetMailCheckActive(letters.LIST[i].OPENED == 1);
            mailCheckCount += letters.LIST[i].OPENED != 1 ? 1 : 0;
        }

        // Shows used slots against the limit, for example 3 letters with a limit of 50 read
        // "3/50".
        GetScript<UILabel>("lab_count").text = defaultCount + "/" + letters.LIMIT;

        Screen_Mail.SharedInstance.SetNotDisplay(defaultCount == 0);

        EventDelegate.Add(GetScript<UIButton>("Btn_allread").onClick, DidTapAllRead);
        GetScript<UIButton>("Btn_allread").isEnabled = mailCheckCount > 0;
    }

    void DidTapAllRead()
    {
        PopupManager.Create<PopupYN>("PopupYN").Init(Localization.Get("MAIL_LETTER_OPEN"), () =>
        {
            StartCoroutine(OpenLetter(0));
        }, null);
    }

    /// <summary>
    /// arg 0 opens every letter; any other value is the ID of one letter.
    /// </summary>
    IEnumerator OpenLetter(int arg = 0)
    {
        LockInputManager.SharedInstance.IsLock = true;
        var coroutine = APIHelper.ReqLetterOpen(arg);
        yield return StartCoroutine(coroutine);
        LockInputManager.SharedInstance.IsLock = false;

        // The request's last yielded value is its success flag; on failure no row changes.
        if (!(bool)coroutine.Current) yield break;

        if (arg == 0)
        {
            // 全て一括チェック
            foreach (Transform t in GetScript<UIGrid>("mail_list_grid").gameObject.transform)
            {
                if (t.gameObject.GetComponent<ListItem_MailMail>() != null)
                {
                    ListItem_MailMail mail = t.gameObject.GetComponent<ListItem_MailMail>();
                    mail.SetMailCheckActive(true);
                }
            }
            GetScript<UIButton>("Btn_allread").isEnabled = false;
        }
        else
        {
            // 個別チェック
            foreach (Transform t in GetScript<UIGrid>("mail_list_grid").gameObject.transform)
            {
                ListItem_MailMail mail = t.gameObject.GetComponent<ListItem_MailMail>();
                if (mail != null && mail.letterData.ID == arg)
                {
                    mail.SetMailCheckActive(true);
                }
            }

            ResLetter letters = NetworkManager.ResponseCache.LETTER;
            int letterNum = letters.LIST.Length;
            int count = 0;
            foreach (Transform t in GetScript<UIGrid>("mail_list_grid").gameObject.transform)
            {
                if (t.gameObject.GetComponent<ListItem_MailMail>() != null)
                {
                    ListItem_MailMail mail = t.gameObject.GetComponent<ListItem_MailMail>();
                    count += mail.GetMailCheckActive() ? 1 : 0;
                }
            }

            // For example, with 3 rows of which 2 were checked, opening the third makes count 3
            // equal to letterNum, so All Read is disabled.
            if (count == letterNum)
            {
                // 全て開封済なら一括ボタン無効
                GetScript<UIButton>("Btn_allread").isEnabled = false;
            }

            Screen_Mail.SharedInstance.SetNotDisplay(letterNum == 0);
        }

        Screen_Mail.SharedInstance.UpdateView();
    }

    void DidTapItem(ListItem_MailMail item)
    {
        GameObject obj = UpdateView("Popup_MailMain");
        obj.GetComponent<Popup_MailMain>().Init(item, this.DidTapReply);
        // 未開封の場合、開封リクエスト
        if (item.letterData.OPENED != 1)
        {
            // The ID is passed so OpenLetter checks just this row.
            StartCoroutine(OpenLetter(item.letterData.ID));
        }
    }

    public void DidTapReply(ListItem_MailMail item)
    {
        GameObject obj = UpdateView("Popup_MailSend");
        obj.GetComponent<Popup_MailSend>().Init(item);
    }
}
