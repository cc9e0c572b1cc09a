/*
 * Shows a weapon's details as a two-page book, keeping only one page prefab alive under this
 * object at a time. Init builds page one. For developed weapons it also sets the dictionary
 * screen's BookComponent to two pages and hooks PreTurnPage, which tears down the current page and
 * builds the other once the turn finishes. OpenFlavorText opens straight onto page two, after the
 * book animation when the dictionary screen exists. DidTapClose destroys whichever page exists,
 * hides the view and then calls the caller's callback.
 */
using System;
using BRARIVEL;
using UnityEngine;

public class WeaponDetails_View : UIBase
{
    /// <summary>
    /// Set by the first Awake. Other screens read it to check whether the book is open before
    /// reacting to input.
    /// </summary>
    public static WeaponDetails_View SharedInstance;

    private WeaponData m_weapon;
    private WeaponDetails_View_Page01 page1;
    private WeaponDetails_View_Page02 page2;
    private BookComponent book;
    private Action m_didTapClose;
    /// <summary>
    /// Forwarded to page two's Init. OpenFlavorText overwrites it, and it starts as true.
    /// </summary>
    private bool page2Flag = true;

    private void Awake()
    {
        // A second instance destroys its own object, so SharedInstance keeps pointing at the
        // first.
        if (SharedInstance != null)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }
        SharedInstance = this;
    }

    public void SetBookActive(bool flag)
    {
        this.gameObject.SetActive(flag);
    }

    public bool GetBookActive()
    {
        return this.gameObject.GetActive();
    }

    /// <summary>
    /// Each arrow button shows only when its callback is non-null, and the callbacks are not wired
    /// here. The argument-less calls in Init and OpenFlavorText therefore hide both arrows.
    /// </summary>
    public void SetArrowButton(Action didTapLeft = null, Action didTapRight = null)
    {
        this.GetScript<UIButton>("Btn_left").gameObject.SetActive(didTapLeft != null);
        this.GetScript<UIButton>("Btn_right").gameObject.SetActive(didTapRight != null);
    }

    public void Init(WeaponData weapon, Action didTapClose)
    {
        this.gameObject.SetActive(true);
        this.m_weapon = weapon;
        this.page1 = InstantiatePrefab(this.gameObject, "WeponDetails_View_page01").GetComponent<WeaponDetails_View_Page01>();
        // Close is routed through DidTapClose so the pages are destroyed before the caller's
        // callback runs.
        this.page1.Init(weapon, new Action(this.DidTapClose));
        this.SetArrowButton();
        this.m_didTapClose = didTapClose;

        // Only developed weapons get page turning. EventDelegate.Set replaces any earlier
        // PreTurnPage handler instead of stacking a second one.
        if (weapon.IsDeveloped)
        {
            WeaponDictionaly_Screen.SharedInstance.GetScript<Animation>("GameObject").enabled = true;

            BookComponent bookComponent = WeaponDictionaly_Screen.SharedInstance.BookComponent;
            if (bookComponent != null)
            {
                bookComponent.m_pageMax = 2;
                EventDelegate.Set(bookComponent.PreTurnPageEvent, new EventDelegate.Callback(this.PreTurnPage));
                bookComponent.SetArrow();
            }
        }
    }

    /// <summary>
    /// Input stays locked from the start of the turn until the post-turn callback. Destroying and
    /// nulling page1 first is required, because OnDetailAnimeFinished builds page two only while
    /// page1 is null.
    /// </summary>
    private void PreTurnPage()
    {
        BookComponent bookComponent = WeaponDictionaly_Screen.SharedInstance.BookComponent;
        LockInputManager.SharedInstance.IsLock = true;
        if (this.page1 != null)
        {
            UnityEngine.Object.Destroy(this.page1.gameObject);
            this.page1 = null;
            EventDelegate.Set(bookComponent.PostTurnPageEvent, delegate ()
            {
                this.OnDetailAnimeFinished();
                LockInputManager.SharedInstance.IsLock = false;
            });
            return;
        }
        // The reverse turn runs the same way: page two goes, and OnBackAnimeFinished rebuilds page
        // one.
        if (this.page2 != null)
        {
            UnityEngine.Object.Destroy(this.page2.gameObject);
            this.page2 = null;
            EventDelegate.Set(bookComponent.PostTurnPageEvent, delegate ()
            {
                this.OnBackAnimeFinished();
                LockInputManager.SharedInstance.IsLock = false;
            });
        }
    }

    public void OpenFlavorText(WeaponData w, Action didTapClose, bool flag = true)
    {
        this.m_weapon = w;
        this.page2Flag = flag;
        this.gameObject.SetActive(true);
        this.SetArrowButton();
        this.m_didTapClose = didTapClose;
        if (WeaponDictionaly_Screen.SharedInstance != null)
        {
            WeaponDictionaly_Screen.SharedInstance.PlayBookAnime(new EventDelegate.Callback(this.OnDetailAnimeFinished), AnimationOrTween.Direction.Forward);
        }
        else
        {
            this.OnDetailAnimeFinished();
        }
    }

    /// <summary>
    /// The page1 check keeps page two from being created on top of a live page one.
    /// </summary>
    public void OnDetailAnimeFinished()
    {
        if (this.page1 == null)
        {
            this.page2 = InstantiatePrefab(this.gameObject, "WeaponDetails_View_page02").GetComponent<WeaponDetails_View_Page02>();
            this.page2.Init(this.m_weapon, new Action(this.DidTapClose), this.page2Flag);
        }
    }

    /// <summary>
    /// Creates page one only after page two has been removed.
    /// </summary>
    private void OnBackAnimeFinished()
    {
        if (this.page2 == null)
        {
            this.page1 = InstantiatePrefab(this.gameObject, "WeponDetails_View_page01").GetComponent<WeaponDetails_View_Page01>();
            this.page1.Init(this.m_weapon, new Action(this.DidTapClose));
        }
    }

    /// <summary>
    /// Both pages are checked because either one may be alive, depending on the last turn.
    /// </summary>
    private void DidTapClose()
    {
        if (this.page1 != null)
        {
            UnityEngine.Object.Destroy(this.page1.gameObject);
        }
        if (this.page2 != null)
        {
            UnityEngine.Object.Destroy(this.page2.gameObject);
        }
        this.gameObject.SetActive(false);
        if (this.m_didTapClose != null)
        {
            m_didTapClose();
        }
    }
}
