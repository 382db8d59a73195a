// Stand-in for the Unity engine's player loop (UnityEngine): waking objects, Start and Update, coroutines,
// Instantiate's copy, Destroy at the end of the frame and scene loading. Host is the host-facing side (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// What the host does in Unity's place: registers scenes and prefab assets, steps frames, moves the finger.
	public static class Host
	{
		public static Action<string> Log = Console.WriteLine;
		public static string dataPath = "Assets";
		public static string persistentDataPath = ".";
		public static float frameTime = 1f / 30f;
		public static bool quit;

		public static void Scene(string name, Action build) { Runtime.sceneBuilders[name] = build; }
		public static void Asset(string path, Func<Object> make) { Runtime.assetMakers[path] = make; }

		public static void Frame() { Runtime.Frame(); }
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - frameTime / 2 && !quit; t += frameTime) Frame();
		}

		public static void Mouse(Vector3 screenPosition, bool down)
		{
			Input.mousePosition = screenPosition;
			Input.button = down;
		}
	}

	internal static class Runtime
	{
		internal enum Building { None, Scene, Asset }
		internal static Building building;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static Dictionary<string, Func<Object>> assetMakers = new Dictionary<string, Func<Object>>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static string pendingScene;
		static Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

		internal static T Build<T>(Building kind, Func<T> make)
		{
			Building before = building;
			building = kind;
			try { return make(); }
			finally { building = before; }
		}

		// Unity's messages: a method of that name with no parameters, private ones too, found on the class or its bases.
		internal static void Send(Component component, string message)
		{
			if (!(component is MonoBehaviour)) return;
			Tuple<Type, string> key = Tuple.Create(component.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			if (method == null) return;
			// The return value is dropped, so a Start or other message written as an IEnumerator
			// never runs its body here, unlike Unity, which runs such a Start as a coroutine.
			try { method.Invoke(component, null); }
			catch (TargetInvocationException e) { Report(component, message, e.InnerException); }
		}

		static void Report(Object where, string what, Exception e)
		{
			Host.Log(e.GetType().Name + " in " + where.GetType().Name + "." + what + ": " + e.Message);
		}

		internal static void Wake(Component component)
		{
			if (component.awoken) return;
			component.awoken = true;
			if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
			Send(component, "Awake");
			if (component is Behaviour b && b.enabled && !component.destroyed) Send(component, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (!component.awoken) Wake(component);
				else if (component is Behaviour b && b.enabled) Send(component, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component component in go.components.ToArray())
				if (component.awoken && component is Behaviour b && b.enabled) Send(component, "OnDisable");
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Host.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			bool more;
			try { more = coroutine.routine.MoveNext(); }
			catch (Exception e) { Report(coroutine.owner, "coroutine", e); more = false; }
			if (!more) { coroutines.Remove(coroutine); return; }
			// Only WaitForSeconds and WaitForEndOfFrame are understood; any other yielded value,
			// including a nested Coroutine or IEnumerator, just waits one frame here, whereas
			// Unity waits for the nested routine to finish.
			object wait = coroutine.routine.Current;
			coroutine.frame = Time.frameCount;
			coroutine.endOfFrame = wait is WaitForEndOfFrame;
			coroutine.until = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : -1;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (!coroutines.Contains(coroutine)) continue;
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy) { coroutines.Remove(coroutine); continue; }
				if (coroutine.endOfFrame != endOfFrame || (!endOfFrame && coroutine.frame >= Time.frameCount) || Time.time < coroutine.until - 1e-4f) continue;
				Step(coroutine);
			}
		}

		static bool Running(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Frame()
		{
			Time.frameCount++;
			Time.time += Host.frameTime;
			Time.timeSinceLevelLoad += Host.frameTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && Running(b)) { b.started = true; Send(b, "Start"); }
			// Only Start and Update are sent each frame; Unity also sends FixedUpdate and
			// LateUpdate, which behaviours never receive here.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Running(b)) Send(b, "Update");
			Resume(false);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.live && go.activeInHierarchy)
					foreach (Component component in go.components.ToArray()) component.Tick(Host.frameTime);
			Resume(true);
			EndFrame();
		}

		internal static void EndFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] doomed = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in doomed) DestroyNow(obj);
			}
			if (pendingScene != null) LoadScene();
		}

		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			// An unknown scene throws here, unlike Unity, which logs an error that the scene is
			// not in the build and carries on.
			if (!sceneBuilders.TryGetValue(name, out Action build)) throw new InvalidOperationException("No scene named " + name);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
			SceneManager.active = new Scene(name, SceneManager.active.handle + 1);
			Time.timeSinceLevelLoad = 0;
			int first = objects.Count;
			Build(Runtime.Building.Scene, () => { build(); return 0; });
			List<GameObject> built = objects.Skip(first).ToList();
			foreach (GameObject go in built) go.loading = false;
			foreach (GameObject go in built)
				if (!go.destroyed && go.transform.parent == null && go.activeSelf) Activate(go);
			Host.Log("scene: " + name);
		}

		/// <summary>
		/// OnDestroy is never sent here, whether the destroyed object is a component or a game
		/// object tree, unlike Unity, which sends it to each awoken MonoBehaviour destroyed.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.live && go.activeInHierarchy) Deactivate(go);
				go.transform.SetParent(null, false);
				DestroyTree(go);
			}
			else if (obj is Component component)
			{
				// Destroying a Transform is silently ignored here; Unity logs an error that
				// destroying the transform component is not permitted.
				if (obj is Transform) return;
				if (component.awoken && component is Behaviour b && b.enabled && component.gameObject.activeInHierarchy) Send(component, "OnDisable");
				component.gameObject.components.Remove(component);
				Forget(component);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component component in go.components) Forget(component);
			foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
		}

		static void Forget(Component component)
		{
			component.destroyed = true;
			if (component is MonoBehaviour b) behaviours.Remove(b);
			coroutines.RemoveAll(c => c.owner == component);
		}

		internal static Object LoadAsset(string path)
		{
			if (!assets.TryGetValue(path, out Object asset) && assetMakers.TryGetValue(path, out Func<Object> make))
				assets[path] = asset = Build(Runtime.Building.Asset, make);
			return asset;
		}

		// Instantiate: copies the hierarchy and what Unity serializes of each component (public and
		// [SerializeField] fields), pointing references into the copied hierarchy at the copies.
		internal static Object Clone(Object original, Tuple<Vector3, Quaternion> placement)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (placement != null)
			{
				copy.transform.localPosition = placement.Item1;
				copy.transform.localRotation = placement.Item2;
			}
			if (copy.live && copy.activeSelf) Activate(copy);
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform rect)
			{
				((RectTransform)copy.transform).offsetMin = rect.offsetMin;
				((RectTransform)copy.transform).offsetMax = rect.offsetMax;
			}
			if (parent != null) copy.transform.SetParent(parent, false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
				map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, copy.transform, map);
			return copy;
		}

		static readonly Assembly engine = typeof(Object).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool kept = !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly;
					if (kept && (type.Assembly == engine || field.IsPublic || field.IsDefined(typeof(SerializeField)))) field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType, map));
				}
			}
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value is Object obj) return obj && map.TryGetValue(obj, out Object copy) ? copy : value;
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array source = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				if (value != null) foreach (object item in (IList)value) list.Add(CopyValue(item, type.GetGenericArguments()[0], map));
				return list;
			}
			if (value is UnityEventBase unityEvent) return unityEvent.CopyPersistent();
			// Any other value, such as a plain class instance or a Dictionary, ends up shared by
			// reference between original and copy, whereas Unity deep-copies [Serializable]
			// classes and leaves unserialized types at their defaults in the copy.
			return value;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get { return time; } }
		public static float deltaTime { get { return Host.frameTime; } }
		public static int frameCount { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Input
	{
		internal static bool button;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 can ever report pressed here; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Input.button; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1920 by 1080 unless the host changes these fields, unlike
		/// Unity, which reports the actual display.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		public static string dataPath { get { return Host.dataPath; } }
		public static string persistentDataPath { get { return Host.persistentDataPath; } }
		public static bool isShowingSplashScreen { get { return false; } }
		/// <summary>
		/// The URL is only logged here; Unity opens it in the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Host.Log("open url: " + url); }
		public static void Quit() { Host.quit = true; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Resources
	{
		// Prefabs as the host registered them, text assets from Application.dataPath/Resources, and a blank
		// placeholder for any art (sprite, sound, material), since none is shipped.
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object asset = Runtime.LoadAsset(path);
			if (asset == null)
			{
				string file = System.IO.Path.Combine(Application.dataPath, "Resources", path + ".txt");
				if ((type == typeof(Object) || type == typeof(TextAsset)) && System.IO.File.Exists(file))
					return new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
				if (!typeof(Sprite).IsAssignableFrom(type) && type != typeof(AudioClip) && type != typeof(Material)) return null;
				Runtime.assets[path] = asset = (Object)Activator.CreateInstance(type, true);
				asset.name = path.Split('/').Last();
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.TrimEnd('/') + "/";
			return Runtime.assetMakers.Keys.Where(k => k.StartsWith(folder)).Select(k => Runtime.LoadAsset(k)).OfType<T>().ToArray();
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			IEnumerable<GameObject> all = Runtime.objects.Concat(Runtime.assets.Values.OfType<GameObject>().SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject));
			return all.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
		public string name { get; }
		internal int handle { get; }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public override bool Equals(object other) { return other is Scene s && s == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal static Scene active;
		public static Scene GetActiveScene() { return active; }
		public static Scene GetSceneByName(string name) { return active.name == name ? active : default(Scene); }
		public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
	}
}
