// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy with positions and scales, no rotation math, no layout.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Vector3 m_LocalEulerAngles;

        internal Transform() { }

        internal Transform CopyFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition; m_LocalScale = o.m_LocalScale; m_LocalEulerAngles = o.m_LocalEulerAngles;
            _parent = o._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(o)] = this;
            children.AddRange(o.children);
            foreach (var c in children) c._parent = this;
            o.children.Clear(); o._parent = null;
            return this;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalEulerAngles; set => m_LocalEulerAngles = value; }

        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            // Rotation is ignored here. World position is the parent's position plus the local
            // position scaled by the parent's lossyScale, whereas Unity also rotates the local
            // position by the parent's rotation.
            get => _parent == null ? m_LocalPosition : _parent.position + Vector3.Scale(_parent.lossyScale, m_LocalPosition);
            set => m_LocalPosition = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 world = position, scale = lossyScale;
            var go = gameObject;
            if (_parent != null) _parent.children.Remove(this); else Scene.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this); else Scene.roots.Add(go);
            if (worldPositionStays)
            {
                position = world;
                m_LocalScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            Scene.HierarchyChanged(go);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => _parent == null ? Scene.roots.IndexOf(gameObject) : _parent.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // On a root transform this does nothing here, whereas Unity reorders root objects in
            // the scene.
            if (_parent == null) return;
            var l = _parent.children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect here is always centred on the pivot and sized by sizeDelta alone, whereas Unity
        /// derives it from the anchors, the pivot and the parent's size.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }
}
