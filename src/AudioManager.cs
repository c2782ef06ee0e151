/*
 * Keeps one AudioManager alive across scene loads behind a static accessor, holding effect and
 * background-music sources plus two current-name strings.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    private static AudioManager instance;
    public static AudioManager Instance{
		get{return instance;}
	}

	private void Awake() {
		// A later copy destroys its own GameObject, so the first instance stays registered.
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
		} else {
			instance = this;
		}
        DontDestroyOnLoad(this.gameObject);
	}

    // Audio players components.
    private AudioClip ac;
    private AudioClip acBGM;
    public AudioSource audioEffect = new AudioSource();
    public AudioSource audioBGM = new AudioSource();

    private string curMusicName = "";
    private string curBGMName = "";
}
