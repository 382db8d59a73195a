/*
 * Runs a global play state for the level. Transition moves running to thinking: it mutes track2,
 * records the player's tile as the first target and shows the overlay. A further call starts
 * TimeWithMusic. That coroutine waits for gui.timeIsRight, saves the chosen targets, unmutes
 * music, removes the overlay and returns to running. TogglePaused flips animations, sound and
 * screen desaturation. Initialize must run first to supply the coroutine host.
 */
using UnityEngine;
using System.Collections;

public static class StateController {

    public static State state;
    public static Play level;
    public static bool paused;

    private static GameObject go;
    private static MonoBehaviourclass mb;
    private static IEnumerator coroutine;

    public static void Initialize () {
		go = new GameObject ("StateController");
		mb = go.AddComponent<MonoBehaviourclass> ();
		Object.DontDestroyOnLoad (go);
	}

    public static void Transition (Interface gui, ref bool alreadypaused) {
        // Thinking falls through to break_ending, so a call from either state starts a fresh
        // TimeWithMusic.
        if (state == State.thinking)
            state = State.break_ending;
        if (state == State.break_ending) {
            if (coroutine != null)
                mb.StopCoroutine(coroutine);
            coroutine = TimeWithMusic(gui);
            mb.StartCoroutine(coroutine);
        } else if (state == State.running) {
            state = State.thinking;
            Audio.MuteTrack(true);
            level.player.playerTargets.Add(level.GetTile(level.player.transform.position));
            level.player.UpdatePotentialTargets();
            Overlay.UpdateOverlay(level, level.player, true);
        }
    }

    public static IEnumerator TimeWithMusic(Interface gui) {
        while (!gui.timeIsRight)
            yield return null;

        // The first entry is the start tile added on entering thinking, so only the later targets
        // are saved.
        gui.player.playerTargets.RemoveAt(0);
 
        foreach (Tile tile in gui.player.playerTargets)
            GameManager.saveData.targets.Add(new PosData(tile.x, tile.y));

        Audio.MuteTrack(false);
        Overlay.RemoveOverlay();
        state = State.running;
    }

    public static void TogglePaused () {
		if (!paused) {
			foreach (Animator l in Object.FindObjectsOfType<Animator>())
				Animations.Pause (l, true);
			Audio.Pause (true);
			if (Camera.main)
				Camera.main.GetComponent<Saturation> ().intensity = 0.5f;
		} else {
			foreach (Animator l in Object.FindObjectsOfType<Animator>())
				Animations.Pause (l, false);
			// Sound resumes only while running, which keeps track2 muted if pause ends during
			// thinking.
			if(state == State.running)
				Audio.Pause (false);
			if (Camera.main)
				Camera.main.GetComponent<Saturation> ().intensity = 0;
		}
		paused = !paused;

	}
}
