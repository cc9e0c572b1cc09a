// Stand-in for the NGUI UI library: grids, tables, scroll views and drag items place and move their children simply.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Custom }

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive;
	public bool repositionNow;
	public Sorting sorting;
	public Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		List<Transform> l = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) l.Add(t);
		}
		if (sorting == Sorting.Custom && onCustomSort != null) l.Sort(onCustomSort);
		return l;
	}

	public void AddChild(Transform t)
	{
		t.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> l = GetChildList();
		for (int i = 0; i < l.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			l[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, l[i].localPosition.z);
		}
	}

	void Start() { Reposition(); }

	void Update() { if (repositionNow) Reposition(); }
}

public class UITable : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic }

	public int columns;
	public bool repositionNow;
	public Sorting sorting;

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> l = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) l.Add(transform.GetChild(i));
		if (sorting == Sorting.Alphabetic) l.Sort((a, b) => string.Compare(a.name, b.name));
		Bounds[] b = l.ConvertAll(t => NGUIMath.WidgetBounds(t, t)).ToArray();
		int cols = columns > 0 ? columns : Math.Max(1, l.Count);
		float[] w = new float[cols], h = new float[(l.Count + cols - 1) / cols];
		for (int i = 0; i < l.Count; i++)
		{
			w[i % cols] = Math.Max(w[i % cols], b[i].size.x);
			h[i / cols] = Math.Max(h[i / cols], b[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < h.Length; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < l.Count; c++)
			{
				int i = r * cols + c;
				l[i].localPosition = new Vector3(x - b[i].min.x, y - b[i].max.y, l[i].localPosition.z);
				x += w[c];
			}
			y -= h[r];
		}
	}

	void Start() { Reposition(); }

	void Update() { if (repositionNow) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;
	public bool isDragging;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public Bounds bounds { get { return NGUIMath.WidgetBounds(transform, transform); } }

	Vector2 ViewSize { get { return panel != null ? panel.GetViewSize() : Vector2.zero; } }

	public bool shouldMoveHorizontally { get { return bounds.size.x > ViewSize.x; } }

	bool shouldMoveVertically { get { return bounds.size.y > ViewSize.y; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void Scroll(float delta)
	{
		// Moves the view at once by 100 units per unit of delta; NGUI's scroll view adds the wheel
		// delta to its momentum and glides.
		MoveRelative(shouldMoveHorizontally ? new Vector3(delta * 100f, 0f, 0f) : new Vector3(0f, -delta * 100f, 0f));
	}

	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		Vector2 min = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f), max = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		if (p.softBorderPadding && p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			min += p.clipSoftness;
			max -= p.clipSoftness;
		}
		Vector2 offset = NGUIMath.ConstrainRect(b.min, b.max, min, max);
		if (!shouldMoveHorizontally) offset.x = 0f;
		if (!shouldMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude <= 0.1f) return false;
		// Moves at once even when instant is false; in that case NGUI springs the panel to the
		// constrained position.
		MoveRelative(offset);
		return true;
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		float cx = shouldMoveHorizontally ? Mathf.Lerp(b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f, x) : cr.x;
		float cy = shouldMoveVertically ? Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, y) : cr.y;
		MoveRelative(new Vector3(cr.x - cx, cr.y - cy, 0f));
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, false); }

	public void UpdatePosition() { }

	/// <summary>
	/// Empty here: there are no scroll bars to update, while NGUI sets the view's scroll bars to
	/// match its position.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds = true) { }
}

/// <summary>
/// Holds only the reference; NGUI's UIDragScrollView passes its object's press, drag and scroll
/// events on to the scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.AddMissingComponent<SpringPanel>(go);
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public GameObject centeredObject;

	void Start() { Recenter(); }

	public void Recenter()
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null || sv.panel == null) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Transform best = null;
		float d = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 p = sv.transform.InverseTransformPoint(t.position);
			float dd = (new Vector2(p.x, p.y) - new Vector2(cr.x, cr.y)).sqrMagnitude;
			if (dd < d) { d = dd; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null || sv.panel == null || target == null) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 p = sv.transform.InverseTransformPoint(target.position);
		Vector3 offset = new Vector3(sv.shouldMoveHorizontally ? cr.x - p.x : 0f, sv.shouldMoveHorizontally ? 0f : cr.y - p.y, 0f);
		SpringPanel.Begin(sv.gameObject, sv.transform.localPosition + offset, springStrength);
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}

// NGUI's UICenterOnClick: a tap on an item of a centred list centres the list on it.
public class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}

// NGUI's UIDragDropRoot: an item being dragged is parented to it.
public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	void OnEnable() { root = transform; }
	void OnDisable() { if (root == transform) root = null; }
}

public class UIDragDropItem : MonoBehaviour
{
	// With cloneOnDrag a copy is dragged (the touch's later events go to it) and destroyed when let go, as in NGUI.
	public bool cloneOnDrag;
	bool mDragging;
	Transform mParent;
	UIDragDropItem mClone;

	protected virtual void Start() { }

	void OnDragStart() { StartDragging(); }

	void OnDrag(Vector2 delta) { if (mClone != null) mClone.OnDrag(delta); else if (mDragging) OnDragDropMove(delta); }

	void OnDragEnd()
	{
		if (mClone != null) { mClone.OnDragEnd(); mClone = null; }
		else if (mDragging) OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void StartDragging()
	{
		if (mDragging || mClone != null) return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			mClone = clone.GetComponent<UIDragDropItem>();
			mClone.mDragging = true;
			mClone.Start();
			mClone.OnDragDropStart();
			return;
		}
		mDragging = true;
		mParent = transform.parent;
		OnDragDropStart();
	}

	protected virtual void OnDragDropStart() { if (UIDragDropRoot.root != null) transform.parent = UIDragDropRoot.root; }

	protected virtual void OnDragDropMove(Vector2 delta) { transform.localPosition += new Vector3(delta.x, delta.y, 0f); }

	/// <summary>
	/// surface is ignored and the item always goes back to its former parent; NGUI would put it
	/// into a UIDragDropContainer found on the surface.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (cloneOnDrag) { Destroy(gameObject); return; }
		transform.parent = mParent;
		UIGrid g = mParent != null ? mParent.GetComponent<UIGrid>() : null;
		if (g != null) g.repositionNow = true;
		UITable t = mParent != null ? mParent.GetComponent<UITable>() : null;
		if (t != null) t.repositionNow = true;
	}
}
