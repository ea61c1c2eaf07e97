/*
 * Drives the main menu and the level selector. Awake numbers each level button and locks those
 * past the saved unlock level, and Start applies the saved sound setting. Button handlers switch
 * panels, load the game scene or toggle sound. selectedLevel is static, so it carries over into
 * the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	public static int selectedLevel;

	public GameObject levelSelector;

	public GameObject mainMenu;

	[SerializeField]
	private Text[] levelNumber;

	[SerializeField]
	private Image[] levelImg;

	[SerializeField]
	private Sprite lockSpr;

	[SerializeField]
	private Sprite unlockSpr;

	public Image sound;

	public Sprite audioOn;
	public Sprite audioOff;

	void Awake(){
		SetLevelNumber ();
		LevelUnlockSystem ();
	}

	void Start(){
	
		AudioSystem ();
	
	}

	public void MainMenu(int index){

		switch (index) {

		case 1:
			Application.LoadLevel (1);
			break;
		case 2:
			if (levelSelector == null) {

				Debug.Log ("Level Selector Object Is Null");

				return;
			}
			if (mainMenu == null) {

				Debug.Log ("Main Menu Object Is Null");

				return;
			}
			levelSelector.SetActive (true);

			mainMenu.SetActive (false);
			break;
		case 3:
			Application.OpenURL ("https://play.google.com/store/apps/");
			break;

		case 4:
			if (levelSelector == null) {
				
				Debug.Log ("Level Selector Object Is Null");

				return;
			}
			if (mainMenu == null) {

				Debug.Log ("Main Menu Object Is Null");

				return;
			}
			levelSelector.SetActive (false);

			mainMenu.SetActive (true);


			break;


		}


	}

	private void SetLevelNumber(){
	
		for (int i = 0; i < levelNumber.Length; i++) {
		
			// Buttons show one-based numbers while levelIndex stays zero-based, so label 1 selects
			// index 0.
			levelNumber [i].text = (i + 1).ToString ();

			levelNumber [i].transform.parent.gameObject.GetComponent<LevelButton> ().levelIndex = i;
		}

	}

	private void LevelUnlockSystem(){

		for (int i =0;i<levelImg.Length;i++) {

			// A saved level of 2 unlocks indices 0 to 2; a missing key reads as 0, so only the
			// first level is open.
			if (i > PlayerPrefs.GetInt ("level")) {
			
				levelImg[i].sprite = lockSpr;
				levelImg [i].gameObject.GetComponent<Button> ().interactable = false;


			} else {
			
				levelImg[i].sprite = unlockSpr;
				levelImg [i].gameObject.GetComponent<Button> ().interactable = true;

			}


		}

	}

	public void PlayGame(){

		Application.LoadLevel (1);

	}
	private void AudioSystem(){

		// Saved 0 means sound on and 1 means muted, and a missing key counts as on. With no Audio
		// object the icon is left unchanged.
		if (PlayerPrefs.GetInt ("aduio") == 0) {
			if (Audio.instance == null) {
				return;
			}
			Audio.instance.source.volume = 1;

			sound.sprite = audioOn;

		} else if (PlayerPrefs.GetInt ("aduio") == 1) {
			if (Audio.instance == null) {
				return;
			}
			Audio.instance.source.volume = 0;

			sound.sprite = audioOff;
		}
	}

	public void SetAudio(){

		// Flips the saved flag, then reapplies it so the volume and the icon follow.
		if (PlayerPrefs.GetInt ("aduio") == 0) {

			PlayerPrefs.SetInt ("aduio", 1);
		} else if (PlayerPrefs.GetInt ("aduio") == 1) {

			PlayerPrefs.SetInt ("aduio", 0);
		}

		AudioSystem ();
	}
}
