// Stand-in for the NGUI UI library: panels, roots, cameras and anchors hold their values and draw nothing.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public bool softBorderPadding = true;
	float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 s = GetViewSize();
			return clipping == UIDrawCall.Clipping.None ? new Vector4(0f, 0f, s.x, s.y) : new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, s.x, s.y);
		}
	}

	public Vector2 GetViewSize()
	{
		return clipping == UIDrawCall.Clipping.None ? new Vector2(Screen.width, Screen.height) : new Vector2(baseClipRegion.z, baseClipRegion.w);
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained }

	public Scaling scalingStyle;
	public int manualWidth = 1280;
	public int manualHeight = 720;
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject current;
	}

	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public static BetterList<UICamera> list = new BetterList<UICamera>();
	/// <summary>
	/// Nothing in this stub reads input or calls these delegates, and it never sets currentTouch or
	/// hoveredObject; NGUI's UICamera raises them from mouse and touch events every frame.
	/// </summary>
	public static VoidDelegate onClick;
	public static BoolDelegate onPress;
	public static VectorDelegate onDrag;
	public static VoidDelegate onDragEnd;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;
	public static Vector2 lastTouchPosition;
	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static UICamera eventHandler { get { return list.size > 0 ? list.buffer[0] : null; } }

	// The first live one: a camera of an earlier run (the engine's reset destroys it without OnDestroy) is passed over.
	public static Camera mainCamera { get { for (int i = 0; i < list.size; i++) if (list.buffer[i] != null) return list.buffer[i].cachedCamera; return null; } }

	public static UICamera FindCameraForLayer(int layer)
	{
		for (int i = 0; i < list.size; i++)
		{
			Camera c = list.buffer[i].cachedCamera;
			if (c != null && (c.cullingMask & (1 << layer)) != 0) return list.buffer[i];
		}
		return null;
	}

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }
}
