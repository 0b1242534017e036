/*
 * Relays the pointer-down and drag events that the event system delivers to this EventTrigger into
 * plain delegate calls that receive the object and the event data. Get attaches one listener per
 * object and hands back the existing one afterwards. The overrides do not call the base methods,
 * so inherited trigger entries for these four events are not run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//事件监听：把按下、拖拽事件转成委托
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go, BaseEventData eventData);

    /// <summary>
    /// These are plain fields, so = replaces an earlier handler and += chains; a null handler means
    /// the event is ignored.
    /// </summary>
    public VoidDelegate onDown;
    public VoidDelegate onBeginDrag;
    public VoidDelegate onDrag;
    public VoidDelegate onEndDrag;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject, eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject, eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(gameObject, eventData);
        }
    }
}
