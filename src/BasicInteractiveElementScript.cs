/*
 * Relays the EventSystem's pointer and drag callbacks as C# events, so other scripts can react to
 * input on this UI object by subscribing instead of implementing the handler interfaces
 * themselves. Each interface method raises its matching event with this GameObject and the event
 * data, and does nothing when the event has no subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasicInteractiveElementScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    /// <summary>
    /// Cached once in Awake and passed as the sender argument of every event.
    /// </summary>
    private GameObject me;
    /// <summary>
    /// Handlers get the source GameObject, so one handler can serve several elements.
    /// </summary>
    public delegate void PointerEventHandler(GameObject o, PointerEventData eventData);
    public event PointerEventHandler PointerDown;
    public event PointerEventHandler PointerUp;
    public event PointerEventHandler PointerEnter;
    public event PointerEventHandler PointerExit;
    public event PointerEventHandler BeginDrag;
    public event PointerEventHandler Drag;
    public event PointerEventHandler EndDrag;
    public event PointerEventHandler Drop;

    void Awake()
    {
        me = gameObject;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The null check skips raising the event when nobody is subscribed; every handler below
        // repeats this pattern.
        if (PointerDown != null)
        {
            PointerDown(me, eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PointerUp != null)
        {
            PointerUp(me, eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (PointerEnter != null)
        {
            PointerEnter(me, eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (PointerExit != null)
        {
            PointerExit(me, eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (BeginDrag != null)
        {
            BeginDrag(me, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Drag != null)
        {
            Drag(me, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (EndDrag != null)
        {
            EndDrag(me, eventData);
        }
    }

    /// <summary>
    /// The EventSystem calls OnDrop on the object under the pointer when a drag ends, not on the
    /// object being dragged.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (Drop != null)
        {
            Drop(me, eventData);
        }
    }
}
