// Stand-in for the third-party payment token service (ximpay): plain HTTP on this machine at the seed's ximpay_url.
// Each getToken4Payment.php?params=... gets a new token made for those params; any other request is not found.
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
	public class PaymentTokenService {
		private readonly HttpListener listener = new HttpListener();

		// url: the service's address, on this machine and ending with "/".
		public PaymentTokenService(string url) {
			listener.Prefixes.Add(url);
			listener.Start();
			listener.BeginGetContext(Answer, null);
		}

		private void Answer(IAsyncResult ar) {
			HttpListenerContext c;
			try {
				c = listener.EndGetContext(ar);
				listener.BeginGetContext(Answer, null);
			} catch (Exception) {
				return;	// stopped
			}
			string p = c.Request.QueryString["params"];
			bool ok = c.Request.Url.AbsolutePath.EndsWith("/getToken4Payment.php") && !string.IsNullOrEmpty(p);
			string token = ok ? Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(p + Guid.NewGuid()))).ToLowerInvariant() : "";
			c.Response.StatusCode = ok ? 200 : 404;
			c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(token));
			c.Response.Close();
		}

		// After this, each request fails as a refused connection does.
		public void Stop() { listener.Close(); }
	}
}
