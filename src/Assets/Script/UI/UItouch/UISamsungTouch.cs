/*
 * Treats a press followed by a drop within 0.2 world units of the press point, anywhere on this
 * RectTransform, as a tap and then invokes the callback set through SetTouchCallback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UISamsungTouch : MonoBehaviour, IPointerDownHandler, IDropHandler
{

    protected Vector3 m_StartDrag;
    protected Vector3 m_EndDrag;

    Action _cb;

    void Start()
    {
        
    }

    void Update()
    {

    }
    

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_StartDrag);
    }

    public void OnDrop(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_EndDrag);
        float distance = Vector3.Distance(m_StartDrag, m_EndDrag);
        if (distance < 0.2f)
        {
            // If no callback has been set, a tap does nothing.
            if (_cb != null)
            {
                _cb();
            }
        }
    }

    public void SetTouchCallback(Action callback)
    {
        _cb = callback;
    }
}
