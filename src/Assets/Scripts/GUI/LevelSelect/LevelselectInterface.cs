/*
 * Drives the world and level picker, with currentWorld as the state shared by every method as the
 * index into the worlds array. Init reads the saved scores to light stars and remove locks, then
 * shows only the saved world. SwitchWorld pages between worlds, and UpdateButtons keeps the arrow
 * buttons in step with the current world. LoadLevel stores the choice, saves, and opens the level
 * scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelselectInterface : MonoBehaviour {

	public GameObject[] worlds;

	public GameObject previousWorldButton;
	public GameObject nextWorldButton;

	public int currentWorld;

	public void Init(){
		// This unlock pass must run before the worlds are hidden below, because GameObject.Find
		// only returns active objects.
		foreach (ScoreData sd in GameManager.saveData.scoreData) {
			GameObject go_world = GameObject.Find ("world_" + sd.worldID);
			GameObject go_level = go_world.transform.FindChild ("Level" + sd.levelID).gameObject;

			// The star lights only for a perfect score, so 2 of 3 stars shows nothing.
			if (sd.stars == sd.maxstars) {
				go_level.transform.FindChild ("Stars").FindChild ("Star1").GetComponent<Image>().enabled = true;
			}

			go_level.transform.FindChild ("Lock").gameObject.SetActive (false);

			// A scored level unlocks the one after it. If the world has no next level, as with a
			// score for the last level of world_2, Level1 of world_3 is unlocked instead, if that
			// world exists.
			Transform nextLevelFromObject = go_world.transform.FindChild ("Level" + (sd.levelID + 1));
			if (nextLevelFromObject) {
				nextLevelFromObject.FindChild ("Lock").gameObject.SetActive (false);
			} else {
				GameObject go_nextWorld = GameObject.Find ("world_" + (sd.worldID + 1));
				if (go_nextWorld) {
					go_nextWorld.transform.FindChild ("Level1").FindChild ("Lock").gameObject.SetActive (false);
				}
			}
		}

		foreach (GameObject world in worlds) {
			if (world != null) {
				world.SetActive (false);
			}
		}

		currentWorld = GameManager.saveData.world;
		// Clamping keeps an out-of-range saved world from indexing past the array.
		currentWorld = Mathf.Clamp (currentWorld, 0, worlds.Length - 1);
		worlds [currentWorld].SetActive (true);

		UpdateButtons ();
	}

	public void LoadLevel(int levelIndexToLoad){
		GameObject clickedButton = EventSystem.current.currentSelectedGameObject.transform.FindChild("Lock").gameObject;
		// A level that is still locked does not load. Debug builds only remove the lock, so a
		// second click opens it.
		if (clickedButton.activeSelf) {
			if (Debug.isDebugBuild) {
				clickedButton.SetActive (false);
			}
			return;
		}
		GameManager.saveData.level = levelIndexToLoad;
		GameManager.saveData.world = currentWorld;
		// The saved target list starts empty for the newly chosen level.
		GameManager.saveData.targets = new System.Collections.Generic.List<PosData>();

		Serializer.SerializeData ();

		UnityEngine.SceneManagement.SceneManager.LoadScene("level");
	}

	public void SwitchWorld(int direction){
		worlds [currentWorld].SetActive (false);
		currentWorld += direction;
		worlds [currentWorld].SetActive (true);

		UpdateButtons ();
	}

	public void UpdateButtons(){
		if (currentWorld == 1) { // can't go to world0, so disable previousbutton
			previousWorldButton.GetComponent<Button> ().interactable = false;
		} else {
			previousWorldButton.GetComponent<Button> ().interactable = true;
		}

		if (currentWorld == worlds.Length - 1) { // cant go to last world+1 so disable nextbutton
			nextWorldButton.GetComponent<Button> ().interactable = false;
		} else {
			nextWorldButton.GetComponent<Button> ().interactable = true;
		}
	}

}
