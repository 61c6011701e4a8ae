// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: only what the game calls. Nothing is heard; a clip lasts 1 second of Time.time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Always 1 second here, unlike Unity, where it is the clip's real length.
		/// </summary>
		public float length => 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		bool playing;
		float startTime;

		float ClipLength => clip != null ? clip.length : 1f;

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		public bool isPlaying => playing && (loop || Time.time - startTime < ClipLength);

		public float time
		{
			get
			{
				if (!isPlaying)
				{
					return 0f;
				}
				float t = Time.time - startTime;
				return loop ? t % ClipLength : t;
			}
			set { startTime = Time.time - value; }
		}
	}
}
