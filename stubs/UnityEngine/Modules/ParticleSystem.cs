// Stand-in for Unity's UnityEngine.ParticleSystem: only what the game calls. Nothing is drawn; a play lasts 1 second of Time.time.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Unity takes a play's length from main.duration and may loop it. Here every play ends one
		/// second after Play.
		/// </summary>
		const float Duration = 1f;

		public Color startColor = Color.white;

		bool playing;
		float startTime;
		float aliveUntil = float.NegativeInfinity;

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public Color startColor
			{
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}

		public MainModule main => new MainModule(this);

		public void Play()
		{
			playing = true;
			startTime = Time.time;
			aliveUntil = startTime + Duration;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Clear()
		{
			aliveUntil = Time.time;
		}

		public bool isPlaying => playing && Time.time - startTime < Duration;

		public bool IsAlive()
		{
			return isPlaying || Time.time < aliveUntil;
		}

		public float time
		{
			get { return isPlaying ? Time.time - startTime : 0f; }
			set
			{
				startTime = Time.time - value;
				if (playing)
				{
					aliveUntil = startTime + Duration;
				}
			}
		}
	}
}
