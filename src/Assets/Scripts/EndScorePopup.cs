/*
 * Shows the end-of-level score panel. Show sorts achievements by priority, fills one slot per
 * achievement, checks each against the scene's Play level and counts stars. It then hands off to
 * AnimateAchievements and saves the score through GameManager. Slot i displays achievements[i] of
 * the sorted list, so every loop indexes the same order. Awake sets Instance so other code can
 * reach the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EndScorePopup : MonoBehaviour {

	public static EndScorePopup Instance;
	public RectTransform[] achievementParents;
	public Image[] starForegrounds;
	public RectTransform stamp;
	public Transform fb_button;
	private Play level;

	public void Awake(){ Instance = this; }

	public void Show(List<Achievement> achievements){
		level = FindObjectOfType<Play> ();
		achievements = achievements.OrderBy (p => p.priority).ToList ();

		for(int i = 0; i < achievementParents.Length;i ++){
			if(i >= achievements.Count)
				achievementParents[i].gameObject.SetActive(false);
			else{
				achievementParents[i].FindChild("Background").GetComponent<Image>().sprite = Resources.Load("Play/Achievements/" + achievements[i].identifier + "Background", typeof(Sprite)) as Sprite;
				achievementParents[i].FindChild("Foreground").GetComponent<Image>().sprite = Resources.Load("Play/Achievements/" + achievements[i].identifier, typeof(Sprite)) as Sprite;
				achievementParents[i].FindChild("Text").GetComponent<Text>().text = achievements[i].text;
				// Foregrounds start hidden and are revealed later, either at once or by the unlock
				// animation.
				achievementParents[i].FindChild("Foreground").gameObject.SetActive(false);
			}
		}

		int starsEarned = 0;
		foreach (Achievement achievement in achievements) {
			achievement.successful = achievement.AchievementSucceeded (level);
			// A star counts for either a fresh success or a stored backup success, including
			// achievements beyond the visible slots.
			if (achievement.successful || achievement.successfulBackup) {
				starsEarned += 1;
				continue;
			}
		}

		foreach (Image star in starForegrounds) {
			star.enabled = false;
		}

		fb_button.gameObject.SetActive (false);
		// For example, level 6 with showFB_chance 3 gives remainder 0, so the button shows.
		if(GameManager.saveData.level % GameManager.showFB_chance == 0)
			fb_button.gameObject.SetActive (true);

		FindObjectOfType<Interface> ().endScore_Panel.SetActive (true);
		bool highScore = starsEarned == achievements.Count;
		AnimateAchievements (achievements, highScore);
		GameManager.SaveScore (achievements, starsEarned);
	}

	private void AnimateAchievements(List<Achievement> achievements, bool highscore){
		int iterator = 0;

		for(int i = 0; i < achievements.Count; i ++){
			// Backup-only successes get their foreground shown at once, without animation.
			if(i >= achievementParents.Length || achievements[i].successful || !achievements[i].successfulBackup)
				continue;
			GameObject foreground = achievementParents[i].FindChild ("Foreground").gameObject;
			foreground.GetComponent<Image>().sprite = Resources.Load("Play/Achievements/" + achievements[i].identifier + string.Empty, typeof(Sprite)) as Sprite;
			foreground.SetActive (true);
		}

		for(int i = 0; i < achievements.Count; i ++){
			if(i >= achievementParents.Length || !achievements[i].successful)
				continue;
			// Each fresh success starts one second after the previous one. Its sound comes from
			// the GameManager field named sfx_star plus the slot number, found by reflection.
			StartCoroutine (AnimateAchievementUnlocked (achievementParents[i].FindChild ("Foreground").GetComponent<RectTransform> (), iterator * 1, typeof(GameManager).GetField("sfx_star" + (i + 1)).GetValue(this) as AudioClip));
			iterator ++;
		}

		if (highscore)
			StartCoroutine (AnimateAchievementUnlocked (stamp, iterator * 0.9f, GameManager.sfx_pointsdone));

	}

	private IEnumerator AnimateAchievementUnlocked(RectTransform t, float delay, AudioClip sfx){
		yield return new WaitForSeconds (delay);
		if(!t.gameObject.activeSelf)
			t.gameObject.SetActive (true);

		t.localScale = Vector3.one * 4;
		t.localEulerAngles = new Vector3 (0, 0, 180);

		iTween.ScaleTo (t.gameObject, Vector3.one, 1f);
		iTween.RotateTo (t.gameObject, Vector3.zero, 0.8f);
		
		Audio.PlaySound (sfx);
	}
}
