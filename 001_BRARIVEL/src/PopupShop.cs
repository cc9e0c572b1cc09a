/*
 * Shows an item name and an action message and closes on the close button or on any click
 * anywhere. After one frame it scrolls the name label into place when the label overflows the
 * scroll view.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopupShop : UIBase
{
	private Action onCloseCallback;
	
	public void Init(string messageItem, string messageAction, Action _onCloseCallback)
	{
		this.onCloseCallback = _onCloseCallback;
		UILabel script = base.GetScript<UILabel>("Lab_name");
		if (script != null)
		{
			script.text = messageItem;
		}
		script = base.GetScript<UILabel>("Lab_act");
		if (script != null)
		{
			script.text = messageAction;
		}
		UIButton script2 = base.GetScript<UIButton>("btn_close");
		if (script2 != null)
		{
			EventDelegate.Add(script2.onClick, new EventDelegate.Callback(this.OnClose));
		}
		// Replaces the global UICamera click handler so that any click closes the popup; OnClose
		// clears the handler again.
		UICamera.onClick = delegate(GameObject go)
		{
			this.OnClose();
		};
	}

	private IEnumerator Start()
	{
		// Waits one frame so that the label height and the panel clip size are laid out before
		// they are compared.
		yield return null;
		UILabel label = base.GetScript<UILabel>("Lab_name");
		UIScrollView scrollView = base.GetScript<UIScrollView>("ScrollView");
		if (label != null && scrollView != null && scrollView.panel != null)
		{
			if (label.height > scrollView.panel.finalClipRegion.w)
			{
				// Shifts by half the overflow. A label 300 high in a clip region 200 high gives
				// num 50 and a move of -50 on y.
				float num = ((float)label.height - scrollView.panel.finalClipRegion.w) * 0.5f;
				scrollView.MoveRelative(new Vector3(0f, -num, 0f));
			}
		}
		yield break;
	}

	private void OnClose()
	{
		if (this.onCloseCallback != null)
		{
			// The callback is cleared before it runs, so a second close cannot run it again.
			Action callback = this.onCloseCallback;
			this.onCloseCallback = null;
			callback();
		}
		UICamera.onClick = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
