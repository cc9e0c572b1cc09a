// Stand-in for the Unity engine (UnityEngine): base object, null semantics, destroy, instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public partial class Object
	{
		internal bool destroyed;
		string objName;
		static int nextId;
		int id = ++nextId;
		public HideFlags hideFlags;

		public string name
		{
			get => this is Component c ? c.gameObject?.name : objName;
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

		public int GetInstanceID() => id;
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.destroyQueue.Add((obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(g)) g.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] a = FindObjectsOfType(type);
			return a.Length > 0 ? a[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			Array a = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++) a.SetValue(r[i], i);
			return a as Object[] ?? r.ToArray();
		}

		public static Object Instantiate(Object original) => Clone(original, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Place(Clone(original, null), position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Place(Clone(original, null), position, rotation);

		static Object Place(Object o, Vector3 p, Quaternion r)
		{
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = p; t.rotation = r; }
			return o;
		}

		static Object Clone(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.Fresh();
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is Component c) Remap(c, map);
			root.transform.SetParentRaw(parent);
			if (root.activeInHierarchy) Engine.ChangeActive(root, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			g.activeSelfFlag = src.activeSelfFlag;
			g.layer = src.layer;
			g.tag = src.tag;
			foreach (Component c in src.comps)
			{
				Component n;
				if (c is Transform t)
				{
					n = g.transform;
					g.transform.CopyLocal(t);
				}
				else
				{
					n = (Component)c.MemberwiseClone();
					n.Fresh();
					g.Attach(n);
				}
				map[c] = n;
			}
			foreach (Transform ch in src.transform.children.ToArray()) CloneTree(ch.gameObject, map).transform.SetParentRaw(g.transform, false);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform) return;
			Type type = c.GetType();
			if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> l = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))) l.Add(f);
				fieldCache[type] = fields = l.ToArray();
			}
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(c);
				if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
				else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
				{
					Array b = (Array)a.Clone();
					for (int i = 0; i < b.Length; i++) if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) b.SetValue(n, i);
					f.SetValue(c, b);
				}
				else if (v is IList list && !(v is Array) && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
				{
					IList b = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in list) b.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
					f.SetValue(c, b);
				}
			}
		}

		internal virtual void Fresh() { destroyed = false; id = ++nextId; }
	}
}
