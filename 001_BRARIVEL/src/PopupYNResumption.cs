/*
 * Asks whether to resume a mission named in its message, with yes, no and close buttons that each
 * play a sound and destroy the popup.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupYNResumption : UIBase
{
    Action mDidTapYes;
    Action mDidTapNo;


    public void Init(MissionInfo mi, Action didTapYes = null, Action didTapNo = null)
    {
        //  PGM_Lab_missionにはFormatで任意の文字列を一つ受け取る形式になっている
        string strName = GetScript<UILabel>("PGM_Lab_mission").text;
        // The label's own text is the format string, so it must hold exactly one placeholder such
        // as {0}; a higher placeholder index would make string.Format throw.
        GetScript<UILabel>("PGM_Lab_mission").text = string.Format(strName, mi.MissionName);
		
		mDidTapYes = didTapYes;
        mDidTapNo = didTapNo;

        EventDelegate.Add(this.GetScript<UIButton>("btn_yes").onClick, DidTapYes);
       	EventDelegate.Add(this.GetScript<UIButton>("btn_no").onClick, DidTapNo);
        EventDelegate.Add(this.GetScript<UIButton>("PGM_close").onClick, DidTapClose);
	}

    void PopupClose()
    {
        // Every exit passes here, so a yes tap plays the enter sound and then this cancel sound.
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
        Destroy(this.gameObject);
    }

    void DidTapYes()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);

        if (mDidTapYes != null)
        {
            mDidTapYes();
        }
        PopupClose();
    }

    void DidTapNo()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

        if (mDidTapNo != null)
        {
            mDidTapNo();
        }
        PopupClose();
    }

    void DidTapClose()
    {
        // Close runs neither callback, unlike no.
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

        PopupClose();
    }
}
