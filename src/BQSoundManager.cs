/*
 * Keeps audio clips loaded from Resources folders in dictionaries keyed by clip name. Each sound
 * is played by adding a new AudioSource component to this manager's own GameObject, so the stop,
 * pause and clear methods work by scanning every AudioSource on that object. One-shot sources are
 * removed by coroutines after the clip's length, while looping ones stay until a stop call removes
 * them. Background music is tracked through CurBgm, and switching tracks fades the old source out
 * and the new one in. LoadSounds must run before PlayBGM, StopBGM or PlaySfx, because those look
 * clips up only in DicSound. BQOption flags decide whether music, effects or voices actually
 * sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BQSoundManager : BQSingleton<BQSoundManager>
{
	public AudioClip WelcomeVoice;
	/// <summary>
	/// Source of the current music. PlayBGM replaces it and StopCurBGM nulls it, while CurBgmName
	/// keeps the last name so PlayCurBgm can restart that track.
	/// </summary>
	AudioSource CurBgm;
	string CurBgmName;

	/// <summary>
	/// Set once by PlayWelcomeVoice and never reset in this class, so the welcome clip is tried at
	/// most once per instance.
	/// </summary>
	bool bPlayedWelcom;

	/// <summary>
	/// Durations in seconds, passed to FadeVolume.
	/// </summary>
	float FadeInTime = 2.5f;
	float FadeOutTime = 0.5f;

	/// <summary>
	/// Holds both BGM and Sfx clips. If a name exists in both folders, the BGM clip wins, because
	/// LoadBGM runs first and later duplicates are skipped.
	/// </summary>
	public Dictionary<string, AudioClip> DicSound = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicCardrankVoice = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicGameVoice = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicDealerVoice = new Dictionary<string, AudioClip>();

	void Awake() {
		// Lets the loaded clips and the playing sources on this object outlive scene loads.
		DontDestroyOnLoad(this);
	}

	public void LoadSounds()
	{
		// Loading runs only while DicSound is empty, so repeat calls do nothing once clips exist.
		// If both folders are empty, every call tries again.
		if (DicSound.Count == 0) {
			LoadBGM();
			LoadSfx();
		}
	}

	void LoadBGM()
	{
		AudioClip[] clips = Resources.LoadAll<AudioClip>("BGM");

		if (clips != null) {
			for (int i = 0; i < clips.Length; ++i)
				if (clips[i] != null && !DicSound.ContainsKey (clips [i].name))
					DicSound.Add (clips [i].name, clips [i]);
		}
	}

	void LoadSfx()
	{
		AudioClip[] clips = Resources.LoadAll<AudioClip> ("Sfx");

		if (clips != null) {
			for (int i = 0; i < clips.Length; ++i)
				if (clips[i] != null && !DicSound.ContainsKey(clips[i].name))
					DicSound.Add(clips[i].name, clips[i]);
		}
	}

	public void LoadCardrankVoice(string strPath)
	{
		// Clearing first makes each call replace the whole voice set, so clips from a previous
		// path are dropped.
		DicCardrankVoice.Clear ();
		AudioClip[] voices = Resources.LoadAll<AudioClip> (strPath);
		for (int i = 0; i < voices.Length; ++i)
			if (voices[i] != null && !DicCardrankVoice.ContainsKey (voices[i].name))
				DicCardrankVoice.Add (voices[i].name, voices[i]);	
	}

	public void LoadGameVoice(string strPath)
	{
		DicGameVoice.Clear ();
		AudioClip[] voices = Resources.LoadAll<AudioClip> (strPath);

		for (int i = 0; i < voices.Length; ++i)
			if (voices[i] != null && !DicGameVoice.ContainsKey (voices[i].name))
				DicGameVoice.Add (voices[i].name, voices[i]);
	}

	public void LoadDealerVoice(string strPath)
	{
		DicDealerVoice.Clear ();
		AudioClip[] voices = Resources.LoadAll<AudioClip> (strPath);

		for (int i = 0; i < voices.Length; ++i)
			if (voices[i] != null && !DicDealerVoice.ContainsKey (voices[i].name))
				DicDealerVoice.Add (voices[i].name, voices[i]);
	}

	public void LoadWelcomeVoice(string strPath)
	{
		// Expects a clip named welcome under strPath. A miss leaves WelcomeVoice null, which
		// PlayWelcomeVoice checks.
		WelcomeVoice = Resources.Load<AudioClip> (strPath + "/" + "welcome");
	}

	IEnumerator DestroyAudioSrc(AudioSource src)
	{
		yield return new WaitForSeconds (src.clip.length);
		DestroyImmediate (src);
	}

	public void PlaySoundClip(AudioClip clip, bool bLoop, float vol=1)
	{
		AudioSource src = gameObject.AddComponent<AudioSource> ();

		src.clip = clip;
		src.loop = bLoop;
		src.volume = vol;
		src.Play ();

		// Looping sources get no cleanup coroutine. StopSoundClip removes them instead.
		if (!bLoop)
			StartCoroutine (DestroyAudioSrc (src));
	}

	public void StopSoundClip(AudioClip clip)
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource> ();
		foreach (AudioSource source in sources) {
			// Only the first source holding this clip is stopped.
			if (source.clip == clip) {
				source.Stop ();
				// A looping source has no cleanup coroutine, so it is removed here.
				if (source.loop)
					Destroy (source);
				break;
			}
		}
	}

	public void Pause()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource> ();

		foreach (AudioSource source in sources) {
			if (source.clip != null)
				source.Pause ();
		}
	}

	public void Continue()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource> ();

		foreach (AudioSource source in sources) {
			if (source.clip != null)
				source.UnPause ();
		}
	}

	public void ClearAll()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < sources.Length; ++i)
			DestroyImmediate (sources[i]);
	}


	public void PlayBGM(string name)
	{
		PlayBGM (name, 0.7f);
	}
		
	public AudioSource PlayBGM(string name, float vol)
	{
		if (string.IsNullOrEmpty (name))
			return null;

		AudioClip clip = GetAudioClip(name);
		if (clip == null)
			return null;

		if (CurBgm != null) {
			// If the same track is already playing, the existing source is returned instead of
			// restarting it. If the same name is loaded but not playing, for example because bBgm
			// was off, a fresh source still replaces it.
			if (CurBgm.clip.name == name && CurBgm.isPlaying == true)
				return CurBgm;

			// The old source fades to zero over FadeOutTime, and FadeVolume then destroys it.
			StartCoroutine (FadeVolume (CurBgm, CurBgm.volume, 0, FadeOutTime));
		}

		// change bgm file, and fade in it
		CurBgm = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		CurBgm.clip = clip;
		CurBgm.volume = vol;
		CurBgm.loop = true;
		CurBgmName = name;

		//new bgm music fade in
		StartCoroutine( FadeVolume(CurBgm, 0, vol, FadeInTime) );

		if (BQOption.bBgm == true)
			CurBgm.Play ();

		return CurBgm;
	}

	public void PlayCurBgm()
	{
		// Before any PlayBGM call CurBgmName is null, so this returns early.
		PlayBGM(CurBgmName);
	}

	public void StopBGM(string name)
	{
		AudioClip Aud = GetAudioClip(name);
		if (Aud == null)
			return;

		AudioSource[] bgms = gameObject.GetComponents<AudioSource>();
		AudioSource target = null;

		if (bgms == null)
			return;

		foreach(AudioSource bgm in bgms ) {
			// Fades only the first source whose clip has this name. The fade destroys that source
			// once it reaches zero.
			if( bgm.clip.name == name ) {
				target = bgm;
				break;
			}
		}
		if (target != null) {
			StartCoroutine (FadeVolume (target, target.volume, 0, FadeOutTime));
		}
	}

	public void StopBGM(AudioSource asrc)
	{
		if (asrc == null)
			return;

		StartCoroutine (FadeVolume (asrc, asrc.volume, 0, FadeOutTime));
	}


	public void StopCurBGM(bool bImmadiately = false)
	{
		if (CurBgm == null)
			return;

		// In the non-immediate branch the source is already stopped, so its fade is silent and
		// serves to destroy the source at the end. CurBgm is nulled at once so the next PlayBGM
		// does not treat this source as current.
		CurBgm.Stop ();

		if (bImmadiately == true) {
			DestroyImmediate(CurBgm);
			CurBgm = null;
		} else {
			StartCoroutine (FadeVolume (CurBgm, CurBgm.volume, 0, FadeOutTime));
			CurBgm = null;
		}
	}

	// stop all playing sounds
	public void StopAllSounds()
	{
		AudioSource[] bgms = gameObject.GetComponents<AudioSource>();
		if (bgms == null)
			return;

		foreach(AudioSource bgm in bgms ) {
			if( bgm.isPlaying)
				bgm.Stop();
		}

		// The current music source is destroyed, as PlayBGM adds a new one; other stopped sources stay
		// stopped through Pause and Continue, which resumes only paused sources.
		StopCurBGM (true);
	}


	// effect sound play
	public AudioSource PlaySfx(string name, bool bloop=false)
	{
		return PlaySfx (name, 1f, bloop);
	}

	public void StopSfx(string name)
	{
		AudioSource[] sfxs = gameObject.GetComponents<AudioSource>();
		if (sfxs == null)
			return;

		foreach(AudioSource sfx in sfxs ) {
			if( sfx.clip != null && sfx.clip.name == name ) {
				sfx.Stop();
				// Destroy takes effect at the end of the frame. It removes looping effects that
				// have no cleanup coroutine.
				Destroy(sfx);
				break;
			}
		}
	}

	public void PlaySfxDelayed(string name, float delay)
	{
		StartCoroutine (PlaySfxDelayedCrtn (name, delay));
	}

	IEnumerator PlaySfxDelayedCrtn(string name, float delay)
	{
		yield return new WaitForSeconds (delay);
		PlaySfx(name, 1f, false);
	}

	public AudioSource PlaySfx(string name, float vol, bool bloop=false)
	{
		// With effects off, nothing is looked up and null is returned.
		if (BQOption.bSfx == true) {
			AudioClip clip = GetAudioClip (name);
			if (clip == null)
				return null;

			AudioSource src = gameObject.AddComponent (typeof(AudioSource)) as AudioSource;

			src.clip = clip;
			src.volume = vol;
			src.loop = bloop;
			src.Play ();

			if (!bloop)
				StartCoroutine (StopEffect (src));
			return src;
		} 

		return null;
	}

	public void PlayCardrankVoice(string name)
	{
		if (BQOption.bVoice && DicCardrankVoice.Count > 0) {
			if (DicCardrankVoice.ContainsKey(name)) {
				AudioClip clip = DicCardrankVoice [name];

				if (clip != null) {
					AudioSource src = gameObject.AddComponent (typeof(AudioSource)) as AudioSource;

					src.clip = clip;
					src.volume = 1f;
					src.Play ();
					StartCoroutine (StopEffect (src));
				}
			}
		}
	}

	public void PlayGameVoice(string name)
	{
		if (BQOption.bVoice && DicGameVoice.Count > 0) {
			if (DicGameVoice.ContainsKey (name)) {
				AudioClip clip = DicGameVoice [name];

				if (clip != null) {
					AudioSource src = gameObject.AddComponent (typeof(AudioSource)) as AudioSource;

					src.clip = clip;
					src.volume = 1f;
					src.Play ();
					StartCoroutine (StopEffect (src));
				}
			}
		}
	}

	public void PlayDealerVoice()
	{
		if (BQOption.bVoice && DicDealerVoice.Count > 0) {
			AudioSource src = gameObject.AddComponent (typeof(AudioSource)) as AudioSource;
			// The integer Random.Range excludes its maximum, so rand falls in 0..Count-1. With 3
			// clips and rand = 2, the third entry in enumeration order is chosen.
			int rand = Random.Range (0, DicDealerVoice.Count);

			int cnt = 0;
			foreach (KeyValuePair<string, AudioClip> entry in DicDealerVoice) {
				if (cnt == rand) {
					src.clip = entry.Value;
					break;
				}
				cnt++;
			}

			src.volume = 1f;
			src.Play ();
			StartCoroutine (StopEffect (src));
		}
	}

	public void PlayWelcomeVoice()
	{
		if (!bPlayedWelcom) {
			// The flag flips before the voice check, so a first call made with voices off still
			// blocks all later calls.
			bPlayedWelcom = !bPlayedWelcom;

			if (BQOption.bVoice && WelcomeVoice != null) {
				AudioSource src = gameObject.AddComponent (typeof(AudioSource)) as AudioSource;
				src.clip = WelcomeVoice;
				src.volume = 1f;
				src.Play ();
				StartCoroutine (StopEffect (src));
			}
		}
	}

	public IEnumerator StopEffect(AudioSource eff )
	{		
		yield return new WaitForSeconds(eff.clip.length);

		// Covers sources that StopSfx, ClearAll or StopSoundClip removed while this coroutine
		// waited.
		if (eff == null || eff.clip == null)
			yield break;

		eff.Stop();
		Destroy(eff);
	}

	/// <summary>
	/// Looks only in DicSound. Voice clips live in their own dictionaries.
	/// </summary>
	AudioClip GetAudioClip(string name)
	{
		if (DicSound == null || !DicSound.ContainsKey(name))
			return null;

		return DicSound[name];
	}

	IEnumerator FadeVolume(AudioSource target, float from, float to, float dur)
	{
		if (target == null)
			yield break;

		float t=0;
		// t grows by deltaTime/dur each frame. With dur 2.5 at 60 frames per second that is about
		// 150 frames. A null check each step ends the fade if the source was destroyed meanwhile.
		while( t<1f ) {
			if (target == null)
				yield break;
			
			target.volume = Mathf.Lerp (from, to, t);
			t+= Time.deltaTime/dur;
			yield return null;
		}
		// Only fades down to zero destroy the source. Fade-ins leave it in place.
		if (to == 0 && target != null) {
			target.Stop ();
			DestroyImmediate (target);
		}
	}
}
