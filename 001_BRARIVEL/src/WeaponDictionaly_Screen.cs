/*
 * Hosts the weapon book screen. The static OpenWeaponDetail and OpenPictureBook instantiate the
 * screen prefab and hand off to instance methods, which place a detail view or dictionary prefab
 * under ScreenRoot. The first live instance registers itself in SharedInstance, and later copies
 * destroy themselves in Awake. Close callbacks are kept in static fields, so each open replaces
 * the previous callback. A detail open plays a page-turn animation and builds the view only when
 * it finishes. m_delete decides whether closing the detail also destroys the screen.
 */
using BRARIVEL;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponDictionaly_Screen : UIBase
{
  public GameObject ScreenRoot;
  public static WeaponDictionaly_Screen SharedInstance;
  private static WeaponData m_weapon;
  private bool m_delete;
  private static Action m_didTapClosePictureBook;
  private static Action m_didTapCloseWeaponDetail;

  /// <summary>
  /// Reads through the static instance rather than this object, so any instance returns the
  /// registered screen's BookComponent, or null when none is registered.
  /// </summary>
  public BookComponent BookComponent
  {
    get
    {
      if (WeaponDictionaly_Screen.SharedInstance == null)
        return null;
      return WeaponDictionaly_Screen.SharedInstance.gameObject.GetComponentInChildren<BookComponent>();
    }
  }

  private void Awake()
  {
    // Destroy takes effect at the end of the frame, so a duplicate made by OpenWeaponDetail or
    // OpenPictureBook still runs the method called on it.
    if (WeaponDictionaly_Screen.SharedInstance != null)
      UnityEngine.Object.Destroy(this.gameObject);
    else
      WeaponDictionaly_Screen.SharedInstance = this;
  }

  public static void OpenWeaponDetail(WeaponData w, Action didTapClose)
  {
    (UnityEngine.Object.Instantiate(Resources.Load("Weapon/Detail/WeaponDictionaly_Screen")) as GameObject).GetComponent<WeaponDictionaly_Screen>().OpenWeaponDetailKari(w, didTapClose, true);
  }

  public static void OpenPictureBook(List<WeaponDictionaryData> dataList, Action didTapClose, Action didTapLeft = null, Action didTapRight = null)
  {
    (UnityEngine.Object.Instantiate(Resources.Load("Weapon/Detail/WeaponDictionaly_Screen")) as GameObject).GetComponent<WeaponDictionaly_Screen>().OpenPictureBookImpl(dataList, didTapClose, didTapLeft, didTapRight);
  }

  public static void Close()
  {
    if (WeaponDictionaly_Screen.SharedInstance == null)
      return;
    UnityEngine.Object.Destroy(WeaponDictionaly_Screen.SharedInstance.gameObject);
    // Cleared at once because Destroy is deferred, and a check later in the same frame would
    // otherwise still find the old screen.
    WeaponDictionaly_Screen.SharedInstance = null;
  }

  public void OpenWeaponDetailKari(WeaponData w, Action didTapClose, bool deleteFlag = true)
  {
    WeaponDictionaly_Screen.m_didTapCloseWeaponDetail = didTapClose;
    this.m_delete = deleteFlag;
    WeaponDictionaly_Screen.m_weapon = w;
    // The view is built in the callback that runs when the book animation finishes, not here. The
    // static m_weapon holds the weapon until then.
    this.PlayBookAnime(new EventDelegate.Callback(this.OpenWeaponDetailImplByWeaponData), AnimationOrTween.Direction.Forward);
  }

  private void OpenWeaponDetailImplByWeaponData()
  {
    this.InstantiatePrefab(this.ScreenRoot, "WeponDetails_View").GetComponent<WeaponDetails_View>().Init(WeaponDictionaly_Screen.m_weapon, new Action(this.DidTapCloseWeaponDetail));
  }

  public void OpenFlavorText(WeaponData w, Action didTapClose, bool deleteFlag = true)
  {
    WeaponDictionaly_Screen.m_weapon = w;
    WeaponDictionaly_Screen.m_didTapCloseWeaponDetail = didTapClose;
    this.m_delete = deleteFlag;
    // Reuses a registered detail view if one exists, and otherwise creates a new one under
    // ScreenRoot.
    if (WeaponDetails_View.SharedInstance == null)
    {
      this.OpenFlavorTextImpl2();
    }
    else
    {
      WeaponDetails_View.SharedInstance.OpenFlavorText(w, didTapClose, this.m_delete);
    }
  }

  private void OpenFlavorTextImpl2()
  {
    this.InstantiatePrefab(this.ScreenRoot, "WeponDetails_View").GetComponent<WeaponDetails_View>().OpenFlavorText(WeaponDictionaly_Screen.m_weapon, new Action(this.DidTapCloseWeaponDetail), this.m_delete);
  }

  public void OpenPictureBookImpl(List<WeaponDictionaryData> dataList, Action didTapClose, Action didTapLeft = null, Action didTapRight = null)
  {
    this.InstantiatePrefab(this.ScreenRoot, "Weapon_Dictionary").GetComponent<Weapon_Dictionaly>().Init(dataList, this.GetScript<Animation>("GameObject"), new Action(this.DidTapClosePictureBook));
    // The dictionary's close goes through DidTapClosePictureBook, which reads this stored callback
    // only when it runs.
    WeaponDictionaly_Screen.m_didTapClosePictureBook = didTapClose;
  }

  public void PlayBookAnime(EventDelegate.Callback act, AnimationOrTween.Direction dir = AnimationOrTween.Direction.Forward)
  {
    Sound_Manager.SE.PlaySE("11_page", false, 0.0f);
    ActiveAnimation.Play(this.GetScript<Animation>("GameObject"), dir);
    ActiveAnimation component = this.GetScript<Animation>("GameObject").GetComponent<ActiveAnimation>();
    // If the animation object has no ActiveAnimation component, act is never attached and never
    // called.
    if (component == null)
      return;
    // The final true makes the delegate one-shot, so it runs on the next finish only.
    EventDelegate.Add(component.onFinished, new EventDelegate(act), true);
  }

  /// <summary>
  /// Closing the picture book also runs any stored detail callback, then destroys the screen
  /// whatever m_delete holds.
  /// </summary>
  private void DidTapClosePictureBook()
  {
    Action action1 = WeaponDictionaly_Screen.m_didTapClosePictureBook;
    if (action1 != null)
      action1();
    Action action2 = WeaponDictionaly_Screen.m_didTapCloseWeaponDetail;
    if (action2 != null)
      action2();
    UnityEngine.Object.Destroy(this.gameObject);
  }

  private void DidTapCloseWeaponDetail()
  {
    Action action = WeaponDictionaly_Screen.m_didTapCloseWeaponDetail;
    if (action != null)
      action();
    // With deleteFlag false, only the callback runs and the screen stays in place.
    if (!this.m_delete)
      return;
    UnityEngine.Object.Destroy(this.gameObject);
  }
}
