/*
 * Initializes the game, waits until the splash screen is gone and two seconds have passed since
 * Start, then opens the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Loading : MonoBehaviour {

	float startTime;

	void Start () {
	    GameManager.Initialize();
		startTime = Time.time;
	}

	void Update(){
		if (Application.isShowingSplashScreen) {
			return;
		}
	
		if (startTime + 2f < Time.time) {
			SceneManager.LoadScene ("mainmenu");		
		}
	}
}
