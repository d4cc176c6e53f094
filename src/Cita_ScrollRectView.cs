/*
 * Extends ScrollRect so that, after the base begin-drag and end-drag handling, an optional
 * delegate assigned by another component is called with the same event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_ScrollRectView : ScrollRect
{
	public delegate void EventOnBeginDrag(PointerEventData data);
	public delegate void EventOnEndDrag(PointerEventData data);

	public EventOnBeginDrag eventOnBeginDrag;
	public EventOnEndDrag eventOnEndDrag;

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if (eventOnBeginDrag != null)
		{
			eventOnBeginDrag(eventData);
		}
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		if (eventOnEndDrag != null)
		{
			eventOnEndDrag(eventData);
		}
	}
}
