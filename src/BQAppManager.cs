using Facebook.Unity;
using UnityEngine;

public class BQAppManager : BQSingleton<BQAppManager> 
{
	void Awake ()
	{
		// Keeps this manager's object alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		// Caps rendering at 30 frames per second.
		Application.targetFrameRate = 30;

		// 환경 설정 정보 읽기
		BQOption.LoadOption();

		// 사운드 로드
		BQSingleton<BQSoundManager>.Instance.LoadSounds();

		// 등장 아바타 데이터 로드
		BQSingleton<BQDataManager>.Instance.LoadData();

		// 언어팩 로드
		BQSingleton<BQLangManager>.Instance.LoadLangData();

		// In-app product manager 초기화
        BQSingleton<BQIAPManager>.Instance.Init();

		// Tapjoy manager 초기화
		BQSingleton<BQTapjoyManager>.Instance.Init();

		// 프레임 카운터
		ShowFpsCounter();

		BQUtil.DebugLog("Device ID : " +BQPlugin.GetDeviceID());
	}

	void ShowFpsCounter()
	{
	}
}
