// Stand-in for Unity's UnityEngine.Random: only what the game calls. Seeded by GAME_SEED if set, else 1.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator;

		static System.Random Generator
		{
			get
			{
				if (generator == null)
				{
					// Unlike Unity, which seeds differently each run, every run repeats the same
					// sequence unless GAME_SEED changes.
					int seed = 1;
					string text = System.Environment.GetEnvironmentVariable("GAME_SEED");
					if (!string.IsNullOrEmpty(text) && int.TryParse(text.Trim(), out int parsed))
					{
						seed = parsed;
					}
					generator = new System.Random(seed);
				}
				return generator;
			}
		}

		// Engine.Reset starts the sequence again from the seed.
		internal static void Reset()
		{
			generator = null;
		}

		// min inclusive, max exclusive (min when the range is empty)
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return Generator.Next(min, max);
		}

		// both ends inclusive
		public static float Range(float min, float max)
		{
			return min + (float)Generator.NextDouble() * (max - min);
		}
	}
}
