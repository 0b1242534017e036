/*
 * Keeps one page object per page class and turns a class into a live UI object the first time it
 * is shown. ShowPage creates the page, loads its prefab through delegateSyncLoadUI, parents it
 * under the root for its layer and calls Awake. On every show it then activates the page, moves it
 * to the top of its layer and calls Refresh. ClosePage only deactivates the page, so the next
 * ShowPage reuses the same object. delegateSyncLoadUI must be set before the first ShowPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZalvaLor.UI
{
    //界面层级：Normal 在最下，Fixed、PopUp 在其上
    public enum UIType
    {
        Normal,
        Fixed,
        PopUp,
    }

    public enum UIMode
    {
        DoNothing,
        HideOther,
        NeedBack,
    }

    public enum UICollider
    {
        None,
    }

    //界面基类：每个界面类一个实例，第一次显示时加载它的预制体
    public class MUJIUIPage
    {
        public UIType type = UIType.Normal;
        public UIMode mode = UIMode.DoNothing;
        public UICollider collider = UICollider.None;
        /// <summary>
        /// ShowPage passes uiPath to the loader right after new T(), so the subclass constructor is
        /// where it gets its value.
        /// </summary>
        public string uiPath = string.Empty;
        public GameObject gameObject;
        public Transform transform;

        //加载界面预制体的方法（MUJIUIBind.Bind 设置为 Resources.Load）
        public static Func<string, Object> delegateSyncLoadUI = null;

        private static Dictionary<Type, MUJIUIPage> _allPages = new Dictionary<Type, MUJIUIPage>();

        /// <summary>
        /// ShowPage builds pages with new T(), so each page class needs a parameterless constructor
        /// that calls this one through base(...).
        /// </summary>
        public MUJIUIPage(UIType type, UIMode mode, UICollider collider)
        {
            this.type = type;
            this.mode = mode;
            this.collider = collider;
        }

        public virtual void Awake(GameObject go)
        {
        }

        public virtual void Refresh()
        {
        }

        public static void ShowPage<T>() where T : MUJIUIPage, new()
        {
            MUJIUIPage page;
            // A page whose GameObject has been destroyed compares equal to null in Unity. It is
            // then rebuilt with a fresh instance that replaces the old dictionary entry.
            if (!_allPages.TryGetValue(typeof(T), out page) || page.gameObject == null)
            {
                //先登记再 Awake，Awake 里就能通过 GetUIWindow 找到自己
                page = new T();
                _allPages[typeof(T)] = page;
                GameObject go = Object.Instantiate(delegateSyncLoadUI(page.uiPath)) as GameObject;
                go.name = typeof(T).Name;
                // Passing false keeps the prefab's local layout instead of its world position
                // under the new parent.
                go.transform.SetParent(GetRoot(page.type), false);
                page.gameObject = go;
                page.transform = go.transform;
                page.Awake(go);
            }
            page.gameObject.SetActive(true);
            // The last sibling draws above the other pages in the same layer root, so a page shown
            // again comes to the front.
            page.transform.SetAsLastSibling();
            page.Refresh();
        }

        /// <summary>
        /// Closing a page that was never shown, or whose object is destroyed, does nothing.
        /// </summary>
        public static void ClosePage<T>() where T : MUJIUIPage
        {
            MUJIUIPage page;
            if (_allPages.TryGetValue(typeof(T), out page) && page.gameObject != null)
            {
                page.gameObject.SetActive(false);
            }
        }

        //取得 T 的界面实例（未创建时为 null）
        public static T GetPage<T>() where T : MUJIUIPage
        {
            MUJIUIPage page;
            _allPages.TryGetValue(typeof(T), out page);
            return page as T;
        }

        //UI根节点：UIRoot 下依次是 NormalRoot、FixedRoot、PopupRoot
        private static Transform GetRoot(UIType type)
        {
            // The root is looked up by name on every call. If it is missing, it is built with a
            // Canvas and a raycaster so that its pages can receive clicks.
            GameObject root = GameObject.Find("UIRoot");
            if (root == null)
            {
                root = new GameObject("UIRoot");
                root.AddComponent<Canvas>();
                root.AddComponent<UnityEngine.UI.GraphicRaycaster>();
                root.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                new GameObject("NormalRoot").transform.SetParent(root.transform, false);
                new GameObject("FixedRoot").transform.SetParent(root.transform, false);
                new GameObject("PopupRoot").transform.SetParent(root.transform, false);
            }
            if (type == UIType.Fixed)
            {
                return root.transform.Find("FixedRoot");
            }
            if (type == UIType.PopUp)
            {
                return root.transform.Find("PopupRoot");
            }
            // Normal, and any value not matched above, falls back to NormalRoot.
            return root.transform.Find("NormalRoot");
        }
    }
}
