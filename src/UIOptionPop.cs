/*
 * Binds the option popup's toggles to BQOption: SetInfo copies the stored values onto every
 * toggle, and each handler writes one value back to BQOption, then calls SetInfo so the whole
 * panel matches what BQOption now holds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options: music, sound effects, voice, voice gender and language. BQOption saves and applies each one.
/// </summary>
public class UIOptionPop : UIBasePop
{
	/// <summary>
	/// Set by Awake to the latest instance that woke.
	/// </summary>
	public static UIOptionPop active;

	public Toggle tglBgm;
	public Toggle tglSfx;
	public Toggle tglVoice;
	public Toggle tglFemale;
	public Toggle tglMale;
	public Toggle tglEnglish;
	public Toggle tglIndonesian;
	public Toggle tglKorean;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	/// <summary>
	/// Gender and language are compared as exact strings, so a stored value other than those listed
	/// here turns every toggle of that group off.
	/// </summary>
	public void SetInfo()
	{
		tglBgm.isOn = BQOption.bBgm;
		tglSfx.isOn = BQOption.bSfx;
		tglVoice.isOn = BQOption.bVoice;
		tglFemale.isOn = BQOption.strVoiceGender == "female";
		tglMale.isOn = BQOption.strVoiceGender == "male";
		tglEnglish.isOn = BQOption.strLanguage == "en-US";
		tglIndonesian.isOn = BQOption.strLanguage == "id";
		tglKorean.isOn = BQOption.strLanguage == "ko";
	}

	public void OnBgmValueChanged(bool bOn) { BQOption.bBgm = bOn; SetInfo(); }
	public void OnSfxValueChanged(bool bOn) { BQOption.bSfx = bOn; SetInfo(); }
	public void OnVoiceValueChanged(bool bOn) { BQOption.bVoice = bOn; SetInfo(); }
	public void OnVoiceGenderBtn(string strGender) { BQOption.strVoiceGender = strGender; SetInfo(); }
	public void OnLanguageBtn(string strLanguage) { BQOption.strLanguage = strLanguage; SetInfo(); }

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
