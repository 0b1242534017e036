// Stand-in for Unity's player loop (Start/Update/coroutines/destroys), Time, coroutines and Debug; Loop is the host's frame entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// This stub has no time scale, so this always equals deltaTime; in Unity it ignores
        /// Time.timeScale and can differ from deltaTime.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double waitUntil;
        internal Coroutine waitFor;
        internal long lastFrame = long.MinValue;

        internal bool Due => !done && Loop.frame > lastFrame && Loop.now + 1e-6 >= waitUntil && (waitFor == null || waitFor.done);

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Advance()
        {
            lastFrame = Loop.frame;
            waitFor = null;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; done = true; }
                if (done) break;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: waitUntil = Loop.now + w.seconds; return;
                    case IEnumerator inner: stack.Push(inner); continue;
                    case Coroutine c: waitFor = c; return;
                    default: return;
                }
            }
            Loop.coroutines.Remove(this);
        }
    }

    /// <summary>The frame loop for the host and the tests.</summary>
    public static class Loop
    {
        internal static long frame;
        internal static double now;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();

        /// <summary>The scene's root objects, in order (a snapshot).</summary>
        public static IReadOnlyList<GameObject> Roots => Scene.roots.ToArray();

        /// <summary>DOTween's tweens advance here, once a frame, after the coroutines.</summary>
        public static event Action<float> Tweens;

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == mb) { c.done = true; coroutines.Remove(c); }
        }

        static List<MonoBehaviour> Behaviours()
            => Scene.AllActive().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>One frame: Starts due, Updates, coroutines, tweens, then destroys due.</summary>
        public static void Step(float dt)
        {
            frame++;
            now += dt;
            Time.deltaTime = dt;
            Time.time = (float)now;
            foreach (var mb in Behaviours())
                if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; mb.Send("Start"); }
            foreach (var mb in Behaviours())
                if (mb.started && Live(mb)) mb.Send("Update");
            foreach (var co in coroutines.ToArray())
                if (co.Due) co.Advance();
            try { Tweens?.Invoke(dt); }
            catch (Exception e) { Debug.LogException(e); }
            foreach (var p in pendingDestroys.ToArray())
                if (p.due <= now + 1e-6) { pendingDestroys.Remove(p); Object.DestroyImmediate(p.obj); }
        }

        /// <summary>Destroys every object in the scene at once (a restart, or between tests). PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (var r in Scene.roots.ToArray()) Object.DestroyImmediate(r);
            Scene.roots.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// The context is ignored here; Unity uses it to tie the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
