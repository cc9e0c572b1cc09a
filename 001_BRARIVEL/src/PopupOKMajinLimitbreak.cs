/*
 * Shows a demon's level cap before and after a limit break. Init searches every child, including
 * inactive ones, to show section "02" and hide "01" and "03", then fills in the two caps. The
 * close button stays disabled until the opening tween, started one second later, completes. The
 * first close tap records a tutorial point, runs the callback and plays the closing tween, which
 * destroys the popup.
 */
using UnityEngine;
using System;
using BRARIVEL;

public class PopupOKMajinLimitbreak : UIBase
{
    private bool bFinish = false;
    private Action m_didTapOk;
    private UITweenController m_tween;

    public void Init(BRARIVEL.DemonData newDemon, DemonData oldDemon, Action didTapOk)
    {
        m_didTapOk = didTapOk;

        // Passing true includes inactive children, so section "02" is found even if the prefab
        // stores it disabled.
        foreach (var trans in GetComponentsInChildren<Transform>(true))
        {
            if (trans.name.Equals("01"))
            {
                trans.gameObject.SetActive(false);
            }
            if (trans.name.Equals("02"))
            {
                trans.gameObject.SetActive(true);
            }
            if (trans.name.Equals("03"))
            {
                trans.gameObject.SetActive(false);
            }
        }

        this.GetScript<UILabel>("label_01").text = oldDemon.LvLimit.ToString();
        this.GetScript<UILabel>("label_03").text = newDemon.LvLimit.ToString();

        // 閉じる
        GetScript<UIButton>("btn_close").isEnabled = false;
        EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, DidTapOk);

        m_tween = gameObject.AddComponent<UITweenController>();
        Invoke("OnStartEvent", 1f);
    }

    private void OnStartEvent()
    {
        m_tween.Play(0, delegate
        {
            GetScript<UIButton>("btn_close").isEnabled = true;
        });
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    private void PopupClose()
    {
        m_tween.Play(1, delegate { Destroy(gameObject); });
    }

    /// <summary>
    /// 閉じるボタンクリック
    /// </summary>
    private void DidTapOk()
    {
        if (bFinish)
        {
            return;
        }
        bFinish = true;

        // This popup reports "POPUP_TAP" to the tutorial, unlike the "POPUP_MAJIN_TAP" of the
        // buildup and evolution popups.
        TutorialController.UpdatePoint("POPUP_TAP");
        if (m_didTapOk != null)
        {
            m_didTapOk();
        }
        PopupClose();
    }
}
