/*
 * Each frame, on a new left click or a starting touch, this raycasts the UI under the mouse
 * position. It hides the main window's order detail panel unless one of the top two hits is
 * HeadBtn or ActionBtn.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITotalMask : MonoBehaviour ,IPointerDownHandler
{
    // Use this for initialization
    void Awake()
    {
        
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // && binds tighter than ||, so this means a mouse press, or at least one touch whose first
        // touch has just begun.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            //创建一个点击事件
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            //存储当前点击选中的UI,这里我们的场景是多摄像机的场景，这点击事件只会监听第一摄像机
            List<RaycastResult> point_hit = new List<RaycastResult>();


            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            //向点击处发射射线
            EventSystem.current.RaycastAll(eventData, point_hit);
            // Needs at least two hits. With a single hit the panel is hidden even if that hit is
            // HeadBtn, while hits ActionBtn then Background keep the panel open.
            if (point_hit.Count > 1 &&
                (point_hit[0].gameObject.name == "HeadBtn" || point_hit[0].gameObject.name == "ActionBtn"
                    || point_hit[1].gameObject.name == "HeadBtn" || point_hit[1].gameObject.name == "ActionBtn"))
                {}
            else
            {
                UIOrderDetailPanel orderDetailPanel = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIOrderDetailPanel;
                if (orderDetailPanel != null)
                {
                    orderDetailPanel.gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// 事件监听
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");
    }
}
