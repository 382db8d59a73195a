/*
 * Ends a level when the player reaches it. The first contact, guarded by the player's win flag,
 * locks the GUI buttons, halves the alpha of the health and level info, and plays the win
 * animation. It then runs two coroutines at once. One fades the player out. The other fades the
 * music down, pauses, shows either the rate message or the end score panel, and then fades the
 * music back up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Goal : Tile
{
	public override void CollisionEvent(Entity entity)
	{
		if (entity.GetComponent<Player>() != null && !entity.GetComponent<Player>().win)
		{
			Audio.PlaySound(GameManager.sfx_win);
			level.gui.ShowTutorial(false);
			level.gui.tutorialShow.GetComponent<Button>().interactable = false;
			level.gui.ShowAchievements(false);
			level.gui.achievemensShow.GetComponent<Button>().interactable = false;
			level.gui.mainMenuButton.GetComponent<Button>().interactable = false;
			level.gui.resetButton.GetComponent<Button>().interactable = false;
			level.gui.speedButton.GetComponent<Button>().interactable = false;
			foreach (Image image in level.gui.healthInfo.GetComponentsInChildren<Image>())
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
			}
			foreach (Text text in level.gui.healthInfo.GetComponentsInChildren<Text>())
			{
				text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
			}
			Color color = level.gui.currentLevelInfo.GetComponent<Text>().color;
			level.gui.currentLevelInfo.GetComponent<Text>().color = new Color(color.r, color.g, color.b, 0.5f);
			Animations.Animate(entity.GetComponent<Animator>(), "PlayerWin");
			// A faster game speed shortens the fade; for example, speed 2 gives a smoothing time
			// of 0.15.
			float time = 0.3f / GameManager.saveData.speed;
			float reference = 0f;
			StartCoroutine(FadeElja(entity, reference, time));
			StartCoroutine(ShowEndScreen());
			// The flag is set before the base call, so repeated collisions skip this whole block.
			entity.GetComponent<Player>().win = true;
			base.CollisionEvent(entity);
		}
	}

	private IEnumerator ShowEndScreen()
	{
		float time = 1f;
		float volume = GameManager.saveData.musicVol;
		// Unscaled time keeps the fade running while the game is paused.
		float timer = Time.unscaledTime + time;
		while (timer > Time.unscaledTime)
		{
			// This is a linear ramp from the saved music volume down to zero over one second;
			// halfway through at volume 0.8, the volume is 0.4.
			Audio.track1.volume = (timer - Time.unscaledTime) / time * volume;
			Audio.track2.volume = Audio.track1.volume;
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		// The game pauses only if it is not already paused, because TogglePaused would otherwise
		// unpause it.
		if (!level.gui.alreadypaused)
		{
			StateController.TogglePaused();
		}
		// The rate message replaces the end panel on levels that are a multiple of showRate_chance
		// when showedRateMessage is set. In that case the main menu button stays disabled.
		if (GameManager.saveData.level % GameManager.showRate_chance == 0 && GameManager.saveData.showedRateMessage)
		{
			Object.FindObjectOfType<Interface>().rateMessage.SetActive(true);
			Object.FindObjectOfType<Interface>().mainMenuButton.GetComponent<Button>().interactable = false;
		}
		else
		{
			level.gui.endScore_Panel.GetComponent<EndScorePopup>().Show(level.achievements);
			level.gui.mainMenuButton.GetComponent<Button>().interactable = true;
		}
		Audio.PlayMusic();
		volume = GameManager.saveData.musicVol;
		timer = Time.unscaledTime + time;
		while (timer > Time.unscaledTime)
		{
			Audio.track1.volume = (1f - (timer - Time.unscaledTime) / time) * volume;
			Audio.track2.volume = Audio.track1.volume;
			yield return null;
		}
	}

	private IEnumerator FadeElja(Entity elja, float reference, float fadeTime)
	{
		float alpha = 1f;
		SpriteRenderer sr = elja.GetComponent<SpriteRenderer>();
		while (alpha != 0f)
		{
			alpha = Mathf.SmoothDamp(sr.color.a, 0f, ref reference, fadeTime);
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
			yield return null;
		}
	}
}
