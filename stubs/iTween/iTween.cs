// Replacement for the iTween tweening library: ScaleTo and RotateTo tween a game object's local scale and
// local rotation to the target over the given time, one frame at a time.
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool rotate;
	Vector3 from, to;
	float duration, elapsed;

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Add(target, false, target.transform.localScale, scale, time); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Add(target, true, target.transform.localEulerAngles, rotation, time); }

	static void Add(GameObject target, bool rotate, Vector3 from, Vector3 to, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.rotate = rotate;
		tween.from = from;
		tween.to = to;
		tween.duration = time;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		Vector3 value = Vector3.Lerp(from, to, t);
		if (rotate) transform.localEulerAngles = value;
		else transform.localScale = value;
		if (t >= 1) Destroy(this);
	}
}
