/*
 * Bridges Unity code to an Android Java plugin class through the current activity. GetCurActivity
 * obtains that activity, and each other method calls a static method on the plugin class with it.
 * UI work such as the progress bar, clipboard and text input is posted with runOnUiThread, so it
 * runs after the C# call has returned. Version and device ID are read synchronously and returned
 * directly. Every method skips the plugin when no activity is found.
 */
using UnityEngine;
using System;

using SmartLocalization;

public class BQPlugin
{
	/// <summary>
	/// While this is true, ShowProgress neither shows nor hides the bar, so a bar already shown
	/// stays up until the flag is cleared and a hide call is made.
	/// </summary>
	public static bool s_bIgnoreProgress = false;

	/// <summary>
	/// Gets the activity through Unity's player class. The using block disposes only the class
	/// handle; the returned activity reference is left to the caller.
	/// </summary>
	public static AndroidJavaObject GetCurActivity()
	{
		AndroidJavaObject activity = null;
		
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			if(jc != null)
				activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		return activity;
	}

	public static void ShowProgress(bool bFlag, string strMsg = "")
	{
		if (s_bIgnoreProgress)
			return;

		AndroidJavaObject activity = GetCurActivity();

		if(activity != null)
		{
            // Android views may only be changed on the UI thread, so the show or hide call is
            // queued there instead of running inline.
            if (bFlag)
            {
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    // The lambda captures activity and strMsg, and the plugin class handle is
                    // created on the UI thread when the queued call runs.
                    AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                    bqmain.CallStatic("createProgressBar", activity, strMsg);
                }
                ));
            }
            else
            {
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                    bqmain.CallStatic("destroyProgressBar");
                }
                ));
            }
		}
	}

    public static void ShowQuidDlg()
    {
    }

    public static void CopyToClipboard(string str)
    {
        // The string is copied on the UI thread after this method returns, so a read right after
        // the call may not see it yet.
        AndroidJavaObject activity = GetCurActivity();
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                bqmain.CallStatic("copyToClipboard", activity, str);
            }
            ));
        }
    }

    /// <summary>
    /// Tells the plugin's completion method that the current activity finished; nothing is called
    /// without an activity.
    /// </summary>
    public static void CashslideComplete()
    {
        AndroidJavaObject activity = GetCurActivity();
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                bqmain.CallStatic("cashslideComplete", activity);
            }
            ));
        }
    }

    /// <summary>
    /// Asks the plugin for the app's version name synchronously; if there is no activity, the
    /// hard-coded string is returned instead.
    /// </summary>
    public static string GetBundleVersion()
    {
        string strVersion = "0.1.6";
        AndroidJavaObject activity = GetCurActivity();
        if (activity != null)
        {
            strVersion = new AndroidJavaClass("com.quarivel.bqplugin.bqmain").CallStatic<string>("getVersionName", activity);
        }
        return strVersion;
    }

    public static void ShowEditText(string strInit)
    {
        // Button labels are resolved in the current language on the Unity side, so the Java dialog
        // receives plain strings.
        string strSendBtn = LanguageManager.Instance.GetTextValue("Chat.InputField.Send");
        string strCancelBtn = LanguageManager.Instance.GetTextValue("Chat.InputField.Cancel");

        AndroidJavaObject activity = GetCurActivity();
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                bqmain.CallStatic("showEditText", activity, strInit, strSendBtn, strCancelBtn);
            }));
        }
    }

    static private AndroidJavaRunnable he;
    public static string GetDeviceID()
    {
        string strDeviceID = "";
        AndroidJavaObject activity = GetCurActivity();
        if (activity != null)
        {
            // The raw ID has its hyphens removed and is uppercased, so "ab-12-cd" becomes
            // "AB12CD"; without an activity the method returns an empty string.
            strDeviceID = new AndroidJavaClass("com.quarivel.bqplugin.bqmain").CallStatic<string>("getDeviceID", activity);
            strDeviceID = strDeviceID.Replace("-", "");
            strDeviceID = strDeviceID.ToUpper();
        }
        return strDeviceID;
    }
}
