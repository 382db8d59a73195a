// Stand-in for Unity's event system (UnityEngine.EventSystems): the selected object and pointer handlers.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Only stored here; Unity also sends deselect and select events.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		void OnEnable() { current = this; }
	}
}
