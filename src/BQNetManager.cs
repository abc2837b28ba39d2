using UnityEngine;
using Sfs2X;
using Sfs2X.Util;

/// <summary>
/// Keeps the SmartFox connection between scenes and runs its queued events each frame. Also holds
/// the sign-up server's address and the URLs the welcome reply sends.
/// </summary>
public class BQNetManager : BQSingleton<BQNetManager>
{
	private const string strSignupZone = "BQSignup";
	private const string strServerZone = "BQServer";

	// null means offline. Only a successful game login sets it (UIIntroScene.OnLogin).
	public SmartFox smartFox = null;

	// The sign-up server; the game server's address comes in its sign_up reply.
	public string strSignupHost = "127.0.0.1";
	public int nSignupPort = 9933;

	public string strXimpayUrl = string.Empty;
	public string strEventNewsUrl = string.Empty;

	// When false the network status indicator stays hidden.
	public bool bCheckNetStatus = true;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void Update()
	{
		// ThreadSafeMode queues the events until this call.
		if (smartFox != null)
		{
			smartFox.ProcessEvents();
		}
	}

	public ConfigData GetSignupConfigData()
	{
		return MakeConfigData(strSignupHost, nSignupPort, strSignupZone);
	}

	public ConfigData GetLoginConfigData(string strHost, int nPort)
	{
		return MakeConfigData(strHost, nPort, strServerZone);
	}

	ConfigData MakeConfigData(string strHost, int nPort, string strZone)
	{
		ConfigData cfg = new ConfigData();
		cfg.Host = strHost;
		cfg.Port = nPort;
		cfg.Zone = strZone;
		return cfg;
	}
}
