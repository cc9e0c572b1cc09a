/*
 * Drives the home screen's top bar. Start fills the player's name, rank, experience and life bars
 * and four inventory counts from the app-wide user and inventory data, then wires the config and
 * purchase buttons. OnNote opens the player info screen and OnSephirah opens the purchase popup.
 * Both stop the scrolling banner first and resume it from the close callback, and the purchase
 * callback re-runs SetStatus so the counts show what was bought. SetStatus and SetNewIconActive
 * share one rule for the badge on the config button: it shows when a partner mission reward is
 * waiting or there are more medal list items than locally recorded achievements.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.Net;
using UnityEngine;

/// <summary>
/// グランドメニュー
/// </summary>
public class GrandMenumanager : UIBase
{
    public UILabel m_name;		//名称;
    public UILabel m_rank_score;	//現階級;
    public UILabel m_rank_next;	//次階級;
    /// <summary>
    /// UISlider values run from 0 to 1, so ExpRate and LifeRate are used as fractions.
    /// </summary>
    public UISlider Bar_rank;
    public UISlider Bar_HP;
    /// <summary>
    /// The four labels show, in order, the Sephirah, Yen, Exploit and ScrapIron counts written by
    /// SetStatus.
    /// </summary>
    public UILabel m_lab01;
    public UILabel m_lab02;
    public UILabel m_lab03;
    public UILabel m_lab04;
    void Start()
    {
        SetStatus();
        // The config button opens the player info screen with the default enter sound.
        EventDelegate.Set(GetScript<UIButton>("ConfigButton").onClick, () => { OnNote(); });
        EventDelegate.Set(GetScript<UIButton>("Btn_Sephirah_buy").onClick, OnSephirah);
    }

    /// <summary>
    /// The flag matters only when at least one Akahuda exists; with none, the event set is hidden
    /// whatever the flag says.
    /// </summary>
    public void SetAkahudaButtonActive(bool flag)
    {
        var aka = Akahuda.GetAllAkahuda();
        if (aka.Count == 0)
        {
            GetScript<Transform>("event_set").gameObject.SetActive(false);
        }
        else
        {
            GetScript<Transform>("event_set").gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Visibility of the event set follows the cached event check, not the count; the conversion
    /// button is hidden first and shown again only when the count is non-zero.
    /// </summary>
    public void SetAkahudaInfo(int akahudaCount)
    {
        GetScript<Transform>("event_set").gameObject.SetActive(NetworkManager.ResponseCache.ACTV.CheckEvent());
        GetScript<UIButton>("Btn_event_conversion").gameObject.SetActive(false);
        // Returning here skips the handler setup below, so a zero count leaves the detail button
        // with whatever handler it had before.
        if (akahudaCount == 0)
        {
            return;
        }
        // The detail button opens the event web page and resumes the banner on close. A message
        // from the page must be an absolute URI for new Uri to accept it, and it is then opened in
        // the external browser.
        EventDelegate.Set(GetScript<UIButton>("Btn_event_detail").onClick, () => {
            WebView.Open(NetworkManager.ResponseCache.URL.GetURL("WEB_EVENT"), () => {
                ScrollBanner.Resume();
            },(msg)=> {
                Application.OpenURL(new Uri(msg).AbsoluteUri);
            });
        });
        GetScript<UIButton>("Btn_event_conversion").gameObject.SetActive(true);
        // EventDelegate.Set replaces any earlier handler, so repeated calls do not stack scene
        // changes.
        EventDelegate.Set(GetScript<UIButton>("Btn_event_conversion").onClick, () => {
            Scenes.Change("majin_exchange", null, false);
        });
    }
    /// <summary>
    /// Passing seflag as false opens the screen without the enter sound; the tutorial point is
    /// updated either way.
    /// </summary>
    public void OnNote(bool seflag = true)
    {
        // The banner stays stopped until the info screen's close callback resumes it and refreshes
        // the home display items.
        ScrollBanner.Stop();
        GameObject Scrren = InstantiatePrefab(null, "PlayerInfo_Screen");
        Scrren.GetComponent<PlayerInfo_Screen>().Init(() => {
            ScrollBanner.Resume();
            Home_Screen.UpdateDisplayItems();
        });
        TutorialController.UpdatePoint("HOME_PLAYER_INFO_TAP");
        if (seflag)
        {
            Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        }
    }

    public void OnSephirah()
    {
        ScrollBanner.Stop();
        // On close, SetStatus re-reads the inventory so that purchased Sephirah shows at once.
        Purchase_Popup.Open(() => {
            SetStatus();
            ScrollBanner.Resume();
        });
        TutorialController.UpdatePoint("HOME_SEPHIRAH_TAP");
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
    }

    public void SetStatus()
    {
        m_name.text = BRARIVELApp.UserData.Name;
        m_rank_next.text = BRARIVELApp.UserData.ExpDiff.ToString();
        m_rank_score.text = BRARIVELApp.UserData.Rank.ToString();

        Bar_rank.value = BRARIVELApp.UserData.ExpRate;
        Bar_HP.value = BRARIVELApp.UserData.LifeRate;

        m_lab01.text = BRARIVELApp.InventoryData.Sephirah.ToString();
        m_lab02.text = BRARIVELApp.InventoryData.Yen.ToString();
        m_lab03.text = BRARIVELApp.InventoryData.Exploit.ToString();
        m_lab04.text = BRARIVELApp.InventoryData.ScrapIron.ToString();

        // The true argument also counts medal items on inactive objects.
        var achieveCN = new List<PlayerInfo_Listitem_kunsho>(Home_Screen.SharedInstance.m_MedalObject.GetComponentsInChildren<PlayerInfo_Listitem_kunsho>(true));
        var aNum = achieveCN.Count;
        // Example: 12 medal items and 10 stored achievement entries give 2, which lights the
        // badge; zero or a negative result does not.
        var newAchievementNum = aNum - BRARIVELApp.LocalAchieveData.GetAchieveCNArray().Length;
        var completedPartnerMission = BRARIVELApp.FriendData.RECIEVE.COUNT > 0;

        GetScript<Transform>("ConfigButton/info_score").gameObject.SetActive(completedPartnerMission || newAchievementNum > 0);

        // The bargain marker may be absent from the hierarchy, hence the null check before
        // toggling it.
        var parent = GetScript<Transform>("Btn_Sephirah_buy/info_icon_set");
        if (parent != null)
        {
            parent.gameObject.SetActive(PurchaseData.IsBargainSale);
        }
    }

    /// <summary>
    /// Uses the same badge rule as SetStatus, but b as false forces the badge off and b as true
    /// applies the plain rule.
    /// </summary>
    public void SetNewIconActive(bool b)
    {
        var achieveCN = new List<PlayerInfo_Listitem_kunsho>(Home_Screen.SharedInstance.m_MedalObject.GetComponentsInChildren<PlayerInfo_Listitem_kunsho>(true));
        var aNum = achieveCN.Count;
        var newAchievementNum = aNum - BRARIVELApp.LocalAchieveData.GetAchieveCNArray().Length;
        var completedPartnerMission = BRARIVELApp.FriendData.RECIEVE.COUNT > 0;

        GetScript<Transform>("ConfigButton/info_score").gameObject.SetActive((completedPartnerMission || newAchievementNum > 0) && b);
    }
}
