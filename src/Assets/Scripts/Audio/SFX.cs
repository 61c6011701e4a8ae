/*
 * Plays a sound effect picked by the serialized type; Start looks up the player once and, if this
 * object has a Button, calls PlaySound on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFX : MonoBehaviour {

	[System.Serializable]
	public enum Type {
		BUTTON_CLICKED,
		POPUP_IN,
		POPUP_OUT,
	}
	[SerializeField] Type type;

    Button button;
    AudioSFX audioSFX;

	// Use this for initialization
	void Start () {

        audioSFX = AudioSFX.Find(type);
        button = GetComponent<Button>();

        if(button) {
            button.onClick.AddListener(() => {
                PlaySound();
            });
        }
    }
	
    public void PlaySound() {
		// Does nothing when Start found no player, or when PlaySound is called before Start has
		// run.
		if (audioSFX){
            audioSFX.PlaySound();
        }
	}

}
