// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the settings that say who the signed-in user and the friends are.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	// Read each time they are needed, so a run (or a test) can change them between calls.
	internal static class FacebookSettings
	{
		public const string UserIdVariable = "BQ_FB_USER_ID";
		public const string UserNameVariable = "BQ_FB_USER_NAME";
		public const string FriendsVariable = "BQ_FB_FRIENDS";

		public static string UserId
		{
			get { return Read(UserIdVariable, "100000000000001"); }
		}

		public static string UserName
		{
			get { return Read(UserNameVariable, "Facebook User"); }
		}

		// "id:name,id:name"; entries without an id or a name are skipped.
		public static List<KeyValuePair<string, string>> Friends
		{
			get
			{
				List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
				string value = Environment.GetEnvironmentVariable(FriendsVariable);
				if (string.IsNullOrWhiteSpace(value))
					return friends;
				foreach (string entry in value.Split(','))
				{
					int colon = entry.IndexOf(':');
					if (colon <= 0)
						continue;
					string id = entry.Substring(0, colon).Trim();
					string name = entry.Substring(colon + 1).Trim();
					if (id.Length > 0 && name.Length > 0)
						friends.Add(new KeyValuePair<string, string>(id, name));
				}
				return friends;
			}
		}

		public static string TokenFor(string userId)
		{
			return "token-" + userId;
		}

		public static string BusinessTokenFor(string userId)
		{
			return "business-" + userId;
		}

		private static string Read(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
		}
	}
}
