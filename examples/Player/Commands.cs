/*
 * Carries out one typed command line on the running scene. Tap and drag resolve their paths with
 * Find and pass the objects to EventSystem, wait runs frames in real time, and show prints the
 * active hierarchy through Show. Each command that completes ends with one Frame, so the scene
 * reacts before the next line is read. Frame steps Loop by the real time since the previous frame,
 * whoever called it, because the stopwatch and _lastFrame are shared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The typed input: tap <path>, drag <path> <path>..., wait <seconds>, show [path], quit.
// A path names objects from one found anywhere in the scene, e.g. UIMainWindow/FactoryBtn;
// a segment may end in #N for the Nth (from 0) active object of that name.
public static class Commands
{
    private static readonly Stopwatch _clock = Stopwatch.StartNew();
    /// <summary>
    /// Zero at first, so the first step spans all the time since the stopwatch started.
    /// </summary>
    private static double _lastFrame;

    // One frame of the engine loop, by the real time since the last one.
    public static void Frame()
    {
        double now = _clock.Elapsed.TotalSeconds;
        Loop.Step((float)(now - _lastFrame));
        _lastFrame = now;
    }

    public static string Run(string line)
    {
        // Runs of spaces count as one separator, and a blank line gives no words and returns
        // before any frame runs.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string output = string.Empty;
        switch (words[0])
        {
            case "tap":
                EventSystem.Tap(Find(words[1]));
                break;
            case "drag":
                List<GameObject> points = new List<GameObject>();
                // The first path is the object dragged and the rest are waypoints in order, so
                // "drag A B C" gives points [B, C]. Waypoints are resolved first, so a bad path
                // throws before any event is sent.
                for (int i = 2; i < words.Length; i++)
                {
                    points.Add(Find(words[i]));
                }
                EventSystem.Drag(Find(words[1]), points);
                break;
            case "wait":
                // The invariant culture makes 0.5 mean half a second everywhere, and a zero or
                // negative wait runs no frame in this loop. Each pass sleeps 15 ms after its
                // frame.
                double end = _clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
                while (_clock.Elapsed.TotalSeconds < end)
                {
                    Frame();
                    Thread.Sleep(15);
                }
                break;
            case "show":
                StringBuilder sb = new StringBuilder();
                // With a path, only that subtree is printed; otherwise each root in Loop.Roots is
                // printed in turn.
                if (words.Length > 1)
                {
                    Show(Find(words[1]).transform, 0, sb);
                }
                else
                {
                    foreach (GameObject root in Loop.Roots)
                    {
                        Show(root.transform, 0, sb);
                    }
                }
                output = sb.ToString();
                break;
            // Nothing to do here but the closing frame.
            case "quit":
                break;
            default:
                // This throws before the closing Frame, as any failing command does, so no frame
                // runs.
                throw new ArgumentException("unknown command: " + words[0]);
        }
        Frame();
        return output;
    }

    /// <summary>
    /// The first segment is searched across the whole active scene, and each later one only among
    /// the active direct children of the previous match. For "UIMainWindow/FactoryBtn#1" it takes
    /// the shallowest active UIMainWindow, then that object's second active child named FactoryBtn.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] segments = path.Split('/');
        List<Transform> candidates = new List<Transform>();
        foreach (GameObject root in Loop.Roots)
        {
            candidates.Add(root.transform);
        }
        Transform current = null;
        for (int s = 0; s < segments.Length; s++)
        {
            string name = segments[s];
            int index = 0;
            // The last # splits off the index, so "A#B#2" looks for "A#B" at index 2, and an empty
            // or non-numeric index makes int.Parse throw FormatException.
            int mark = name.LastIndexOf('#');
            if (mark >= 0)
            {
                index = int.Parse(name.Substring(mark + 1));
                name = name.Substring(0, mark);
            }
            List<Transform> matches = new List<Transform>();
            if (s == 0)
            {
                // the first segment: any active object of that name, nearest the roots first
                Queue<Transform> queue = new Queue<Transform>(candidates);
                while (queue.Count > 0)
                {
                    Transform t = queue.Dequeue();
                    // An inactive object is skipped before its children are queued, so nothing
                    // under it is ever matched.
                    if (!t.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (t.name == name)
                    {
                        matches.Add(t);
                    }
                    for (int i = 0; i < t.childCount; i++)
                    {
                        queue.Enqueue(t.GetChild(i));
                    }
                }
            }
            else
            {
                for (int i = 0; i < current.childCount; i++)
                {
                    Transform t = current.GetChild(i);
                    if (t.gameObject.activeSelf && t.name == name)
                    {
                        matches.Add(t);
                    }
                }
            }
            // This also covers no match at all, since Count is then 0.
            if (index >= matches.Count)
            {
                throw new ArgumentException("no active object at " + path);
            }
            current = matches[index];
        }
        return current.gameObject;
    }

    private static void Show(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.name);
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            sb.Append(" \"").Append(text.text).Append('"');
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.Append(toggle.isOn ? " [on]" : " [off]");
        }
        // A Toggle is also a Selectable, so a disabled toggle shows both its state and [not
        // interactable].
        Selectable selectable = t.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable)
        {
            sb.Append(" [not interactable]");
        }
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1, sb);
        }
    }
}
