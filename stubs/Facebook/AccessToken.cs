// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the access token of the signed-in user.
namespace Facebook.Unity
{
	public class AccessToken
	{
		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}

		// Null while nobody is signed in.
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		public string TokenString { get; private set; }
	}
}
