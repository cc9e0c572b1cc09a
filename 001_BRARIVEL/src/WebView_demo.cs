/*
 * Wires the close button and two return buttons. Return shows WebView_News and hides the two
 * detail panels, and close runs the stored callback before destroying itself. EventDelegate.Set
 * replaces earlier handlers, so calling Init again does not stack them.
 */
using UnityEngine;
using System;

public class WebView_demo : UIBase {
	private Action m_didTap;

	public void Init(Action didTap = null) {
		EventDelegate.Set(GetScript<UIButton>("ButtonClose").onClick, new EventDelegate.Callback(DidTapClose));

		EventDelegate.Set(GetScript<UIButton>("WebView_infomation/btn_return").onClick, new EventDelegate.Callback(DidTapBack));
		EventDelegate.Set(GetScript<UIButton>("WebView_test/btn_return").onClick, new EventDelegate.Callback(DidTapBack));

		m_didTap = didTap;
	}

	private void DidTapBack() {
		GetScript<Transform>("WebView_News").gameObject.SetActive(true);
		GetScript<Transform>("WebView_infomation").gameObject.SetActive(false);
		GetScript<Transform>("WebView_test").gameObject.SetActive(false);
	}

	private void DidTapBanner() {

	}

	private void DidTapClose() {
		if (m_didTap != null) {
			m_didTap();
		}
		Destroy(gameObject);
	}
}
