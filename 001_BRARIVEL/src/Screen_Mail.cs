/*
 * Drives the mail screen: one live instance, reachable through SharedInstance, wires the back
 * button and the two tab buttons. It builds the letter or present view when a tab is chosen and
 * keeps the unread badges in step with the cached present and letter responses. Views call back
 * into it to refresh badges and to show one of its two empty-list panels. GetRequestList hands the
 * present-list and letter-list requests, in that order, to whoever loads the screen.
 */
using System.Collections;
using System.Collections.Generic;

public class Screen_Mail : UIBase
{
    public static Screen_Mail SharedInstance;

    void Awake()
    {
        // A second instance destroys itself so that SharedInstance keeps pointing at the first.
        if (SharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        SharedInstance = this;
    }

    void Start()
    {
        EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
        EventDelegate.Add(GetScript<UIButton>("Btn_tab_mail").onClick, DidTapMailTap);
        EventDelegate.Add(GetScript<UIButton>("Btn_tab_present").onClick, DidTapPresentTap);

        GetScript<UnityEngine.Transform>("PGM_select_list").gameObject.SetActive(true);
        GetScript<UnityEngine.Transform>("PGM_not_display").gameObject.SetActive(false);
        GetScript<UnityEngine.Transform>("PGM_not_display_parcel").gameObject.SetActive(false);

        UpdateView();

        MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
    }

    void DidTapBack()
    {
        Scenes.Change(ESceneID.eHOME);
        // キャンセル音再生
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
    }

    void DidTapMailTap()
    {
        // Nothing is rebuilt when the mail tab's toggle already reads true.
        if (GetScript<UIToggle>("Btn_tab_mail").value) return;

        UpdateView_MailMail();
        GetScript<UnityEngine.Transform>("PGM_select_list").gameObject.SetActive(false);
    }

    void DidTapPresentTap()
    {
        if (GetScript<UIToggle>("Btn_tab_present").value) return;

        UpdateView_MailPresent();
        GetScript<UnityEngine.Transform>("PGM_select_list").gameObject.SetActive(false);
    }

    public void UpdateView()
    {
        // Each badge is hidden at zero, yet its label still gets the number; a null cache leaves
        // that badge untouched.
        if (BRARIVEL.Net.NetworkManager.ResponseCache.PRESENT != null)
        {
            GetScript<UISprite>("PGM_present_count").gameObject.SetActive(BRARIVEL.Net.NetworkManager.ResponseCache.PRESENT.COUNT != 0);
            GetScript<UILabel>("PGM_present_count_label").text = BRARIVEL.Net.NetworkManager.ResponseCache.PRESENT.COUNT.ToString();
        }
        if (BRARIVEL.Net.NetworkManager.ResponseCache.LETTER != null)
        {
            GetScript<UISprite>("PGM_mail_count").gameObject.SetActive(BRARIVEL.Net.NetworkManager.ResponseCache.LETTER.CloseLetterCount() != 0);
            GetScript<UILabel>("PGM_mail_count_label").text = BRARIVEL.Net.NetworkManager.ResponseCache.LETTER.CloseLetterCount().ToString();
        }
    }

    public void UpdateView_MailMail()
    {
        // The base-class UpdateView overload returns the view object, whose View_MailMail is then
        // filled from the cache, after which the badges are refreshed.
        var obj = UpdateView("View_MailMail");
        obj.GetComponent<View_MailMail>().Init();
        UpdateView();
    }

    public void UpdateView_MailPresent()
    {
        var obj = UpdateView("View_MailPresent");
        obj.GetComponent<View_MailPresent>().Init();
        UpdateView();
    }

    public void SetNotDisplay(bool flag)
    {
        // The two empty panels never show together: each setter also hides the other one.
        GetScript<UnityEngine.Transform>("PGM_not_display").gameObject.SetActive(flag);
        GetScript<UnityEngine.Transform>("PGM_not_display_parcel").gameObject.SetActive(false);
    }

    public void SetNotDisplayParcel(bool flag)
    {
        GetScript<UnityEngine.Transform>("PGM_not_display_parcel").gameObject.SetActive(flag);
        GetScript<UnityEngine.Transform>("PGM_not_display").gameObject.SetActive(false);
    }

    public static List<IEnumerator> GetRequestList()
    {
        List<IEnumerator> list = new List<IEnumerator>();
        list.Add(APIHelper.ReqPresentList());
        list.Add(APIHelper.ReqLetterList());
        return list;
    }
}
