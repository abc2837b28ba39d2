using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Small shared helpers: logging, gold and time texts, and bulk changes to the UI under an object.
/// </summary>
public static class BQUtil
{
	// Longest text AdjustLimitText leaves before it cuts and adds "...".
	public const int nLimitTextLength = 20;

	// The highest VIP rank with a name (and a profile line sprite).
	public const int nMaxVipRank = 5;

	public static void DebugLog(string strMsg)
	{
		Debug.Log(strMsg);
	}

	public static void DebugLogWarning(string strMsg)
	{
		Debug.Log("Warning: " + strMsg);
	}

	/// <summary>
	/// Below a million the amount is written in full with group separators ("12,345"). From a
	/// million up it is cut, not rounded, to two decimals of M, B or T ("1.23M", "5B"), so nearby
	/// amounts can give the same text. bDollar puts "$" in front.
	/// </summary>
	public static string ConvertGoldstring(long gold, bool bDollar = false)
	{
		string strSign = gold < 0 ? "-" : string.Empty;
		decimal amount = Math.Abs((decimal)gold);
		string strGold;

		if (amount >= 1000000000000m) strGold = Shorten(amount / 1000000000000m) + "T";
		else if (amount >= 1000000000m) strGold = Shorten(amount / 1000000000m) + "B";
		else if (amount >= 1000000m) strGold = Shorten(amount / 1000000m) + "M";
		else strGold = amount.ToString("#,##0");

		return strSign + (bDollar ? "$" : string.Empty) + strGold;
	}

	static string Shorten(decimal value)
	{
		return (Math.Truncate(value * 100m) / 100m).ToString("#,##0.##");
	}

	/// <summary>
	/// Destroys every child of go. They are detached and hidden first, so the list can be refilled
	/// and read back in the same frame without them.
	/// </summary>
	public static void RemoveAllChildren(GameObject go)
	{
		if (go == null)
			return;

		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			if (child.parent != go.transform)
				continue;
			child.gameObject.SetActive(false);
			child.SetParent(null, false);
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void SetAlphaAllUIChildren(GameObject go, float alpha)
	{
		if (go == null)
			return;

		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
			g.canvasRenderer.SetAlpha(alpha);
	}

	public static void CrossFadeAlphaAllUIChildren(GameObject go, float alpha, float duration, bool bIgnoreTimeScale = true)
	{
		if (go == null)
			return;

		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
			g.CrossFadeAlpha(alpha, duration, bIgnoreTimeScale);
	}

	public static void SetColorAllUiChildren(GameObject go, Color32 color)
	{
		if (go == null)
			return;

		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
			g.color = color;
	}

	/// <summary>
	/// Safe on a coroutine that never started (null).
	/// </summary>
	public static void StopCrtn(MonoBehaviour owner, Coroutine crtn)
	{
		if (owner != null && crtn != null)
			owner.StopCoroutine(crtn);
	}

	/// <summary>
	/// Cuts the text to nLimitTextLength characters and marks the cut with "...".
	/// </summary>
	public static void AdjustLimitText(Text txt)
	{
		if (txt == null || txt.text.Length <= nLimitTextLength)
			return;

		txt.text = txt.text.Substring(0, nLimitTextLength) + "...";
	}

	/// <summary>
	/// Colours the whisper target, the "@nickname" word that the whisper list puts in front of a
	/// message. A text without one comes back unchanged.
	/// </summary>
	public static string SetNicknameColor(string str, Color32 color)
	{
		if (string.IsNullOrEmpty(str))
			return str;

		int nStart = str.IndexOf('@');
		if (nStart < 0)
			return str;

		int nEnd = str.IndexOf(' ', nStart);
		if (nEnd < 0)
			nEnd = str.Length;

		string strColor = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
		return str.Substring(0, nStart) + "<color=#" + strColor + ">" + str.Substring(nStart, nEnd - nStart) + "</color>" + str.Substring(nEnd);
	}

	/// <summary>
	/// Seconds ago as "Just now", minutes, hours or days ago.
	/// </summary>
	public static string GetAgoString(long secondsAgo)
	{
		if (secondsAgo < 60)
			return LanguageManager.Instance.GetTextValue("Util.Ago.JustNow");
		if (secondsAgo < 3600)
			return string.Format(LanguageManager.Instance.GetTextValue("Util.Ago.Minutes"), secondsAgo / 60);
		if (secondsAgo < 86400)
			return string.Format(LanguageManager.Instance.GetTextValue("Util.Ago.Hours"), secondsAgo / 3600);
		return string.Format(LanguageManager.Instance.GetTextValue("Util.Ago.Days"), secondsAgo / 86400);
	}

	/// <summary>
	/// Seconds left as "mm:ss", or "h:mm:ss" from an hour up; below 0 shows "00:00".
	/// </summary>
	public static string GetTimeString(long seconds)
	{
		if (seconds < 0)
			seconds = 0;

		long h = seconds / 3600;
		long m = seconds % 3600 / 60;
		long s = seconds % 60;

		if (h > 0)
			return h.ToString() + ":" + m.ToString("00") + ":" + s.ToString("00");
		return m.ToString("00") + ":" + s.ToString("00");
	}

	/// <summary>
	/// The rank name of a VIP level, 0 to nMaxVipRank; levels outside are clamped.
	/// </summary>
	public static string GetVipRankString(int vipLevel)
	{
		int nRank = Mathf.Clamp(vipLevel, 0, nMaxVipRank);
		return LanguageManager.Instance.GetTextValue("Util.VipRank." + nRank.ToString());
	}

	public static string UppercaseFirst(string str)
	{
		if (string.IsNullOrEmpty(str))
			return string.Empty;

		return char.ToUpper(str[0]) + str.Substring(1);
	}

	/// <summary>
	/// The element's rect in screen pixels, origin at the top left as the native web view takes
	/// it. The canvas (else the hierarchy's root) is taken to cover the screen one unit a pixel.
	/// </summary>
	public static Rect GetScreenRect(RectTransform rt, Canvas canvas)
	{
		Rect r = rt.rect;
		float fLeft = rt.position.x + r.xMin;
		float fTop = rt.position.y + r.yMax;

		float fScreenLeft = 0f;
		float fScreenTop = 0f;
		RectTransform screen = (canvas != null ? canvas.transform : rt.root) as RectTransform;
		if (screen != null)
		{
			fScreenLeft = screen.position.x + screen.rect.xMin;
			fScreenTop = screen.position.y + screen.rect.yMax;
		}

		return new Rect(fLeft - fScreenLeft, fScreenTop - fTop, r.width, r.height);
	}

	/// <summary>
	/// One line for the invitation banner: room number, buy-in and speed.
	/// </summary>
	public static string GetSimpleRoomInfoString(RoomInfo roomInfo)
	{
		string strSpeed;
		switch (roomInfo.speed)
		{
		case "normal":
			strSpeed = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Normal");
			break;
		case "fast":
			strSpeed = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Fast");
			break;
		default:
			strSpeed = UppercaseFirst(roomInfo.speed);
			break;
		}

		return string.Format(LanguageManager.Instance.GetTextValue("Util.SimpleRoomInfo"),
			roomInfo.room_id, ConvertGoldstring(roomInfo.buy_in, true), strSpeed);
	}

	/// <summary>
	/// This client is the Android build.
	/// </summary>
	public static string GetOSString()
	{
		return "android";
	}

	/// <summary>
	/// A guest's nickname: "Guest" and five random digits.
	/// </summary>
	public static string GenerateNickname()
	{
		return "Guest" + UnityEngine.Random.Range(10000, 100000).ToString();
	}
}
