/*
 * On Run, loads the scene named "mainmenu".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainmenuScreen : MonoBehaviour {

	public void Run(){
		SceneManager.LoadScene ("mainmenu");
	}
}
