/*
 * On Run, loads the scene named "level".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayScreen : MonoBehaviour {

	public void Run(){
		SceneManager.LoadScene ("level");
	}
}
