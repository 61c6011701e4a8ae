/*
 * Keeps every live music source at one volume set by a saved mute flag: each instance registers
 * itself on Awake and applies the flag at once, and SetMuted saves the flag, then re-applies it to
 * every registered instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioBGM : MonoBehaviour {

	private const string MUTED_KEY = "AudioBGMMuted";
	private const float VOLUME = 0.8f;

	private static List<AudioBGM> instances = new List<AudioBGM>();

	public static bool muted {
		get { return PlayerPrefs.GetInt(MUTED_KEY, 0) == 1; }
	}

	[SerializeField] AudioSource audioSource;

	void Awake () {
		instances.Add(this);
		Apply();
	}

	void OnDestroy () {
		instances.Remove(this);
	}

	public static void SetMuted(bool value) {
		PlayerPrefs.SetInt(MUTED_KEY, value ? 1 : 0);
		foreach (AudioBGM audioBGM in instances) {
			audioBGM.Apply();
		}
	}

	void Apply () {
		if (audioSource) {
			// Muting sets the volume to zero and does not stop playback.
			audioSource.volume = muted ? 0f : VOLUME;
		}
	}
}
