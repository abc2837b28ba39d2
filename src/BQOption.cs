/*
 * Keeps user settings in static fields behind properties. Each setter saves its value to
 * PlayerPrefs as soon as it is set, and some setters also apply the change: music playback, loaded
 * voice sets, or the UI language. LoadOption reads every key, falling back to a default when a key
 * is missing, and assigns the result through these same setters. As a result, loading also writes
 * every value back and runs all the side effects. The setters for voice gender and language each
 * build voice paths from the other's field, so the order in which they are set matters.
 */
using UnityEngine;
using SmartLocalization;

public class BQOption {
	// 게임에서 상용할 설정 값들은 여기에 지정한다.
	// 	int		-> 접두어		의미		ex)nMaxRoleCount
	// 	foat	-> 접두어		의미		ex)fMoveSpeed
	// 	bool	-> 접두어		의미		ex)bIsGameOver
	//	char	-> 접두어		의미		ex)cMoveKey
	//	string	-> 접두어		의미		ex)strAniName
	//	object	-> 접두어		의미		ex)trFirePos

	private static string _strVoiceGender;
	private static string _strLanguage;
	private static int _nRoomType;
	private static string _strRoomSpeed;
	private static int _nRoomMaxPlayer;
	private static bool _bInviteRoom;
	
	private static bool _bBgm = true;
	public static bool bBgm{
		get{
			return _bBgm;
		}
		set{
			_bBgm = value;
			PlayerPrefs.SetInt("bgm_sound", _bBgm ? 1 : 0);

			// This reads UIBaseScene.active, so bBgm can only be set while a scene is active; the
			// flag and the pref are saved even when the scene does not use background music.
			if(UIBaseScene.active.bUseBgm)
			{
                // True resumes the current track, and false stops it.
                if (value)
                    BQSingleton<BQSoundManager>.Instance.PlayCurBgm();
                else
                    BQSingleton<BQSoundManager>.Instance.StopCurBGM(false);
            }
		}
	}

	private static bool _bSfx = true;
	public static bool bSfx{
		get{
			return _bSfx;
		}
		set{
			_bSfx = value;
			PlayerPrefs.SetInt("sfx_sound", _bSfx ? 1 : 0);
		}
	}

	private static bool _bVoice = true;
	public static bool bVoice{
		get{
			return _bVoice;
		}
		set{
			_bVoice = value;
			PlayerPrefs.SetInt("voice", _bVoice ? 1 : 0);
		}
	}

	public static string strVoiceGender{
		get{
			return _strVoiceGender;
		}
		set{
			_strVoiceGender = value;
			PlayerPrefs.SetString("voice_gender", _strVoiceGender);
			BQSingleton<BQSoundManager>.Instance.LoadCardrankVoice("Voice/Cardrank/" + _strVoiceGender);
			// Only "id" has its own game voice folder; every other language, "ko" included, falls
			// back to en-US.
			BQSingleton<BQSoundManager>.Instance.LoadGameVoice("Voice/Game/" + (_strLanguage == "id" ? "id" : "en-US") + "/" + _strVoiceGender);
        }
	}

	public static string strLanguage
	{
		get{
			return _strLanguage;
		}
		set{
			_strLanguage = value;
			PlayerPrefs.SetString("language", _strLanguage);
			
			// After the text language is switched, the game, welcome and dealer voice sets are
			// reloaded for it, and the game set also uses the current voice gender.
			LanguageManager.Instance.ChangeLanguage(_strLanguage);
			BQSingleton<BQSoundManager>.Instance.LoadGameVoice("Voice/Game/"  + ((_strLanguage == "id") ? "id" : "en-US") + "/" + _strVoiceGender);
			BQSingleton<BQSoundManager>.Instance.LoadWelcomeVoice("Voice/Welcome/"  + ((_strLanguage == "id") ? "id" : "en-US"));
			BQSingleton<BQSoundManager>.Instance.LoadDealerVoice("Voice/Dealer/"  + ((_strLanguage == "id") ? "id" : "en-US"));
		}
	}

	public static int nRoomType
	{
		get{
			return _nRoomType;
		}
		set{
			_nRoomType = value;
			PlayerPrefs.SetInt("room_type", _nRoomType);
		}
	}

	public static string strRoomSpeed
	{
		get{
			return _strRoomSpeed;
		}
		set{
			_strRoomSpeed = value;
			PlayerPrefs.SetString("room_speed", _strRoomSpeed);
		}
	}

    public static int nRoomMaxPlayer
    {
        get
        {
            return _nRoomMaxPlayer;
        }
        set
        {
            _nRoomMaxPlayer = value;
            PlayerPrefs.SetInt("room_max_player", _nRoomMaxPlayer);
        }
    }

    public static bool bInviteRoom
	{
		get{
			return _bInviteRoom;
		}
		set{
			_bInviteRoom = value;
			PlayerPrefs.SetInt("invite_room", _bInviteRoom ? 1 : 0);
		}
	}

	public static void LoadOption() {
 		// A missing key counts as on; only a stored 0 turns a flag off.
 		bBgm = PlayerPrefs.GetInt("bgm_sound", 1) == 0 ? false : true;
		bSfx = PlayerPrefs.GetInt("sfx_sound", 1) == 0 ? false : true;
		bVoice = PlayerPrefs.GetInt("voice", 1) == 0 ? false : true;
		// Gender is set before language. Its setter sees _strLanguage still unset on first load
		// and so loads en-US game voices. The strLanguage setter then reloads that path with the
		// correct language and the gender already in place.
		strVoiceGender = PlayerPrefs.GetString("voice_gender", "female");

		// If no language has been saved, the device's system language is used.
		strLanguage = PlayerPrefs.GetString("language", GetDefaultLanguageCode());

		nRoomType = PlayerPrefs.GetInt("room_type", 101010);
		
		strRoomSpeed = PlayerPrefs.GetString("room_speed", "normal");
        // By default, rooms allow the global maximum number of seats.
        nRoomMaxPlayer = PlayerPrefs.GetInt("room_max_player", BQGlobal.MaxPlayer);

		bInviteRoom = PlayerPrefs.GetInt("invite_room", 1) == 0 ? false : true;
	}

	/// <summary>
	/// Maps Korean to "ko" and Indonesian to "id"; English and any other system language give
	/// "en-US".
	/// </summary>
	static string GetDefaultLanguageCode() {
		string code = "en-US";
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Korean:
			code = "ko";
			break;
		case SystemLanguage.English:
			code = "en-US";
			break;
		case SystemLanguage.Indonesian:
			code = "id";
			break;
		}
		return code;
	}
}
