/*
 * Opens level select and flags it as reached from the menu, so its back button returns there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelselectScreen : MonoBehaviour {

	public void Run(){
		LevelController.fromMenu = true;
		SceneManager.LoadScene ("levelselect");
	}
}
