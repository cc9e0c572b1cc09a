// Stand-in for the Unity engine (UnityEngine): WWW / WWWForm doing real HTTP through HttpClient, asynchronously.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string name, byte[] data)> files = new List<(string, byte[])>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddBinaryData(string fieldName, byte[] contents) => files.Add((fieldName, contents));

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				ByteArrayContent b = new ByteArrayContent(f.data);
				b.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
				m.Add(b, f.name, f.name + ".dat");
			}
			return m;
		}
	}

	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		// A pooled connection is dropped after 10 s idle, before the server's listener closes it (15 s).
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, PooledConnectionIdleTimeout = TimeSpan.FromSeconds(10) });
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] data;
		string err;
		readonly string url;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form.Content()) { }
		WWW(string url, HttpContent body)
		{
			this.url = url;
			task = Run(body);
		}

		async Task Run(HttpContent body)
		{
			try
			{
				using HttpResponseMessage r = body == null ? await client.GetAsync(url, cancel.Token) : await client.PostAsync(url, body, cancel.Token);
				data = await r.Content.ReadAsByteArrayAsync();
				if ((int)r.StatusCode >= 400) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e is OperationCanceledException ? "Aborted" : e.InnerException?.Message ?? e.Message; }
		}

		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;
		/// <summary>
		/// Jumps from 0 to 1; Unity reports the download's progress in between.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data ?? new byte[0] : new byte[0];
		public string text => isDone && data != null ? Encoding.UTF8.GetString(data) : "";
		public void Dispose() { if (!isDone) cancel.Cancel(); }

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
