// Stand-in for the game's server: an HTTP server on 127.0.0.1 that speaks the client's protocol, answering from a state seeded from seed.json
// (a --data file's top-level keys laid over it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

public partial class GameServer
{
	public const string Salt = "HASH_SALT_PLACEHOLDER";
	static readonly HashSet<string> NoSession = new HashSet<string> { "server/GetPath", "url/List", "server/Status", "user/CheckAccount", "user/Create", "user/Login", "user/Transfer", "event/List", "terminology/List", "terminology/Read" };

	class Refuse : Exception
	{
		public string Code; public int Action, Session, Status = -1;
		public Refuse(string code, string msg, int action = 3, int session = 0) : base(msg) { Code = code; Action = action; Session = session; }
	}

	class Ctx
	{
		public JsonObject Req, Ses, U, Out = new JsonObject();
		public int NewSession;
		public JsonNode this[string k] { get { return Req[k]; } }
	}

	HttpListener listener;
	readonly string assetDir;
	readonly Dictionary<string, Action<Ctx>> handlers;
	long seq;
	public JsonObject State { get; }
	public JsonObject Master { get { return State["master"].AsObject(); } }
	public JsonObject Users { get { return State["users"].AsObject(); } }
	public JsonObject Sessions { get { return State["sessions"].AsObject(); } }
	public HashSet<string> PaidReceipts { get; } = new HashSet<string>();
	public List<string> Requests { get; } = new List<string>();
	public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;
	public int Port { get; private set; }
	public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
	public string Url { get { return BaseUrl + "/brarivel"; } }
	DateTimeOffset Now { get { return Clock().ToOffset(TimeSpan.FromHours(9)); } }

	public GameServer(string dataFile = null)
	{
		string seed = Path.Combine(AppContext.BaseDirectory, "seed.json"), file = Path.GetFullPath(dataFile ?? seed);
		State = JsonNode.Parse(File.ReadAllText(seed)).AsObject();
		// a data file's top-level keys take the place of the seed's (a "popup", or a whole state)
		if (dataFile != null) foreach (var kv in JsonNode.Parse(File.ReadAllText(file)).AsObject().ToList()) State[kv.Key] = kv.Value?.DeepClone();
		assetDir = Path.Combine(Path.GetDirectoryName(file), "assets");
		if (!Directory.Exists(assetDir)) assetDir = Path.Combine(AppContext.BaseDirectory, "assets");
		if (State["sessions"] == null) State["sessions"] = new JsonObject();
		Fill(State);
		Social(handlers = Build());
		Trade(handlers);
		Majin(handlers);
		Indep(handlers);
		foreach (var u in Users.Select(p => p.Value.AsObject()).ToList()) InitUser(u);
	}

