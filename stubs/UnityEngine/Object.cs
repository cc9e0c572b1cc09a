// Stand-in for the Unity engine (UnityEngine): base object, null semantics, destroy, instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		internal bool destroyed;
		string objName;
		static int nextId;
		int id = ++nextId;

		public string name
		{
			get => this is Component c ? c.gameObject?.name : objName;
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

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
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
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

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Place(Clone(original), position, rotation);

		static Object Place(Object o, Vector3 p, Quaternion r)
		{
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = p; t.rotation = r; }
			return o;
		}

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A non-GameObject asset is copied with a shallow member copy here, so arrays,
				// lists and class instances in its fields stay shared between copy and original,
				// unlike Unity, whose Instantiate gives the copy its own serialized data; only
				// components inside a GameObject tree get the per-field copy of Remap.
				Object copy = (Object)original.MemberwiseClone();
				copy.Fresh();
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is Component c) Remap(c, map);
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

		static readonly string[] libraries = { "UnityEngine", "NGUI", "Photon", "Live2D", "Plugins" };
		static readonly Dictionary<Type, (FieldInfo f, bool fresh)[]> fieldCache = new Dictionary<Type, (FieldInfo, bool)[]>();
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform) return;
			Type type = c.GetType();
			var fields = Fields(type);
			object fresh = Array.Exists(fields, x => x.fresh) ? Activator.CreateInstance(type, true) : null;
			foreach ((FieldInfo f, bool isFresh) in fields) f.SetValue(c, isFresh ? f.GetValue(fresh) : Copy(f.GetValue(c), map, 0));
		}

		// As the engine's serializer does for a new component: serialized arrays, lists, strings and classes are never null.
		internal static void Defaults(Component c)
		{
			if (c is Transform) return;
			foreach ((FieldInfo f, bool fresh) in Fields(c.GetType()))
				if (!fresh && f.GetValue(c) == null && Array.IndexOf(libraries, f.DeclaringType.Assembly.GetName().Name) < 0 && !typeof(Object).IsAssignableFrom(f.FieldType))
					try { f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType, true)); }
					catch (MissingMethodException) { }
		}

		static (FieldInfo f, bool fresh)[] Fields(Type type)
		{
			if (!fieldCache.TryGetValue(type, out var fields))
			{
				List<(FieldInfo, bool)> l = new List<(FieldInfo, bool)>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						l.Add((f, typeof(Delegate).IsAssignableFrom(f.FieldType) || Array.IndexOf(libraries, t.Assembly.GetName().Name) < 0 && (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || !Serializable(f.FieldType))));
				fieldCache[type] = fields = l.ToArray();
			}
			return fields;
		}

		/// <summary>
		/// Arrays and lists count when their element type does, nested ones included, so an int[][]
		/// or List&lt;List&lt;int&gt;&gt; field is copied on Instantiate in this stub, while Unity
		/// does not serialize nested arrays or lists and leaves such a field as a new instance sets
		/// it.
		/// </summary>
		static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine"
			|| (t.IsArray ? t.GetArrayRank() == 1 && Serializable(t.GetElementType()) : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			: !t.IsAbstract && !t.IsInterface && t.IsSerializable && t.Namespace?.StartsWith("System") != true);
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a && a.Rank == 1)
			{
				Array b = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsPrimitive) for (int i = 0; i < b.Length; i++) b.SetValue(Copy(b.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (v == null || depth > 7 || v is string || v is Delegate) return v;
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) b.Add(Copy(e, map, depth + 1));
				return b;
			}
			if (!t.IsClass || !t.IsSerializable || t.Namespace?.StartsWith("System") == true) return v;
			object c = memberwise.Invoke(v, null);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(c, Copy(f.GetValue(c), map, depth + 1));
			return c;
		}

		internal virtual void Fresh() { destroyed = false; id = ++nextId; }
	}
}
