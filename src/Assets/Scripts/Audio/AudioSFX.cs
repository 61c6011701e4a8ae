/*
 * Keeps a registry of sound-effect sources keyed by type. Each source joins the registry on Awake
 * and leaves it on OnDestroy. Find returns the first live match, and PlaySound reads the saved
 * mute flag each time it plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSFX : MonoBehaviour {

	private const string MUTED_KEY = "AudioSFXMuted";

	private static List<AudioSFX> instances = new List<AudioSFX>();

	public static bool muted {
		get { return PlayerPrefs.GetInt(MUTED_KEY, 0) == 1; }
	}

	[SerializeField] SFX.Type type;
	[SerializeField] AudioSource audioSource;

	void Awake () {
		instances.Add(this);
	}

	void OnDestroy () {
		instances.Remove(this);
	}

	public static AudioSFX Find(SFX.Type type) {
		foreach (AudioSFX audioSFX in instances) {
			// When two sources share a type, the first one registered wins; destroyed ones are
			// skipped.
			if (audioSFX && audioSFX.type == type) {
				return audioSFX;
			}
		}
		return null;
	}

	public static void SetMuted(bool value) {
		PlayerPrefs.SetInt(MUTED_KEY, value ? 1 : 0);
	}

	public void PlaySound() {
		if (!muted && audioSource) {
			audioSource.Play();
		}
	}
}
