/*
 * Opens the dictionary popup only after a library-list request succeeds. Button taps and PopupOpen
 * run the same coroutine, which locks input during the request. The static IsOpen flag is true
 * from popup creation until its close callback runs, and Awake leaves the newest instance in
 * SharedInstance.
 */
using UnityEngine;
using System.Collections;

public class CommonDictionary_Button : UIBase
{
	public static bool IsOpen { get; private set; }

	public static CommonDictionary_Button SharedInstance;
	public void Awake()
	{
		SharedInstance = this;
	}
	
	public void PopupOpen()
	{
		DidTapButton();
	}
	
	public void Start()
	{
		// The button is looked up by this GameObject's own name.
		EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapButton);
	}

	private void DidTapButton()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		StartCoroutine(ReqLibraryList());
	}

	private IEnumerator ReqLibraryList()
	{
		LockInputManager.SharedInstance.IsLock = true;
		//ライブラリリスト問い合わせ(API)
		var co = APIHelper.ReqCommon<BRARIVEL.Net.ReqLibraryList>(false);
		yield return StartCoroutine(co);
		LockInputManager.SharedInstance.IsLock = false;

		// co.Current is the request coroutine's last yielded value, read as success; on failure no
		// popup opens and IsOpen is left as it was.
		if (!(bool)co.Current) yield break;

		IsOpen = true;
		ScrollBanner.Stop();

		PopupManager.Create<PopupDictionary>("PopupDictionary").Init(() =>
		{
			IsOpen = false;
			ScrollBanner.Resume();
		});
	}
}
