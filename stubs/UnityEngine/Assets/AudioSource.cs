// Stands in for UnityEngine.AudioSource: plays a clip in simulated time; it is playing until stopped, paused, or the clip's length has passed.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		AudioClip current;
		float volumeLevel = 1f;
		bool playing, paused;
		float startedAt, pausedAfter;

		public AudioClip clip
		{
			get { return current; }
			set { if (!ReferenceEquals(current, value)) { current = value; playing = paused = false; } }
		}
		public bool loop { get; set; }
		public float volume { get { return volumeLevel; } set { volumeLevel = Mathf.Clamp01(value); } }
		public bool isPlaying
		{
			get { return playing && current != null && isActiveAndEnabled && (loop || Engine.time - startedAt < current.length); }
		}

		/// Plays from the start, or on from where Pause left it.
		public void Play()
		{
			if (current == null)
				return;
			startedAt = paused ? Engine.time - pausedAfter : Engine.time;
			playing = true;
			paused = false;
		}
		public void Pause()
		{
			if (!isPlaying)
				return;
			pausedAfter = Engine.time - startedAt;
			playing = false;
			paused = true;
		}
		public void Stop() { playing = paused = false; }
		/// Plays on from where Pause left it; does nothing unless paused.
		public void UnPause() { if (paused) Play(); }
	}
}
