/*
 * On Run, loads the scene named "helpinfo".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpInfoScreen : MonoBehaviour {

	public void Run(){
		SceneManager.LoadScene("helpinfo");
	}
}
