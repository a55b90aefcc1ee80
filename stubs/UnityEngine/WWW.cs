// Stand-in for the Unity engine: WWW - LoadFromCacheOrDownload reads a local bundle file (see AssetBundle for the format);
// new WWW(url, form) does a real HTTP POST in the background; HostMap (stand-in only) sends a host name to a local address.
// A coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// stand-in only: host name -> "127.0.0.1:PORT"
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		static readonly HttpClient client = new HttpClient();

		volatile bool done;
		string err;
		byte[] data;
		AssetBundle bundle;

		public bool isDone => done;
		public string error => err;
		public string text => data == null ? "" : Encoding.UTF8.GetString(data);
		public AssetBundle assetBundle => bundle;
		public override bool keepWaiting => !done;

		WWW() { }

		public WWW(string url, WWWForm form)
		{
			HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, Map(url));
			req.Content = new ByteArrayContent(form.data);
			req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage res = await client.SendAsync(req))
					{
						data = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					err = e.InnerException?.Message ?? e.Message;
				}
				done = true;
			});
		}

		static Uri Map(string url)
		{
			Uri u = new Uri(url);
			if (!HostMap.TryGetValue(u.Host, out string to)) return u;
			UriBuilder b = new UriBuilder(u);
			string[] hp = to.Split(':');
			b.Host = hp[0];
			b.Port = hp.Length > 1 ? int.Parse(hp[1]) : -1;
			return b.Uri;
		}

		// The version (cache entry) is not used: the file is read each time.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW w = new WWW();
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try
			{
				w.data = File.ReadAllBytes(path);
				w.bundle = new AssetBundle(Path.GetFileName(path), Encoding.UTF8.GetString(w.data));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is Newtonsoft.Json.JsonException || e is InvalidCastException)
			{
				w.err = "Cannot load cached AssetBundle. A file of the same name is not found or is not a bundle: " + url + " (" + e.Message + ")";
			}
			w.done = true;
			return w;
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		// Drops the downloaded bytes; a bundle already taken from it stays usable.
		public void Dispose() { data = null; }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
