/*
 * Starts the level select screen, and sends the back button either to the main menu or back to the
 * level scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levelselect : MonoBehaviour {

	public LevelselectInterface gui;

	void Start(){
		GameManager.Initialize ();

		gui.Init ();
	}
		
	public void BackButton(){
		// fromMenu is set to true when level select was opened from the main menu.
		if (LevelController.fromMenu) {
			SceneManager.LoadScene ("mainmenu");
		} else {
			SceneManager.LoadScene ("level");
		}
	}
}
