/// <summary>
/// Plays a sound effect type through its registered AudioSFX, if there is one.
/// </summary>
public static class AudioManager {

	public static void Play(SFX.Type type) {
		AudioSFX audioSFX = AudioSFX.Find(type);
		if (audioSFX) {
			audioSFX.PlaySound();
		}
	}
}
