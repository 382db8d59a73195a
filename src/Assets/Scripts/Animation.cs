/*
 * Null-safe helpers over an Animator's base layer (layer 0); each returns quietly, or returns
 * zero, false or null, when given no animator.
 */
using UnityEngine;

public static class Animations {

	public static void Animate(Animator animator, string animation) {
		if(animator == null)
			return;
		
		// Skipping the play call when the state is already current keeps repeated per-frame calls
		// from restarting the animation.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animation))
			animator.Play(animation);
	}

	public static void Pause(Animator animator, bool pause) {
		if(animator == null)
			return;
		
		animator.enabled = pause ? false : true;
	}

	public static void Stop(Animator animator){
		if(animator == null)
			return;
		
		animator.Stop();
	}

	public static string CurrentAnim(Animator animator) {
		if(animator == null)
			return null;
		
		AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
		if(clipInfo.Length > 0)
			return clipInfo[0].clip.name;
		return null;
	}

	public static float TimePlayed(Animator animator) {
		if(animator == null)
			return 0;
		
		// Normalized time counts loops, so 1.5 means one and a half plays of a looping state.
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	public static float Length(Animator animator, string animation) {
		if(animator == null)
			return 0;
		
		foreach(AnimationClip clip in animator.runtimeAnimatorController.animationClips)
			if(clip.name == animation)
				return clip.length;
		return 0;
	}

	public static bool Exists(Animator animator, string animation) {
		if(animator == null)
			return false;
		
		// States are looked up by full path hash, so only Base Layer states match.
		return animator.HasState(0, Animator.StringToHash("Base Layer." + animation));
	}

}
