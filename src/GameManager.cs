/*
 * Runs one level: Awake loads the selected level prefab, and Start ticks the score down by one per
 * second from 100 and counts the enemies once they have registered. Each kill adds the current
 * score to a saved total. The last kill unlocks the next level and shows the win panel two seconds
 * later, while a score of zero freezes time and shows the loss panel. Buttons reload, advance or
 * leave, and a saved flag toggles the shared audio.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class GameManager : MonoBehaviour {

	public static GameManager instance;
	private GameObject map;
	public List<GameObject> enemyList;

	public int totalEnemy;

	public int startScore;

	public GameObject completePanel;

	public Image sound;

	public Sprite audioOn;
	public Sprite audioOff;



	[Header("UI")]
	public Text scoreText;
	public Text levelSCore;
	public Text totalScore;
	public Text levelText;
	public Text loswWin;

	public GameObject retryBtn;

	public GameObject nextLevelBtn;


	void Awake(){

		instance = this;
		LoadMap ();
	}

	IEnumerator Start () {
		
	
		startScore = 100;

		scoreText.text = "SCORE:" + startScore.ToString ();

		InvokeRepeating ("CountScore", 1, 1);

		SetLevelText ();
		AudioSystem ();

		// Waits until the frame ends so enemies can add themselves in their Start before
		// totalEnemy is read from enemyList.
		yield return new WaitForEndOfFrame ();

		totalEnemy = enemyList.Count;
	}

	private void LoadMap(){

		// Loads the prefab named Level plus the one-based level number, so selectedLevel 4 loads
		// Level5 from Resources.
		map = Instantiate (Resources.Load ("Level" + (Menu.selectedLevel + 1).ToString (), typeof(GameObject))) as GameObject;

	}

	public void KillEnemy(){
	
		totalEnemy--;

		PlayerPrefs.SetInt ("totalscore", PlayerPrefs.GetInt ("totalscore") + startScore);

		if (totalEnemy == 0) {

			// Only clearing the highest unlocked level raises the saved unlock; replaying an
			// earlier level leaves it unchanged.
			if (PlayerPrefs.GetInt ("level") == Menu.selectedLevel) {
			
				PlayerPrefs.SetInt ("level", PlayerPrefs.GetInt ("level") + 1);
			}
			// Stops the countdown so the win score stays fixed and the loss branch cannot fire.
			CancelInvoke ("CountScore");

			Invoke ("WinGame", 2);



		}

	}

	public void WinGame(){

		Chartboost.showInterstitial(CBLocation.Default);

		levelSCore.text = startScore.ToString ();

		totalScore.text = PlayerPrefs.GetInt ("totalscore").ToString ();

		completePanel.SetActive (true);

		// Index 29 is the thirtieth and last level, so there is no next one.
		if (Menu.selectedLevel == 29) {
			nextLevelBtn.SetActive (false);
		
		}

		if (Audio.instance == null) {
			return;
		}

		Audio.instance.source.PlayOneShot (Audio.instance.levelUp);

	}

	public void WinGameBtn(int index){

		switch (index) {

		case 0:
			Time.timeScale = 1;
			Application.LoadLevel (Application.loadedLevel);
			break;
		case 1:
			Time.timeScale = 1;

			// The same scene reloads, and LoadMap then picks the next prefab from this incremented
			// static level.
			Menu.selectedLevel++;

			Application.LoadLevel (Application.loadedLevel);

			break;

		}

	}

	public void ToMenu(){
	
			Time.timeScale = 1;
			Application.LoadLevel (0);
	}

	public void CountScore(){

		startScore--;

		scoreText.text = "SCORE:" + startScore.ToString ();

		if (startScore == 0) {

			// Freezes play on a loss; both WinGameBtn cases and ToMenu restore timeScale to 1
			// before loading a scene.
			Time.timeScale = 0;

			completePanel.SetActive (true);

			loswWin.text = "YOU LOSE";

			levelSCore.text = startScore.ToString ();

			totalScore.text = PlayerPrefs.GetInt ("totalscore").ToString ();

			nextLevelBtn.SetActive (false);

		}

	}

	private void SetLevelText(){
	
		levelText.text = "LEVEL" + (Menu.selectedLevel + 1) + "/30";
	}

	private void AudioSystem(){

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

		if (PlayerPrefs.GetInt ("aduio") == 0) {

			PlayerPrefs.SetInt ("aduio", 1);
		} else if (PlayerPrefs.GetInt ("aduio") == 1) {

			PlayerPrefs.SetInt ("aduio", 0);
		}

		AudioSystem ();
	}


}
