// Stand-in for the Unity engine's built-in components and assets (UnityEngine): camera, renderers (plain data,
// nothing is drawn), animator, audio source (nothing is heard), and blank art placeholders. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	// A blank placeholder: the art is not shipped.
	public class Sprite : Object
	{
		/// <summary>
		/// Always a one-unit box at the origin here; Unity gives each sprite its own bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
	}

	// A blank placeholder: the sound is not shipped, so it lasts no time unless the host gives it a length.
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader by that name; Unity returns null when no shader of that name
		/// exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		/// <summary>
		/// The value is dropped here; Unity sets the material property.
		/// </summary>
		public void SetFloat(string name, float value) { }
	}

	public class RenderTexture : Object
	{
		public RenderTexture(int width, int height, int depth) { }
		public void DiscardContents() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Nothing is copied here; Unity copies the source into the destination.
		/// </summary>
		public static void Blit(RenderTexture source, RenderTexture dest) { }
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// An orthographic camera: the screen spans 2 * orthographicSize world units from bottom to top.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			float x = (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect;
			float y = (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
			return new Vector3(camera.x + x, camera.y + y, camera.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			float x = ((position.x - camera.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width;
			float y = ((position.y - camera.y) / (2 * orthographicSize) + 0.5f) * Screen.height;
			return new Vector3(x, y, position.z - camera.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	// Plays the states of its controller, one clip each: the current state and how far it has played.
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		[NonSerialized] string state;
		[NonSerialized] float normalizedTime;
		[NonSerialized] bool stopped;

		AnimationClip Clip { get { return runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == state); } }

		public void Play(string stateName)
		{
			state = stateName.StartsWith("Base Layer.") ? stateName.Substring("Base Layer.".Length) : stateName;
			normalizedTime = 0;
			stopped = false;
		}

		public void Stop() { stopped = true; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state, normalizedTime = normalizedTime }; }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = Clip;
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
		}

		public bool HasState(int layerIndex, int stateID)
		{
			return runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Any(c => StringToHash("Base Layer." + c.name) == stateID);
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		internal override void Tick(float deltaTime)
		{
			AnimationClip clip = Clip;
			if (enabled && !stopped && clip != null) normalizedTime += deltaTime * speed / (clip.length > 0 ? clip.length : 1);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float playedTime;

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || playedTime < clip.length); } }
		public float time { get { return playedTime; } set { playedTime = value; } }
		public void Play() { playing = true; paused = false; playedTime = 0; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		/// <summary>
		/// Nothing plays here; Unity plays the clip once on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }

		internal override void Tick(float deltaTime)
		{
			if (!enabled || !playing || paused || clip == null) return;
			playedTime += deltaTime;
			if (playedTime < clip.length) return;
			if (loop) playedTime = clip.length > 0 ? playedTime % clip.length : 0;
			else { playing = false; playedTime = 0; }
		}
	}

	// The Android device: a phone with no Facebook app installed.
	public class AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }

		public T Call<T>(string methodName, params object[] args)
		{
			// Only class and member names are kept. This call gives null, as Android does for a
			// package that is not installed; any other call gives a new object named after it.
			if (methodName == "getLaunchIntentForPackage") return default(T);
			return (T)(object)new AndroidJavaObject(className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
