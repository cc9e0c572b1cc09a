// Stand-in for MiniJSON (MiniJSON.Json, Facebook.MiniJSON.Json): objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument d = JsonDocument.Parse(json)) return Read(d.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> o = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
					return o;
				case JsonValueKind.Array:
					List<object> a = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) a.Add(Read(i));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			switch (v)
			{
				case null: sb.Append("null"); break;
				case string s: Quote(sb, s); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case IDictionary d:
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry kv in d)
					{
						if (!first) sb.Append(',');
						first = false;
						Quote(sb, kv.Key.ToString());
						sb.Append(':');
						Write(sb, kv.Value);
					}
					sb.Append('}');
					break;
				case IList l:
					sb.Append('[');
					for (int i = 0; i < l.Count; i++)
					{
						if (i > 0) sb.Append(',');
						Write(sb, l[i]);
					}
					sb.Append(']');
					break;
				case char c: Quote(sb, c.ToString()); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double or decimal: sb.Append(Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture)); break;
				case int or uint or long or sbyte or byte or short or ushort or ulong: sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); break;
				default: Quote(sb, v.ToString()); break;
			}
		}

		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) => global::MiniJSON.Json.Deserialize(json);
	}
}
