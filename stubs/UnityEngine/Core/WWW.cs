// Stand-in for UnityEngine.WWW: a real HTTP GET to this machine; other hosts answer with an error, as the closed network would.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url { get; }
		public string error { get; }
		public string text { get; } = "";
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public Texture2D texture { get; } = new Texture2D(8, 8);
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return false; } }

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
			{
				error = "Cannot resolve destination host";
				return;
			}
			try
			{
				// The request finishes inside the constructor and blocks until then; Unity's WWW
				// runs in the background, and isDone turns true later.
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
				using (HttpResponseMessage reply = client.GetAsync(uri).GetAwaiter().GetResult())
				{
					foreach (var h in reply.Headers)
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)reply.StatusCode + " " + reply.ReasonPhrase;
					text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!reply.IsSuccessStatusCode)
						error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}
}
