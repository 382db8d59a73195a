/*
 * On Run, loads the scene named "leaderboards".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeaderboardsScreen : MonoBehaviour {

	public void Run(){
        SceneManager.LoadScene("leaderboards");
	}
}
