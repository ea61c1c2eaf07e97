/*
 * Keeps a single Audio object across scene loads, destroying any later copy, and loops the
 * background clip on its AudioSource; other scripts reach its clips and source through instance.
 */
using UnityEngine;

public class Audio : MonoBehaviour {

	public static Audio instance;

	public AudioSource source;
	public AudioClip bgMenuClup;
	public AudioClip[] zbDead;
	public AudioClip arrowHit;
	public AudioClip levelUp;
	public AudioClip iceCrash;

	void Awake(){

		if (instance == null) {

			DontDestroyOnLoad (gameObject);
		
			instance = this;
		} else if (instance != null) {
		
			Destroy (gameObject);
		}
	}
	// Use this for initialization
	void Start () {

		PlayBg ();

	}

	public void PlayBg(){

		source.clip = bgMenuClup;

		source.Play ();

		source.loop = true;

	}
}
