/*
 * Runs the settings menu as a single instance. Init binds each button to its handler. Sub-dialogs
 * are created under the child "UIRoot" and initialised at once. Web pages open from URLs looked up
 * by key in the cached URL response. The purchase dialog opens only after a server history request
 * that locks input while it runs. Back destroys the menu and shows the player info screen again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using BradeRel;

/// @file Setup_Screen.cs
/// @brief 設定画面クラス
///  
/// 設定画面クラス
/// 
/// @date 2015/5/26

public class Setup_Screen : UIBase
{
    public static Setup_Screen SharedInstance;
    #region function

    /// <summary>
    /// 設定画面を作る
    /// </summary>
	private void Awake()
	{
		// The first instance registers itself, and any later one destroys its own GameObject
		// before registering.
		if (SharedInstance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		SharedInstance = this;
	}

    /// <summary>
    /// 各ボタンの初期化を行います
    /// </summary>
	public void Init()
	{
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
		EventDelegate.Set(GetScript<UIButton>("btn_option").onClick, DidTapOption);
		EventDelegate.Set(GetScript<UIButton>("btn_passcode").onClick, DidTapPasscode);
		// A lambda is used here because DidTapKairoku has an optional parameter, so it does not
		// match a parameterless click handler as a method group. The call uses the default seFlag
		// of true.
		EventDelegate.Set(GetScript<UIButton>("btn_kairoku").onClick, () => { DidTapKairoku(); });
		EventDelegate.Set(GetScript<UIButton>("btn_purchase").onClick, DidTapPurchase);
		EventDelegate.Set(GetScript<UIButton>("btn_help").onClick, DidTapHelp);
		EventDelegate.Set(GetScript<UIButton>("btn_copyright").onClick, DidTapCopyright);
		EventDelegate.Set(GetScript<UIButton>("btn_kiyaku").onClick, DidTapKiyaku);
		EventDelegate.Set(GetScript<UIButton>("btn_privacy").onClick, DidTapPrivacy);
		EventDelegate.Set(GetScript<UIButton>("btn_credit").onClick, DidTapCredit);
	}

    /// <summary>
    /// クレジットボタンが押されたこと呼び出す
    /// </summary>
	private void DidTapCredit()
	{
        GameObject Setup_Credit = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Setup_Credit");
        Setup_Credit.GetComponent<Setup_Credit>().Init();
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

    /// <summary>
    /// Webサイトにて公開されているプライバシーポリシーを呼び出す
    /// </summary>
	private void DidTapPrivacy()
	{
        // The URL is looked up at tap time, so the cached URL response must be present.
        string privacypolicyurl = NetworkManager.ResponseCache.URL.GetURL("WEB_PRIVACY");
        WebView.Open(privacypolicyurl);
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

    /// <summary>
    /// Webサイトにて公開されている利用規約を呼び出す
    /// </summary>
	private void DidTapKiyaku()
	{
        string termsurl = NetworkManager.ResponseCache.URL.GetURL("WEB_ACCEPT");
        WebView.Open(termsurl);
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

    /// <summary>
    /// Webサイトにて公開されている権利表示を呼び出す
    /// </summary>
	private void DidTapCopyright()
	{
        string copyrighturl = NetworkManager.ResponseCache.URL.GetURL("WEB_COPYRIGHT");
        WebView.Open(copyrighturl);
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

    /// <summary>
    /// Webサイトにて公開されているヘルプを呼び出す
    /// </summary>
	private void DidTapHelp()
	{
        string helpurl = NetworkManager.ResponseCache.URL.GetURL("WEB_HELP");
        // The query joiner depends on whether the help URL already has a query. A base ending in
        // "help" gets "?cd=…&hn=…", and one ending in "help?a=1" gets "&cd=…&hn=…". The user name
        // is escaped first.
        if (helpurl.IndexOf("?") != -1)
        {
            WebView.Open(helpurl + string.Format("&cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name)));
        }
        else
        {
            WebView.Open(helpurl + string.Format("?cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name)));
        }
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
    }

    /// <summary>
    /// プレミアムの購入情報が押されたことを呼び出す
    /// </summary>
	private void DidTapPurchase()
	{
		// The enter sound plays at once, while the request continues in the coroutine.
		StartCoroutine(Purchase());
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
	private IEnumerator Purchase()
	{
		// Input stays locked during the request and is unlocked before the result is checked, so a
		// failed request also frees input.
		LockInputManager.SharedInstance.IsLock = true;
		IEnumerator coroutine = APIHelper.ReqCommon<ReqPurchaseHistory>(true);
		yield return StartCoroutine(coroutine);
		LockInputManager.SharedInstance.IsLock = false;
		if ((bool)coroutine.Current != true)
		{
			yield break;
		}
		GameObject Setup_Purchase = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Setup_Purchase");
        Setup_Purchase.GetComponent<Setup_Purchase>().Init();
	}

    /// <summary>
    /// Setup_Kairoku画面を開く
    /// </summary>
    public void DidTapKairoku(bool seFlag = true)
    {
        GameObject Setup_Kairoku = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Setup_Kairoku");
        Setup_Kairoku.GetComponent<Setup_Kairoku>().Init();
        if (seFlag)
        {
            Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        }
    }

    /// <summary>
    /// パスコードボタンが押された時に引継ぎ画面を開く
    /// </summary>
	private void DidTapPasscode()
	{
        GameObject Setup_TakeoverCode = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Setup_TakeoverCode");
        Setup_TakeoverCode.GetComponent<Setup_TakeoverCode>().Init();
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

    /// <summary>
    /// 設定ボタンを押したことを呼び出す
    /// </summary>
	private void DidTapOption()
	{
        GameObject Setup_Option = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "Setup_Option");
        Setup_Option.GetComponent<Setup_Option>().Init();
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
    }

    /// <summary>
    /// 設定画面を戻ったことを呼び出す
    /// </summary>
	private void DidTapBack()
	{
        Destroy(gameObject);
        // Back depends on PlayerInfo_Screen.SharedInstance being registered, because it
        // reactivates that screen.
        PlayerInfo_Screen.SharedInstance.gameObject.SetActive(true);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	#endregion
}
