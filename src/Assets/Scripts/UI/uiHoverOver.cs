/*
 * Forwards the pointer entering and leaving this UI object to the two events set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class uiHoverOver : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	public void OnPointerEnter(PointerEventData eventData)
	{
		this.eventEnter.Invoke();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.eventExit.Invoke();
	}

	public UnityEvent eventEnter;

	public UnityEvent eventExit;
}
