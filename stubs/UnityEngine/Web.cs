// Stand-in for UnityEngine (Unity 4): WWW downloads over http(s) (HttpClient, so http_proxy applies) and file:// from disk.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data;
		string err;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				Task.Run(() => Fetch(url));
			else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				var path = Uri.UnescapeDataString(url.Substring(7));
				try { data = System.IO.File.ReadAllBytes(path); }
				catch (Exception) { err = "Couldn't open file " + path; }
				// The file is read inside the constructor, so isDone is already true when it
				// returns; Unity's WWW loads file URLs asynchronously and has to be waited on.
				done = true;
			}
			else { err = "Unsupported URL"; done = true; }
		}

		async Task Fetch(string address)
		{
			try
			{
				using (var response = await http.GetAsync(address))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { err = (e.InnerException ?? e).Message; }
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				if (!done || data == null) return "";
				var s = System.Text.Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture { get { return done ? Texture2D.FromPng(data) : null; } }
	}
}
