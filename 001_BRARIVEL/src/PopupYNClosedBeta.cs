/*
 * Shows a terms-agreement popup whose three buttons each forward to a caller callback.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupYNClosedBeta : UIBase
{
    Action mDidTapAgreement;
    Action mDidTapYes;
    Action mDidTapNo;
    
    public void Init(Action didTapAgreement, Action didTapYes, Action didTapNo)
    {
        mDidTapAgreement = didTapAgreement;
        mDidTapYes = didTapYes;
        mDidTapNo = didTapNo;

        EventDelegate.Add(this.GetScript<UIButton>("btn_Terms").onClick, DidTapAgreement); //「利用規約」
        EventDelegate.Add(this.GetScript<UIButton>("btn_yes").onClick, DidTapYes); //「同意する」
        EventDelegate.Add(this.GetScript<UIButton>("btn_no").onClick, DidTapNo); //「同意しない」
    }

    void PopupClose()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The terms button only runs its callback and leaves the popup open, while yes and no run
    /// theirs and then destroy it.
    /// </summary>
    void DidTapAgreement()
    {
        if (mDidTapAgreement != null)
        {
            mDidTapAgreement();
        }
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
