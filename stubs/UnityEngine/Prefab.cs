// Stand-in for the Unity engine's prefab assets and asset bundles: a prefab is built from a plain layout file.
//
// Layout file (NAME.prefab, UTF-8): one line an object, one tab per depth; the first line is the root.
//   name : Component Component   the object and the components it carries (class names as the code spells them,
//                                namespace-qualified where needed); "name" alone is an empty object
//   .field = value               one tab deeper than its object: a serialized field (or settable property) of the
//                                first of that object's components that has it; `.m_IsActive = false` makes the
//                                object itself inactive; `.m_TagString = "EFFECT"` sets its tag
//   value: a path of an object in this prefab, relative to the root (the root's own name is the root): that object,
//          or its component of the field's type; @path: another prefab (the same bundle first, then Resources/);
//          a number; true/false; "text"; an enum member's name; (x, y, z) a vector; PATH:Method, a callback (EventDelegate) to the method of
//          a component of the object at PATH; a list or array: its values separated by ", ".
//          {field = value; field = value}: a serializable class or struct that the field holds (not a component).
//          An AnimationClip: NAME [LENGTH [loop]] [(TIME PATH = true, TIME Method "arg")], keys at TIME seconds: the object at
//          PATH below the animated one turns active/inactive, or an animation event calls Method of its behaviours.
//   .Class.field = value         the field of that one of the object's components (when two of them have a field of that name)
//   # starts a comment.
// A prefab is built once per file as an inactive template (prefab assets are not in the scene); Instantiate clones it.
// An asset bundle is a zip archive of layout and data files; its first entry is the main asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Prefab
	{
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static GameObject holder;
		static Type[] types;

		internal static void Reset() { templates.Clear(); holder = null; }

		// Builds (once per key) the template of a layout; refs resolves an @path.
		internal static GameObject Get(string key, Func<string> read, Func<string, Object> refs)
		{
			if (templates.TryGetValue(key, out GameObject t) && !Object.IsNull(t)) return t;
			if (Object.IsNull(holder))
			{
				holder = new GameObject("PrefabAssets");
				holder.SetActive(false);
				Object.DontDestroyOnLoad(holder);
			}
			return Build(read(), key, refs);
		}

		static GameObject Build(string text, string key, Func<string, Object> refs)
		{
			List<(GameObject go, string field, string value, int line)> fields = new List<(GameObject, string, string, int)>();
			List<GameObject> stack = new List<GameObject>();
			GameObject root = null;
			string[] lines = text.Replace("\r", "").Split('\n');
			for (int n = 0; n < lines.Length; n++)
			{
				string line = StripComment(lines[n]).TrimEnd();
				int depth = 0;
				while (depth < line.Length && line[depth] == '\t') depth++;
				string body = line.Substring(depth).Trim();
				if (body.Length == 0) continue;
				if (body[0] == '.')
				{
					int eq = body.IndexOf('=');
					if (eq < 0 || depth < 1 || depth > stack.Count) { Debug.LogError(key + ":" + (n + 1) + ": bad field line"); continue; }
					fields.Add((stack[depth - 1], body.Substring(1, eq - 1).Trim(), body.Substring(eq + 1).Trim(), n + 1));
					continue;
				}
				if (depth > stack.Count || (depth == 0 && root != null)) { Debug.LogError(key + ":" + (n + 1) + ": bad depth"); continue; }
				int colon = body.IndexOf(" :");
				if (colon < 0 && body.EndsWith(":")) colon = body.Length - 1;
				GameObject go = new GameObject(colon < 0 ? body : body.Substring(0, colon).TrimStart());
				go.transform.SetParentRaw(depth == 0 ? holder.transform : stack[depth - 1].transform);
				if (colon >= 0)
					foreach (string c in body.Substring(colon + 2).Split(' ', StringSplitOptions.RemoveEmptyEntries))
					{
						Type type = FindType(c);
						if (type == null) Debug.LogError(key + ":" + (n + 1) + ": the class named " + c + " could not be found.");
						else if (type == typeof(Transform)) continue;
						else go.AddComponent(type);
					}
				stack.RemoveRange(depth, stack.Count - depth);
				stack.Add(go);
				if (depth == 0) { root = go; templates[key] = go; }
			}
			if (root == null) { Debug.LogError(key + ": empty layout"); return null; }
			foreach (var f in fields)
				try { SetField(f.go, f.field, f.value, root, refs); }
				catch (Exception e) { Debug.LogError(key + ":" + f.line + ": " + e.Message); }
			return root;
		}

		// Sets a field as a layout line does; the host's scene table uses it for the scenes' root objects.
		public static void SetField(GameObject go, string field, string value, GameObject root, Func<string, Object> refs = null)
		{
			if (field == "m_IsActive") { go.activeSelfFlag = Convert(value, typeof(bool), root, refs) is true; return; }
			if (field == "m_TagString") { go.tag = (string)Convert(value, typeof(string), root, refs); return; }
			// ".Class.field": the field of that component of the object (where two of its components have one of that name)
			int dot = field.LastIndexOf('.');
			string only = dot > 0 ? field.Substring(0, dot) : null;
			if (only != null) field = field.Substring(dot + 1);
			foreach (Component c in go.comps)
				for (Type t = c.GetType(); t != null && t != typeof(object) && (only == null || c.GetType().Name == only || c.GetType().FullName == only); t = t.BaseType)
				{
					const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo f = t.GetField(field, any);
					if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root, refs)); return; }
					PropertyInfo p = t.GetProperty(field, any);
					if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root, refs)); return; }
				}
			throw new MissingFieldException("no component of " + go.name + " has a field " + field);
		}

		static object Convert(string value, Type type, GameObject root, Func<string, Object> refs)
		{
			// "{field = value; field = value}": a serializable class or struct held in the field (not a component)
			if (value.StartsWith("{") && value.EndsWith("}") && !typeof(Object).IsAssignableFrom(type) && !type.IsArray && !typeof(IList).IsAssignableFrom(type))
			{
				object o = Activator.CreateInstance(type);
				foreach (string part in value.Substring(1, value.Length - 2).Split(';', StringSplitOptions.RemoveEmptyEntries))
				{
					FieldInfo f = type.GetField(part.Substring(0, part.IndexOf('=')).Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					f.SetValue(o, Convert(part.Substring(part.IndexOf('=') + 1).Trim(), f.FieldType, root, refs));
				}
				return o;
			}
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				List<string> items = Split(value);
				IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object v = Convert(items[i], element, root, refs);
					if (type.IsArray) list[i] = v; else list.Add(v);
				}
				return list;
			}
			if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
				value = value.Substring(1, value.Length - 2).Replace("\\n", "\n").Replace("\\\"", "\"").Replace("\\\\", "\\");
			else if (value == "null") return null;
			if (type == typeof(string)) return value;
			if (type == typeof(AnimationClip)) return Clip(value);
			if ((type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4)) && value.StartsWith("("))
			{
				float[] v = Split(value.Trim('(', ')')).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new float[4]).ToArray();
				return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : type == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Vector4(v[0], v[1], v[2], v[3]);
			}
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsEnum) return int.TryParse(value, out int e) ? Enum.ToObject(type, e) : Enum.Parse(type, value.Replace('|', ','));
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			ConstructorInfo call = type.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
			if (call != null)
			{
				int c = value.LastIndexOf(':');
				string method = value.Substring(c + 1);
				GameObject g = (GameObject)Convert(value.Substring(0, c), typeof(GameObject), root, refs);
				MonoBehaviour target = g.comps.OfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == method));
				if (target == null) throw new MissingMethodException(g.name, method);
				return call.Invoke(new object[] { target, method });
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o;
				if (value.StartsWith("@"))
				{
					o = (refs ?? (p => Resources.Load(p)))(value.Substring(1));
					if (o == null) throw new FileNotFoundException("no prefab " + value);
				}
				else
				{
					Transform t = root.name == value ? root.transform : root.transform.Find(value);
					if (t == null) throw new ArgumentException("no object " + value + " below " + root.name);
					o = t.gameObject;
				}
				if (o is GameObject g && !type.IsInstanceOfType(g))
				{
					o = g.GetComponent(type);
					if (o == null) throw new ArgumentException(g.name + " has no " + type.Name);
				}
				return o;
			}
			throw new NotSupportedException("a value of type " + type.Name);
		}

		// "NAME LENGTH [loop] (TIME PATH = true, TIME Method "text")": a clip with its keys (see the grammar above).
		static AnimationClip Clip(string value)
		{
			int open = value.IndexOf('(');
			string[] head = (open < 0 ? value : value.Substring(0, open)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			AnimationClip clip = new AnimationClip { name = head[0], length = head.Length > 1 ? float.Parse(head[1], CultureInfo.InvariantCulture) : 0f, wrapMode = head.Length > 2 && head[2] == "loop" ? WrapMode.Loop : WrapMode.Default };
			List<AnimationEvent> events = new List<AnimationEvent>();
			List<(string, float, bool)> actives = new List<(string, float, bool)>();
			if (open >= 0)
				foreach (string key in Split(value.Substring(open + 1, value.LastIndexOf(')') - open - 1)))
				{
					string[] k = key.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
					float time = float.Parse(k[0], CultureInfo.InvariantCulture);
					int eq = k[1].IndexOf('=');
					if (eq > 0) { actives.Add((k[1].Substring(0, eq).Trim(), time, bool.Parse(k[1].Substring(eq + 1).Trim()))); continue; }
					string[] call = k[1].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
					AnimationEvent e = new AnimationEvent { functionName = call[0], time = time };
					if (call.Length > 1)
					{
						e.stringParameter = call[1].Trim().Trim('"');
						float.TryParse(e.stringParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out e.floatParameter);
						e.intParameter = (int)e.floatParameter;
					}
					events.Add(e);
				}
			clip.events = events.ToArray();
			clip.actives = actives.ToArray();
			return clip;
		}

		static List<string> Split(string value)
		{
			List<string> items = new List<string>();
			if (value.Trim().Length == 0) return items;
			int start = 0, braces = 0;
			bool quoted = false;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '"' && (i == 0 || value[i - 1] != '\\')) quoted = !quoted;
				else if (!quoted && (value[i] == '{' || value[i] == '(')) braces++;
				else if (!quoted && (value[i] == '}' || value[i] == ')')) braces--;
				else if (!quoted && braces == 0 && value[i] == ',') { items.Add(value.Substring(start, i - start).Trim()); start = i + 1; }
			}
			items.Add(value.Substring(start).Trim());
			return items;
		}

		static string StripComment(string line)
		{
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] == '"' && (i == 0 || line[i - 1] != '\\')) quoted = !quoted;
				else if (line[i] == '#' && !quoted) return line.Substring(0, i);
			}
			return line;
		}

		static Type FindType(string name)
		{
			if (types == null)
			{
				// The assemblies the loaded ones name are loaded first: a test run may not have touched NGUI's yet.
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray())
					foreach (AssemblyName r in a.GetReferencedAssemblies())
						try { Assembly.Load(r); } catch (Exception) { }
				types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
					.Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();
			}
			Type found = Array.Find(types, t => t.FullName == name) ?? Array.Find(types, t => t.FullName.Replace('+', '.') == name);
			if (found == null)
			{
				Type[] byName = Array.FindAll(types, t => t.Name == name);
				if (byName.Length > 1) byName = Array.FindAll(byName, t => t.Namespace == null);
				if (byName.Length == 1) found = byName[0];
			}
			return found;
		}

		// An asset of a file's bytes, as Resources.Load and asset bundles give it: a prefab, an image, or text/binary data.
		internal static Object Asset(string key, string fileName, Func<byte[]> read, Type type, Func<string, Object> refs)
		{
			string n = Path.GetFileNameWithoutExtension(fileName), ext = Path.GetExtension(fileName).ToLowerInvariant();
			if (ext == ".prefab")
			{
				GameObject g = Get(key, () => new UTF8Encoding(false).GetString(read()).TrimStart('\uFEFF'), refs);
				if (g == null || type.IsInstanceOfType(g)) return g;
				return typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
			}
			if (Array.IndexOf(new[] { ".png", ".jpg", ".jpeg", ".tga", ".psd" }, ext) >= 0)
				return type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(2, 2) { name = n } : null;
			if (Array.IndexOf(new[] { ".wav", ".ogg", ".mp3" }, ext) >= 0)
				return type.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip { name = n } : null;
			return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(read()) { name = n } : null;
		}
	}

	public partial class AssetBundle : Object
	{
		public Object mainAsset;

		public static AssetBundle LoadFromFile(string path)
		{
			try
			{
				Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
				string main = null;
				using (ZipArchive zip = ZipFile.OpenRead(path))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (MemoryStream m = new MemoryStream()) { using (Stream s = e.Open()) s.CopyTo(m); entries[e.FullName] = m.ToArray(); }
						if (main == null) main = e.FullName;
					}
				if (main == null) throw new InvalidDataException();
				string key = "bundle:" + path + ":" + File.GetLastWriteTimeUtc(path).Ticks + ":";
				Func<string, Object> refs = null;
				refs = p =>
				{
					string hit = entries.Keys.FirstOrDefault(k => k.Substring(0, k.Length - Path.GetExtension(k).Length).Equals(p, StringComparison.OrdinalIgnoreCase));
					return hit == null ? Resources.Load(p) : Prefab.Asset(key + hit, hit, () => entries[hit], typeof(Object), refs);
				};
				AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
				bundle.mainAsset = Prefab.Asset(key + main, main, () => entries[main], typeof(Object), refs);
				return bundle;
			}
			catch (Exception e) when (e is InvalidDataException || e is IOException || e is UnauthorizedAccessException)
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
		}
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), isDone = true, progress = 1f };
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
