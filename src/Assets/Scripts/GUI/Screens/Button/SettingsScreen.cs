/*
 * On Run, loads the scene named "settings".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsScreen : MonoBehaviour {

	public void Run(){
		SceneManager.LoadScene ("settings");
	}
}
