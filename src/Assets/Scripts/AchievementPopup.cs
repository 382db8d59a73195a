/*
 * Fills three achievement slots from the scene's Play level on wake, hiding slots beyond its
 * achievement count and showing each achievement's text and icon, or its background icon when
 * successfulBackup is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPopup : MonoBehaviour {

	public Transform[] achievements;

	private void Awake () {
		Play level = Object.FindObjectOfType<Play> ();
		if (level == null)
			return;
		for(int i = 0; i < 3;i ++){
			if(i >= level.achievements.Count)
				achievements[i].gameObject.SetActive(false);
			else{
				string n = "Play/Achievements/" + level.achievements[i].identifier + (level.achievements[i].successfulBackup ? string.Empty : "Background");
				string t = level.achievements[i].text;

				achievements[i].FindChild("Image").GetComponent<Image> ().sprite = Resources.Load (n, typeof(Sprite)) as Sprite;
				achievements[i].FindChild("Text").GetComponent<Text> ().text = t;
			}
		}
	}
}
