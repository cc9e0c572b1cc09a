/*
 * Fills one present-list row from a present record, builds its reward icon, and reports taps on
 * the row with the row itself.
 */
using BRARIVEL;
using BRARIVEL.Net;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class ListItem_MailPresent : UIBase
{
    public int presentId;
    private System.Action<ListItem_MailPresent> m_didTap;

    public void Init(ResPresent.PresentData pd, System.Action<ListItem_MailPresent> tap)
    {
        presentId = pd.ID;
        GetScript<UILabel>("Lab_item").text = pd.TITLE;
        // Strips rubi markup tags but keeps the text between them, so "<rubi=x>A</rubi>" shows as
        // "A"; Singleline lets a tag span lines.
        GetScript<UILabel>("Lab_explanation").text = Regex.Replace(pd.MESSAGE, @"<rubi=+.*?>|</rubi>", string.Empty, RegexOptions.Singleline);
        CultureInfo ci = CultureInfo.InvariantCulture;
        // The offset is dropped and the clock time is shown as given; a date that cannot be parsed
        // throws.
        GetScript<UILabel>("Lab_date").text = DateTimeOffset.Parse(pd.PRESENT_DATE).DateTime.ToString("yyyy'.'MM'/'dd'.'HH:mm", ci);

        RewardData data = RewardData.Create(pd.CONTAINER);
        CommonIcon icon = CommonIcon.CreateIcon(GetScript<Transform>("haichi__common_get_item"), data);
        icon.DispFlagOFF(CommonIcon.DispFlag.Custody);

        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapListItem);

        m_didTap = tap;
    }

    void DidTapListItem()
    {
        if (m_didTap != null) m_didTap.Invoke(this);
    }
}
