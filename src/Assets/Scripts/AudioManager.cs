/*
 * Keeps one persistent music object with three AudioSources, two music tracks and one for sound
 * effects, and drives them from static calls. PlayMusic picks clips for the active scene and
 * starts an intro on track1. When loop clips follow, a coroutine waits for the intro to end and
 * then loops both tracks together. Track2 stays muted until MuteTrack or Pause turns it on.
 * Initialize must run before any other call, since every other method uses the sources it assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

public static class Audio{

	public static GameObject musicPlayer;
	/// <summary>
	/// These are taken as the first, second and third AudioSource on the instantiated prefab, so it
	/// must carry at least three.
	/// </summary>
	public static AudioSource track1, track2, sfx;
	/// <summary>
	/// Name of the last intro clip started. It lets PlayMusic skip restarting music when the scene
	/// asks for the same set again.
	/// </summary>
	private static string currentClip;

	private static MonoBehaviourclass mb;
 	private static IEnumerator coroutine;

	public static void Initialize(){
		if(musicPlayer == null){
			musicPlayer = Object.Instantiate (GameManager.go_music);

			mb = musicPlayer.AddComponent<MonoBehaviourclass> ();

			Object.DontDestroyOnLoad(musicPlayer);
			track1 = musicPlayer.GetComponents<AudioSource> ()[0];
			track2 = musicPlayer.GetComponents<AudioSource> ()[1];
			sfx = musicPlayer.GetComponents<AudioSource> ()[2];
		}
	}

	public static void PlayMusic(){
		AudioClip[] clips = GetMusic ();
		
		if(clips[0].name != currentClip){
			// A null second slot occurs only for the win clip, which then loops alone on track1.
			if(clips[1] == null){
				track1.clip = clips[0];
				track1.loop = true;
				track1.Play();
				track2.clip = null;
			}else{
				track1.clip = clips[0];
				track1.loop = false;
				track1.Play();
				track2.clip = null;

				// Stopping the earlier Switch keeps it from replacing the new clips once its own
				// wait ends.
				if(coroutine != null){
					mb.StopCoroutine (coroutine);
				}
				coroutine = Switch(clips[1], clips[2]);
				mb.StartCoroutine (coroutine);
			}
			currentClip = clips[0].name;
		}

		track2.mute = true;

		// Removing before adding leaves each button with one PlayClick listener after repeated
		// calls. FindObjectsOfTypeAll also reaches inactive buttons.
		Resources.FindObjectsOfTypeAll<Button> ().ToList ().ForEach (x => { x.onClick.RemoveListener (PlayClick); x.onClick.AddListener (PlayClick); });
	}

	static void PlayClick(){
		PlaySound (GameManager.sfx_buttonclick);
	}

	/// <summary>
	/// Polls each frame until the non-looping intro ends, then starts both loops in the same frame
	/// so they stay aligned.
	/// </summary>
	public static IEnumerator Switch(AudioClip t1, AudioClip t2){
        while (track1.isPlaying)
            yield return null;

		track1.clip = t1;
        track1.loop = true;
        track2.clip = t2;
        track2.loop = true;

        track1.Play();
        track2.Play();
	}

	/// <summary>
	/// Returns intro, first loop and second loop, with null where a slot is unused.
	/// </summary>
	private static AudioClip[] GetMusic(){
		if (SceneManager.GetActiveScene().name == "level") {
			Player p = Object.FindObjectOfType<Player>();
			if(p && p.win)
				return new AudioClip[]{ GameManager.music_win, null, null };
			return new AudioClip[]{ GameManager.music_stone_intro, GameManager.music_stone_drawing, GameManager.music_stone_playing };
		}else
			return new AudioClip[]{ GameManager.music_main_intro, GameManager.music_main, null };
	}

	public static void MuteTrack(bool mute){
		track2.mute = mute;
	}

	public static void PlaySound(AudioClip clip){
		sfx.PlayOneShot (clip);
	}

	public static void SetVolume(){
		track1.volume = track2.volume = GameManager.saveData.musicVol;
		sfx.volume = GameManager.saveData.sfxVol;
	}

	public static void Pause(bool pause){
		if (pause) {
			sfx.Pause();
			track2.mute = true;
		} else {
			sfx.UnPause();
			track2.mute = false;
		}
	}
}
