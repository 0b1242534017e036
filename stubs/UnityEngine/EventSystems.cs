// Stand-in for Unity's UnityEngine.EventSystems (the UI event system): event data, handler interfaces, EventTrigger,
// and an EventSystem whose pointer is moved by the host (Tap, Drag) instead of a mouse or touch screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        // The game's canvas is drawn by a camera; here screen point = world point, so any camera does.
        public Camera pressEventCamera => Camera.main;
        public Camera enterEventCamera => Camera.main;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>Receives every pointer event that the host sends; override the handlers.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrop(PointerEventData eventData) { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        /// <summary>The object the pointer is on: the host's last tap or drag point.</summary>
        static GameObject s_PointerObject;

        /// <summary>The scene's event system (the last one that woke); one is made if there is none.</summary>
        public static EventSystem current
        {
            get
            {
                // Unity's EventSystem.current is null when the scene has none; this stub creates
                // one instead.
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        void Awake() => s_Current = this;

        /// <summary>What is under the pointer, topmost first: the pointer's object, then its ancestors that have a Graphic.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // eventData is ignored and the result comes from the last Tap or Drag target. Unity
            // instead raycasts at eventData.position through the scene's raycasters.
            var go = s_PointerObject;
            if (go == null || !go.activeInHierarchy) return;
            raycastResults.Add(new RaycastResult { gameObject = go });
            for (var t = go.transform.parent; t != null; t = t.parent)
                if (t.gameObject.GetComponent<UI.Graphic>() != null) raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }

        // ---- Host dispatch (the player and the tests), in place of Unity's input module ----

        /// <summary>A tap on target: pointer down, then click, each to the first object from target upward that handles it.</summary>
        public static void Tap(GameObject target)
        {
            var data = new PointerEventData(current);
            MovePointer(target, data);
            Input.SetMouseButton(0, true);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Input.SetMouseButton(0, false);
            ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>A drag of dragged through each point object in turn: pointer down, begin drag, drag at each point and end drag
        /// to the first object from dragged upward that handles dragging, then drop to the object under the last point.</summary>
        public static void Drag(GameObject dragged, IList<GameObject> points)
        {
            var data = new PointerEventData(current);
            MovePointer(dragged, data);
            Input.SetMouseButton(0, true);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(dragged, h => h.OnPointerDown(data));
            var handler = FindHandler<IDragHandler>(dragged);
            data.pointerDrag = handler;
            // Begin drag is sent at once, even if the pointer never moves. Unity waits until the
            // pointer passes the event system's pixelDragThreshold.
            Execute<IBeginDragHandler>(handler, h => h.OnBeginDrag(data));
            var last = dragged;
            foreach (var p in points)
            {
                MovePointer(p, data);
                last = p;
                Execute<IDragHandler>(handler, h => h.OnDrag(data));
            }
            Input.SetMouseButton(0, false);
            Execute<IEndDragHandler>(handler, h => h.OnEndDrag(data));
            ExecuteHierarchy<IDropHandler>(last, h => h.OnDrop(data));
        }

        static void MovePointer(GameObject go, PointerEventData data)
        {
            s_PointerObject = go;
            var p = go.transform.position;
            Input.mousePosition = new Vector3(p.x, p.y, 0);
            data.position = p;
        }

        static List<T> Handlers<T>(GameObject go)
            => go.components.OfType<T>().Where(c => c is Behaviour b ? b.isActiveAndEnabled : go.activeInHierarchy).ToList();

        static GameObject FindHandler<T>(GameObject go)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        /// <summary>Calls every handler component of go; an exception is logged and the others still run.</summary>
        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (var h in Handlers<T>(go))
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call)
        {
            var handler = FindHandler<T>(go);
            Execute(handler, call);
            return handler;
        }
    }
}
