// Stand-in for Unity's Camera, Input, Screen, Sprite, textures, Shader, Material, audio, SpriteRenderer, Canvas, PolygonCollider2D
// and RectTransformUtility: no rendering, physics or sound output; screen point = world point.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The scene's first active and enabled camera, or null.</summary>
        public static Camera main
        {
            // Any enabled camera can be returned here, the first in scene walk order; Unity's
            // Camera.main only considers cameras tagged MainCamera.
            get
            {
                foreach (var go in Scene.AllActive())
                    foreach (var c in go.components)
                        if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                return null;
            }
        }

        /// <summary>
        /// Both conversions return the point unchanged here, with no projection through the camera
        /// as in Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>The mouse, as the host sets it (EventSystem.Tap and Drag press and move it).</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly long[] downAt = { long.MinValue, long.MinValue, long.MinValue };

        public static Vector3 mousePosition { get; set; }

        /// <summary>Presses or releases a mouse button; a press reads as GetMouseButtonDown until the end of the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            if (pressed) downAt[button] = Loop.frame;
        }

        public static bool GetMouseButton(int button) => held[button];
        /// <summary>
        /// Unity reports a press only in the frame it happened.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            long d = Loop.frame - downAt[button];
            return downAt[button] != long.MinValue && d >= 0 && d <= 1;
        }

        // No touch screen: the host's pointer is the mouse.
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; Unity reports the actual screen or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    /// <summary>Blank pixels: there is no renderer.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth = 24) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name, even if no such shader exists; Unity
        /// returns null when no shader is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here; Unity gives the clip's length in seconds.
        /// </summary>
        public float length => 0f;
    }

    /// <summary>Plays nothing; records what was asked of it.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        /// <summary>Play was called and Stop was not, since.</summary>
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called.</summary>
        public int playCount { get; private set; }

        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] int m_SortingOrder;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;

        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class PolygonCollider2D : Behaviour
    {
        [SerializeField] Vector2[] m_Points = new Vector2[0];

        public Vector2[] points { get => m_Points; set => m_Points = value ?? new Vector2[0]; }

        /// <summary>Whether the world point lies in the polygon, the polygon being in this object's local space.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            // Only position and scale are undone here, and rotation is ignored; Unity's collider
            // follows the whole transform.
            Vector3 p = transform.position, s = transform.lossyScale;
            float x = s.x == 0 ? 0 : (point.x - p.x) / s.x, y = s.y == 0 ? 0 : (point.y - p.y) / s.y;
            bool inside = false;
            for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
            {
                Vector2 a = m_Points[i], b = m_Points[j];
                if ((a.y > y) != (b.y > y) && x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    /// <summary>Screen point = world point; the camera is ignored.</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0 ? 0 : (screenPoint.x - p.x) / s.x, s.y == 0 ? 0 : (screenPoint.y - p.y) / s.y);
            return true;
        }
    }
}
