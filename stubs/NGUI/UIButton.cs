// Stand-in for the NGUI UI library: buttons, toggles, bars and inputs keep their values and run their callback lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(0.88235295f, 0.78431374f, 0.5882353f, 1f);
	public Color pressed = new Color(0.7176471f, 0.6392157f, 0.48235294f, 1f);
	public Color disabledColor = Color.grey;
	protected State mState;
	bool mInit;
	Color mDefault = Color.white;

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }

	protected UIWidget Widget { get { return tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null; } }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = Widget;
		if (w != null) mDefault = w.color;
	}

	public Color defaultColor { get { Init(); return mDefault; } set { Init(); mDefault = value; } }

	public State state { get { return mState; } }

	public virtual void SetState(State s, bool instant)
	{
		Init();
		mState = s;
		UIWidget w = Widget;
		// The colour is set at once whatever instant says; NGUI's button tweens towards it over
		// its duration unless instant is true.
		if (w != null) w.color = s == State.Hover ? hover : s == State.Pressed ? pressed : s == State.Disabled ? disabledColor : mDefault;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	string mNormalSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite s = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
			if (s != null && mState == State.Normal) s.spriteName = value;
		}
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
}

/// <summary>
/// Empty here, while NGUI's UIButtonScale scales its target on hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

/// <summary>
/// Empty here, while NGUI's UIPlayAnimation plays an animation when its trigger fires.
/// </summary>
public class UIPlayAnimation : MonoBehaviour { }

public class UIToggle : UIWidgetContainer
{
	public static BetterList<UIToggle> list = new BetterList<UIToggle>();
	public int group;
	public UIWidget activeSprite;
	public bool optionCanBeNone;
	public bool startsActive;
	bool mValue;

	void Awake() { mValue = startsActive; }

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value || (!value && group != 0 && !optionCanBeNone)) return;
			if (value && group != 0)
				for (int i = 0; i < list.size; i++)
				{
					UIToggle t = list.buffer[i];
					if (t != this && t.group == group && t.mValue) { t.mValue = false; t.Show(); }
				}
			mValue = value;
			Show();
		}
	}

	void Show() { if (activeSprite != null) activeSprite.alpha = mValue ? 1f : 0f; }

	public static UIToggle GetActiveToggle(int group)
	{
		for (int i = 0; i < list.size; i++)
			if (list.buffer[i] != null && list.buffer[i].group == group && list.buffer[i].mValue) return list.buffer[i];
		return null;
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnClick() { if (enabled) value = !value; }
}

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;
	float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == (value ?? "")) return;
			mValue = value ?? "";
			if (label != null && mValue != "") label.text = mValue;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { EventDelegate.Execute(onClick); }
}

public class ActiveAnimation : MonoBehaviour
{
	public static ActiveAnimation current;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	Animation mAnim;
	bool mPlaying;

	/// <summary>
	/// playDirection is ignored and the clip plays forward; NGUI's ActiveAnimation can also play it
	/// in reverse or toggle the direction.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, AnimationOrTween.Direction playDirection)
	{
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mPlaying = true;
		aa.onFinished.Clear();
		aa.enabled = true;
		anim.Play();
		return aa;
	}

	void Update()
	{
		if (!mPlaying || (mAnim != null && mAnim.isPlaying)) return;
		mPlaying = false;
		current = this;
		try { EventDelegate.Execute(onFinished); } finally { current = null; }
	}
}
