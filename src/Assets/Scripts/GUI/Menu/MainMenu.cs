/*
 * Initializes the game on entering the main menu and clears any pause left over from play.
 */
using UnityEngine;


public class MainMenu : MonoBehaviour {

	public MainMenuInterface gui;

	public void Start(){
		GameManager.Initialize ();

		if (StateController.paused) {
			StateController.TogglePaused();
		}
    }
}
