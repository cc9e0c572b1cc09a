/*
 * Runs the credits screen. Init removes the frame rate cap, binds the back button and spawns a
 * Setup_CreditsManager prefab. Update closes the screen once that manager reports it is done.
 * Closing destroys the object, restores the home music and plays a cancel sound, and OnDestroy
 * sets the frame rate back to 30. onFinishTweenAlpha fades every credit label out and then in
 * again, and moves to the next page of creditDataManager on each fade-in.
 */
using UnityEngine;

public class Setup_Credit : UIBase
{

	public void Init ()
	{
		// In Unity, -1 lets the platform use its default frame rate.
		Application.targetFrameRate = -1;
		EventDelegate.Set (GetScript<UIButton> ("btn_back").onClick, DidTapBack);
		var obj = InstantiatePrefab(this.gameObject, "Setup_CreditsManager");
		m_mng = obj.GetComponent<Setup_CreditsManager>();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy ()
	{
		Application.targetFrameRate = 30;
	}

	void Update() {
		if (m_mng != null && m_mng.IsFinish()) {
			DidTapBack();
		}
	}

	#region Private methods

	/// <summary>
	/// Onfinishs the tween alpha.
	/// </summary>
	void onFinishTweenAlpha ()
	{
		var list = GetScript<Transform> ("credit").gameObject.GetComponentsInChildren<UILabel> (true);
		TweenAlpha t;
		if (flag) {
			for (int i = 0; i < list.Length; i++) {
				// The fade to alpha 0 takes 2 seconds and starts after the current page's delay.
				// Each tween registers this method again, so the cycle continues.
				t = TweenAlpha.Begin (list [i].gameObject, 2, 0.0f);
				t.delay = creditDataManager.GetDelayTime(index);
				EventDelegate.Set (t.onFinished, this.onFinishTweenAlpha);
			}
		}
		else {
			// index starts at 0 and is raised before the lookup, so the first page loaded is 1.
			// The first call fades out using page 0's delay.
			index++;
			var data = creditDataManager.Get(index);
			if (data == null )
			{
				// Returning here skips the flag toggle, so fading stops once no page is left.
				return;
			}
			for (int i = 0; i < list.Length; i++) {
				list [i].text = string.Empty;
				t = TweenAlpha.Begin (list [i].gameObject, 2, 1.0f);
				t.delay = 1.0f;
				EventDelegate.Set (t.onFinished, this.onFinishTweenAlpha);
			}
			creditDataManager.SetLabel(index, GetScript<Transform> ("credit").gameObject.GetComponentsInChildren<UILabel> (true));
		}

		// Toggling the flag makes the calls alternate between fading out and fading in.
		flag = !flag;
	}
	
	/// <summary>
	/// Raises the tap back event.
	/// </summary>
	void DidTapBack ()
	{
		Destroy (gameObject);
		Sound_Manager.BGM.Play(EBGMKind.eHOME, 0.5f, true);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0.0f);
	}
	#endregion

	private int index = 0;
	private Setup_CreditsManager m_mng;
	private bool flag = true;
	private CreditDataManager creditDataManager = new CreditDataManager();
}
