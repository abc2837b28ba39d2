// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the delegate types and HttpMethod that the scripts use.
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}
}
