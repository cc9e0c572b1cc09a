// Stand-in for the NGUI UI library: helper functions on the engine's objects.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[8];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void Remove(T item)
	{
		int i = Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return;
		Array.Copy(buffer, i + 1, buffer, i, --size - i);
		buffer[size] = default(T);
	}

	public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}

	public static T[] FindActive<T>() where T : Component
	{
		return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
			if ((((Camera)o).cullingMask & (1 << layer)) != 0) return (Camera)o;
		return null;
	}

	public static int CalculateRaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		int depth = 0;
		if (w != null) depth = w.depth;
		else
		{
			UIWidget[] ws = go.GetComponentsInChildren<UIWidget>();
			if (ws.Length == 0) return 0;
			depth = int.MinValue;
			foreach (UIWidget c in ws) depth = Math.Max(depth, c.depth);
		}
		UIPanel p = go.GetComponentInParent<UIPanel>();
		return (p != null ? p.depth * 1000 : 0) + depth;
	}
}

public static class NGUIMath
{
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x), Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		bool fits = max - min <= areaMax - areaMin;
		if (fits ? min < areaMin : min > areaMin) return areaMin - min;
		if (fits ? max > areaMax : max < areaMax) return areaMax - max;
		return 0f;
	}

	internal static Bounds WidgetBounds(Transform content, Transform space)
	{
		UIWidget[] ws = content.GetComponentsInChildren<UIWidget>();
		if (ws.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
		foreach (UIWidget w in ws)
		{
			// Treats each widget as centred on its transform, with its width and height unscaled;
			// NGUI's relative widget bounds use the widgets' corners, so pivot and scale count
			// there.
			Vector3 c = space.InverseTransformPoint(w.transform.position);
			x0 = Math.Min(x0, c.x - w.width * 0.5f);
			x1 = Math.Max(x1, c.x + w.width * 0.5f);
			y0 = Math.Min(y0, c.y - w.height * 0.5f);
			y1 = Math.Max(y1, c.y + w.height * 0.5f);
		}
		return new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, 0f), new Vector3(x1 - x0, y1 - y0, 0f));
	}
}
