// Stand-in for Unity's UI (UnityEngine.UI) and its events (UnityEngine.Events): the widgets' state and
// their events, with nothing drawn. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners wired in the inspector (persistent: the host's) are kept apart from AddListener's (runtime).
	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyPersistent();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
		public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
		public void AddListener(UnityAction call) { runtime.Add(call); }
		public void RemoveListener(UnityAction call) { runtime.Remove(call); }
		public void RemoveAllListeners() { runtime.Clear(); }
		public void Invoke() { foreach (UnityAction call in persistent.Concat(runtime).ToArray()) call(); }
		internal override UnityEventBase CopyPersistent()
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
			copy.persistent.AddRange(persistent);
			return copy;
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> persistent = new List<UnityAction<T0>>(), runtime = new List<UnityAction<T0>>();
		public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
		public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in persistent.Concat(runtime).ToArray()) call(arg0); }
		internal override UnityEventBase CopyPersistent()
		{
			UnityEvent<T0> copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
			copy.persistent.AddRange(persistent);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Empty here, while Unity's SetNativeSize resizes the RectTransform to the sprite's size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// Plain fields here, so changing them does not re-clamp value, whereas Unity's minValue
		/// and maxValue setters clamp the current value again.
		/// </summary>
		public float minValue = 0, maxValue = 1;
		float current;

		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == current) return;
				current = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}
}
