/*
 * A two-choice popup with two set-ups: Init writes a message and wires the right/left buttons,
 * while InitCoopRetry writes a message plus the required and currently held Sephirah and wires the
 * yes/no buttons. Both lead to the same handlers, which run the stored callback when one was given
 * and then destroy the popup.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupYNCoop : UIBase
{
    Action mDidTapYes;
    Action mDidTapNo;
    
    /// <summary>
    /// はい・いいえの2択文言をセットする時に使ってください
    /// </summary>
    /// <param name="msg">文言</param>
    /// <param name="didTapYes">右ボタン</param>
    /// <param name="didTapNo">左ボタン</param>
    public void Init(string msg, Action didTapYes, Action didTapNo)
    {
        mDidTapYes = didTapYes;
        mDidTapNo = didTapNo;

        GetScript<UILabel>("Lab_txt").text = msg;

        // Right maps to yes and left to no.
        EventDelegate.Add(this.GetScript<UIButton>("btn_right").onClick, DidTapYes);
        EventDelegate.Add(this.GetScript<UIButton>("btn_left").onClick, DidTapNo);
    }

    /// <summary>
    /// 必要なセフィラと現在のセフィラを表示する再挑戦確認
    /// </summary>
    /// <param name="msg">文言</param>
    /// <param name="sephirah">必要なセフィラ</param>
    /// <param name="didTapYes"></param>
    /// <param name="didTapNo"></param>
	public void InitCoopRetry(string msg, int sephirah, Action didTapYes, Action didTapNo)
    {
        mDidTapYes = didTapYes;
        mDidTapNo = didTapNo;

        GetScript<UILabel>("Lab_popup").text = msg;
        GetScript<UILabel>("Lab_sefira/Lab_number").text = sephirah.ToString();
        // The held amount is read from the inventory once at set-up and is not refreshed while the
        // popup is open.
        GetScript<UILabel>("Lab_sefira_02/Lab_number").text = BRARIVELApp.InventoryData.Sephirah.ToString();

        EventDelegate.Add(this.GetScript<UIButton>("btn_yes").onClick, DidTapYes);
        EventDelegate.Add(this.GetScript<UIButton>("btn_no").onClick, DidTapNo);
	}

    void PopupClose()
    {
        Destroy(this.gameObject);
    }

    void DidTapYes()
    {
        if (mDidTapYes != null)
        {
            mDidTapYes();
        }
        PopupClose();
    }

    void DidTapNo()
    {
        if (mDidTapNo != null)
        {
            mDidTapNo();
        }
        PopupClose();
    }
}
