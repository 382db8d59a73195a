/*
 * Plays the slider-release sound each time a pointer is released over this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SFXhandle : MonoBehaviour, IPointerUpHandler, IEventSystemHandler
{
	public void OnPointerUp(PointerEventData eventData)
	{
		Audio.PlaySound(GameManager.sfx_sliderrelease);
	}
}
