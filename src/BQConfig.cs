using UnityEngine;

/// <summary>
/// G config.
/// </summary>
public class BQConfig : ScriptableObject 
{
	/// <summary>
	/// Client settings stored as an asset; clientVersion defaults to "1.0.0".
	/// </summary>
	public bool				autoBuyIn			= true;
	public string 			clientVersion		= "1.0.0";
}