	public int Start(int port = 0)
	{
		for (int tries = 0; ; tries++)
		{
			int p = port;
			if (p == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); p = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + p + "/");
			try { l.Start(); }
			catch (HttpListenerException) when (port == 0 && tries < 5) { continue; }
			listener = l; Port = p;
			break;
		}
		Task.Run(Loop);
		return Port;
	}

	public void Stop()
	{
		var l = listener; listener = null;
		if (l != null) l.Close();
	}

	async Task Loop()
	{
		var l = listener;
		while (l.IsListening)
		{
			HttpListenerContext c;
			try { c = await l.GetContextAsync(); } catch { return; }
			_ = Task.Run(() => Serve(c));
		}
	}

	void Serve(HttpListenerContext c)
	{
		var rs = c.Response;
		try
		{
			string path = string.Join("/", c.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
			byte[] body = Array.Empty<byte>();
			if (path.StartsWith("brarivel/") && c.Request.HttpMethod == "POST")
			{
				string text;
				using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
				var f = HttpUtility.ParseQueryString(text);
				string res = Call(path.Substring(9), f["json_ses"], f["json_req"], f["json_chk"]);
				body = Encoding.UTF8.GetBytes(res);
				rs.ContentType = "application/json; charset=utf-8";
			}
			else
			{
				string root = Path.GetFullPath(assetDir) + Path.DirectorySeparatorChar;
				string file = path.StartsWith("asset/") ? Path.GetFullPath(Path.Combine(root, path.Substring(6))) : "";
				if (file.StartsWith(root) && File.Exists(file)) body = File.ReadAllBytes(file);
				else if (file.StartsWith(root) && Pack(file) is byte[] bundle) body = bundle;
				else rs.StatusCode = 404;
			}
			rs.ContentLength64 = body.Length;
			rs.OutputStream.Write(body, 0, body.Length);
		}
		catch (Exception e) { Console.Error.WriteLine(e); rs.StatusCode = 500; }
		finally { try { rs.Close(); } catch { } }
	}

	// An asset bundle of the file list, named by the MD5 of its path as the client names it, packed from the readable
	// files under assets/: a zip of the bundle's file (its main asset) and of the files in a folder of the same name.
	static byte[] Pack(string file)
	{
		string dir = Path.GetDirectoryName(file), list = Path.Combine(dir, "filelist");
		if (!File.Exists(list)) return null;
		foreach (var entry in JsonNode.Parse(File.ReadAllText(list)).AsObject())
		{
			string key = entry.Key;
			byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.Unicode.GetBytes(key));
			if (Convert.ToHexString(hash).ToLowerInvariant() != Path.GetFileName(file)) continue;
			string src = Path.Combine(dir, key), folder = Path.GetDirectoryName(src);
			string main = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(src)) : null;
			if (main == null) return null;
			using var m = new MemoryStream();
			using (var zip = new ZipArchive(m, ZipArchiveMode.Create, true))
			{
				zip.CreateEntryFromFile(main, Path.GetFileName(main));
				if (Directory.Exists(src))
					foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
						zip.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace('\\', '/'));
			}
			return m.ToArray();
		}
		return null;
	}

	public string Call(string api, string jsonSes, string jsonReq, string jsonChk)
	{
		lock (State) return Handle(api, jsonSes, jsonReq, jsonChk);
	}

	string Handle(string api, string jsonSes, string jsonReq, string jsonChk)
	{
		var res = new JsonObject
		{
			["API"] = new JsonObject { ["STATUS"] = 1, ["SEQ"] = ++seq, ["ERROR_CODE"] = "" },
			["SERVER"] = new JsonObject { ["MODE"] = 5, ["TIME"] = T(Now), ["TYPE"] = "" }
		};
		var snapshot = Users.DeepClone();
		var c = new Ctx();
		JsonObject s = null;
		try
		{
			if (jsonChk == null || !jsonChk.Equals(Sha1(jsonReq + Salt), StringComparison.OrdinalIgnoreCase)) throw new Refuse("CHK", "The request check does not match.", 5);
			c.Req = Obj(jsonReq); c.Ses = Obj(jsonSes);
			if (!handlers.TryGetValue(api, out var h)) throw new Refuse("API", "Unknown API " + api + ".");
			if (State["popup"] is JsonObject pop && (S(pop["API"]) ?? api) == api) throw new Refuse(S(pop["CODE"]) ?? "POPUP", S(pop["MESSAGE"]) ?? "", I(pop["ACTION"]));
			long cnt = L(c.Ses["SES_CNT"]);
			if (c.Ses["SES_ID"] != null && api != "user/Login" && (Sessions[S(c.Ses["SES_ID"])] != null || !NoSession.Contains(api)))
			{
				s = Sessions[S(c.Ses["SES_ID"])] as JsonObject;
				if (s == null) throw new Refuse("SES", "The session has expired.", 4, -1);
				if (cnt != L(s["CNT"]) + 1) throw new Refuse("CNT", "The session counter is out of step.", 4, -2);
				c.U = User(I(s["USER"]));
			}
			else if (!NoSession.Contains(api)) throw new Refuse("SES", "Not logged in.", 5, -1);
			else if (c.Ses["USER_ID"] != null) c.U = User(I(c.Ses["USER_ID"]));
			h(c);
			CountAchieve(c, api);
			if (c.NewSession != 0) { s = Sessions[c.NewSession.ToString()].AsObject(); cnt = L(s["CNT"]); }
			if (s != null)
			{
				s["CNT"] = cnt;
				res["SESSION"] = new JsonObject { ["ID"] = I(s["ID"]), ["COUNTER"] = cnt, ["STATUS"] = 1 };
			}
			foreach (var k in c.Out.Select(p => p.Key).ToList()) { var v = c.Out[k]; c.Out.Remove(k); res[k] = v; }
		}
		catch (Exception e)
		{
			var r = e as Refuse ?? new Refuse("SERVER", "Server error: " + e.Message);
			if (!(e is Refuse)) Console.Error.WriteLine(e);
			State["users"] = snapshot;
			res["API"]["STATUS"] = r.Status;
			res["API"]["ERROR_CODE"] = r.Code;
			if (r.Session != 0) res["SESSION"] = new JsonObject { ["ID"] = s == null ? 0 : I(s["ID"]), ["COUNTER"] = 0, ["STATUS"] = r.Session };
			res["POPUP"] = Popup("Error", r.Message, r.Code, r.Action);
		}
		Requests.Add(api);
		return res.ToJsonString();
	}

	static void Fill(JsonNode n)
	{
		if (n is JsonArray a) foreach (var x in a) Fill(x);
		if (!(n is JsonObject o)) return;
		foreach (var kv in o.ToList())
		{
			if ((kv.Key == "CONTAINER" || kv.Key == "REWARD") && kv.Value is JsonObject box)
				foreach (var k in Kinds) if (box[k] == null) box[k] = new JsonArray();
			Fill(kv.Value);
		}
	}

	public static string Sha1(string text)
	{
		return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text ?? ""))).ToLowerInvariant();
	}

	static JsonObject Popup(string title, string msg, string code, int action)
	{
		var b = new JsonObject { ["NAME"] = "OK", ["URL"] = "", ["ACTION"] = action };
		return new JsonObject { ["LIST"] = new JsonArray(new JsonObject { ["TYPE"] = 0, ["ICON"] = 0, ["TIMING"] = 0, ["TITLE"] = title, ["MESSAGE"] = msg, ["BUTTON"] = new JsonArray(b), ["ERROR_CD"] = code }) };
	}

	static JsonObject Obj(string s)
	{
		try { return JsonNode.Parse(string.IsNullOrEmpty(s) ? "{}" : s) as JsonObject ?? new JsonObject(); }
		catch (Exception) { return new JsonObject(); }
	}

	static long L(JsonNode n)
	{
		if (n is JsonValue v)
		{
			if (v.TryGetValue(out long l)) return l;
			if (v.TryGetValue(out int i)) return i;
			if (v.TryGetValue(out string s) && long.TryParse(s, out l)) return l;
		}
		return 0;
	}

	static int I(JsonNode n) { return (int)L(n); }
	static string S(JsonNode n) { return n is JsonValue v && v.TryGetValue(out string s) ? s : n == null ? null : n.ToJsonString(); }
	static JsonNode C(JsonNode n) { return n == null ? null : n.DeepClone(); }
	static IEnumerable<JsonNode> A(JsonNode n) { return n as JsonArray ?? new JsonArray(); }
	static string T(DateTimeOffset d) { return d.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture); }

	static JsonArray Arr(JsonObject o, string k)
	{
		if (!(o[k] is JsonArray a)) o[k] = a = new JsonArray();
		return a;
	}

	DateTimeOffset P(JsonNode n)
	{
		return DateTimeOffset.TryParseExact(S(n) + " +09:00", "yyyy/MM/dd HH:mm:ss zzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : Now;
	}

	int NewId()
	{
		int n = I(State["next"]) + 1;
		State["next"] = n;
		return n;
	}

	JsonObject User(int id)
	{
		return Users[id.ToString()] as JsonObject;
	}

	static JsonObject Find(JsonNode list, string key, long value)
	{
		return A(list).FirstOrDefault(e => L(e[key]) == value) as JsonObject;
	}

	JsonObject Row(string table, string list, int cn, string key = "CN")
	{
		return Find(Master[table]?[list], key, cn);
	}
}

static class Program
{
	public static int Main(string[] args)
	{
		int port = 8080; string data = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--data") data = args[++i];
		}
		var g = new GameServer(data);
		g.Start(port);
		Console.WriteLine("Game server stand-in listening on " + g.Url);
		var done = new System.Threading.ManualResetEvent(false);
		Console.CancelKeyPress += (o, e) => { e.Cancel = true; done.Set(); };
		done.WaitOne();
		g.Stop();
		return 0;
	}
}
