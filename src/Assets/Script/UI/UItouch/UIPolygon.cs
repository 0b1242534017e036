/*
 * An invisible Image whose hit area is the shape of its PolygonCollider2D, so only presses inside
 * the polygon reach it. A click, or a drop within 0.2 world units of where the press began, calls
 * SamsungHandle on the FruitFrame of its parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// desc: samsung 任意形状设置区域可点击
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
public class UIPolygon : Image, IPointerDownHandler, IDropHandler, IPointerClickHandler
{
    protected UIPolygon()
    {
        useLegacyMeshGeneration = true;
    }

    protected Vector3 m_StartDrag;
    protected Vector3 m_EndDrag;
    PolygonCollider2D _polygon;
    private PolygonCollider2D polygon
    {
        get
        {
            if (_polygon == null)
                _polygon = GetComponent<PolygonCollider2D>();
            return _polygon;
        }
    }

    /// <summary>
    /// Clearing the mesh draws nothing, while the component can still be a raycast target.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        // The screen point is converted to world space and tested against the collider, so a
        // camera is needed to make the conversion.
        return polygon.OverlapPoint(eventCamera.ScreenToWorldPoint(screenPoint));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_StartDrag);
    }

    public void OnDrop(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_EndDrag);
        float distance = Vector3.Distance(m_StartDrag, m_EndDrag);
        // A release this close to the press point is treated as a tap rather than a drag.
        if (distance < 0.2f)
        {
            transform.parent.GetComponent<FruitFrame>().SamsungHandle();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.parent.GetComponent<FruitFrame>().SamsungHandle();
    }

}
