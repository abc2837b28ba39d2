// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB, answering sign-in, graph queries and app requests at once for one user from settings.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		// Keeps '&' in paging addresses readable in the raw JSON.
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private static int requestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// The SDK initializes asynchronously; this stub marks itself initialized and calls
		/// onInitComplete at once, and ignores onHideUnity.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Empty here; the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		/// <summary>
		/// No login dialog appears: the user comes from FacebookSettings, every requested
		/// permission is reported granted, and the callback runs before this returns.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string userId = FacebookSettings.UserId;
			AccessToken.CurrentAccessToken = new AccessToken(userId, FacebookSettings.TokenFor(userId));

			List<object> granted = new List<object>();
			if (permissions != null)
			{
				foreach (string permission in permissions)
					granted.Add(permission);
			}
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["user_id"] = userId;
			dict["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			dict["granted_permissions"] = granted;
			Answer(callback, Success(dict));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Answer(callback, Graph(query, method));
		}

		/// <summary>
		/// No request dialog appears; the recipients passed in are echoed back with a made-up
		/// request id.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			if (!IsLoggedIn)
			{
				Answer(callback, Failure("Not logged in"));
				return;
			}
			List<object> ids = new List<object>();
			if (to != null)
			{
				foreach (string id in to)
					ids.Add(id);
			}
			requestCount++;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["request"] = "request-" + requestCount;
			dict["to"] = ids;
			Answer(callback, Success(dict));
		}

		private static FBResult Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn)
				return Failure("Not logged in");
			// The Graph API also takes POST and DELETE; this stub answers only GET for me,
			// me/friends and a picture path, and a picture is a blank texture of the asked size.
			if (method != HttpMethod.GET)
				return Failure("Unsupported method: " + method);

			string path;
			Dictionary<string, string> args;
			SplitQuery(query, out path, out args);
			string[] parts = path.Trim('/').Split('/');

			if (parts.Length == 1 && parts[0] == "me")
			{
				string userId = AccessToken.CurrentAccessToken.UserId;
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict["name"] = FacebookSettings.UserName;
				dict["token_for_business"] = FacebookSettings.BusinessTokenFor(userId);
				dict["id"] = userId;
				return Success(dict);
			}
			if (parts.Length == 2 && parts[0] == "me" && parts[1] == "friends")
				return Friends(args);
			if (parts.Length == 2 && parts[0].Length > 0 && parts[1] == "picture")
			{
				FBResult picture = Success(new Dictionary<string, object>());
				picture.Texture = new Texture2D(IntArg(args, "width", 128), IntArg(args, "height", 128));
				return picture;
			}
			return Failure("Unsupported graph query: " + query);
		}

		// One page of the friend list; "paging" always comes back, with "next" only while friends remain.
		private static FBResult Friends(Dictionary<string, string> args)
		{
			List<KeyValuePair<string, string>> friends = FacebookSettings.Friends;
			int limit = IntArg(args, "limit", 25);
			if (limit <= 0)
				limit = 25;
			int offset = Math.Max(0, IntArg(args, "offset", 0));

			List<object> data = new List<object>();
			for (int i = offset; i < friends.Count && i < offset + limit; i++)
			{
				Dictionary<string, object> friend = new Dictionary<string, object>();
				friend["id"] = friends[i].Key;
				friend["name"] = friends[i].Value;
				data.Add(friend);
			}
			Dictionary<string, object> paging = new Dictionary<string, object>();
			if (offset + limit < friends.Count)
				paging["next"] = "/me/friends?limit=" + limit + "&offset=" + (offset + limit);

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["data"] = data;
			dict["paging"] = paging;
			return Success(dict);
		}

		// Accepts a path ("/me/friends?limit=100") or a full address whose path follows the host.
		private static void SplitQuery(string query, out string path, out Dictionary<string, string> args)
		{
			args = new Dictionary<string, string>();
			string text = query ?? string.Empty;
			int scheme = text.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				int slash = text.IndexOf('/', scheme + 3);
				text = slash >= 0 ? text.Substring(slash) : "/";
			}
			int question = text.IndexOf('?');
			path = question >= 0 ? text.Substring(0, question) : text;
			if (question < 0)
				return;
			foreach (string pair in text.Substring(question + 1).Split('&'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0)
					args[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
			}
		}

		private static int IntArg(Dictionary<string, string> args, string name, int fallback)
		{
			string value;
			int number;
			if (args.TryGetValue(name, out value) && int.TryParse(value, out number))
				return number;
			return fallback;
		}

		private static FBResult Success(Dictionary<string, object> dict)
		{
			FBResult result = new FBResult();
			result.ResultDictionary = dict;
			result.RawResult = JsonSerializer.Serialize<object>(dict, JsonOptions);
			return result;
		}

		private static FBResult Failure(string error)
		{
			FBResult result = new FBResult();
			result.Error = error;
			result.ResultDictionary = new Dictionary<string, object>();
			result.RawResult = JsonSerializer.Serialize<object>(new Dictionary<string, object> { { "error", error } }, JsonOptions);
			return result;
		}

		private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null)
				callback(result);
		}
	}
}
