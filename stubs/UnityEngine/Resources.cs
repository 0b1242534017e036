// Stand-in for UnityEngine.Resources, TextAsset and PlayerPrefs: text assets and plain layout prefabs (LAYOUT.md) from Resources/ beside the program; prefs in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Text assets here come only from files ending in .json or .txt in a Resources folder
            // beside the program, and each call builds a new TextAsset. Unity loads assets that
            // were built from the project's Resources folders and accepts more text extensions,
            // such as .bytes, .xml and .csv.
            if (t.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
            GameObject go;
            lock (templates)
                if (!templates.TryGetValue(path, out go) && File.Exists(file + ".prefab"))
                    templates[path] = go = Layout.Parse(File.ReadAllText(file + ".prefab"), path);
            if (go == null) return null;
            if (t.IsAssignableFrom(typeof(GameObject))) return go;
            return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }
    }

    /// <summary>Reads the plain layout files (see LAYOUT.md) into a GameObject template outside the scene.</summary>
    internal static class Layout
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Parse(string text, string source)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var assigns = new List<(Component c, string field, string value)>();
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                var body = raw.Trim();
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int indent = (raw.Length - raw.TrimStart(' ').Length) / 2;
                int colon = body.IndexOf(':');
                var name = (colon < 0 ? body : body.Substring(0, colon)).Trim();
                var go = new GameObject(name.TrimStart('-'), true, false) { _active = !name.StartsWith("-") };
                if (root == null) { root = go; go.template = true; }
                else
                {
                    var parent = stack[Math.Min(indent, stack.Count) - 1].transform;
                    go.transform._parent = parent;
                    parent.children.Add(go.transform);
                }
                if (indent < stack.Count) stack.RemoveRange(indent, stack.Count - indent);
                stack.Add(go);
                if (colon < 0) continue;
                foreach (var comp in SplitTop(body.Substring(colon + 1), ','))
                {
                    int par = comp.IndexOf('(');
                    var typeName = (par < 0 ? comp : comp.Substring(0, par)).Trim();
                    if (typeName.Length == 0) continue;
                    var type = FindType(typeName);
                    if (type == null) { Debug.LogError($"{source}: unknown component {typeName}"); continue; }
                    var c = go.GetComponent(type) is Component had && had.GetType() == type ? had : go.AddRaw(type);
                    if (par < 0) continue;
                    var args = comp.Substring(par + 1, comp.LastIndexOf(')') - par - 1);
                    foreach (var a in SplitTop(args, ','))
                    {
                        int eq = a.IndexOf('=');
                        if (eq > 0) assigns.Add((c, a.Substring(0, eq).Trim(), a.Substring(eq + 1).Trim()));
                    }
                }
            }
            foreach (var (c, field, value) in assigns)
            {
                try { Assign(root, c, field, value); }
                catch (Exception e) { Debug.LogError($"{source}: {c.GetType().Name}.{field}={value}: {e.Message}"); }
            }
            return root;
        }

        static IEnumerable<string> SplitTop(string s, char sep)
        {
            int depth = 0, start = 0; bool quote = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '"') quote = !quote;
                else if (quote) continue;
                else if (ch == '(') depth++;
                else if (ch == ')') depth--;
                else if (ch == sep && depth == 0) { yield return s.Substring(start, i - start).Trim(); start = i + 1; }
            }
            var last = s.Substring(start).Trim();
            if (last.Length > 0) yield return last;
        }

        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                t = Search(name);
                if (t == null) { try { Assembly.Load("Assembly-CSharp"); } catch { } t = Search(name); }
                return types[name] = t;
            }
        }

        static Type Search(string name)
        {
            var own = typeof(Component).Assembly;
            foreach (var asm in new[] { own }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != own)))
            {
                Type[] ts;
                try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in ts)
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        static void Assign(GameObject root, Component c, string member, string value)
        {
            FieldInfo field = null;
            for (var t = c.GetType(); t != null && field == null; t = t.BaseType)
            {
                var f = t.GetField(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null && Cloner.Serialized(f)) field = f;
            }
            var prop = field == null ? c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
            if (field == null && prop == null) throw new MissingMemberException("no such serialized field or property");
            var type = field?.FieldType ?? prop.PropertyType;
            object v;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(field != null ? field.GetValue(c) : prop.GetValue(c)) ?? (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in value.Split('|'))
                {
                    var parts = call.Trim().TrimStart('@').Split(':');
                    var go = Ref(root, parts[0]);
                    var dot = parts[1].LastIndexOf('.');
                    var compName = parts[1].Substring(0, dot);
                    var methodName = parts[1].Substring(dot + 1);
                    var target = go.components.FirstOrDefault(k => IsNamed(k.GetType(), compName))
                                 ?? throw new MissingMemberException($"no component {compName} on {go.name}");
                    MethodInfo m = null;
                    for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                        m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                             .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                    ev.AddPersistent(target, m ?? throw new MissingMethodException(compName, methodName));
                }
                v = ev;
            }
            else v = Convert(root, value, type);
            if (field != null) field.SetValue(c, v); else if (prop.CanWrite) prop.SetValue(c, v); else if (!(v is UnityEventBase)) throw new MissingMemberException("read-only property");
        }

        static bool IsNamed(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name) return true;
            return false;
        }

        static GameObject Ref(GameObject root, string path)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            return t?.gameObject ?? throw new ArgumentException("no object at @" + path);
        }

        static float F(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        static object Convert(GameObject root, string s, Type type)
        {
            if (s.Length >= 2 && s[0] == '"' && s[^1] == '"') s = s.Substring(1, s.Length - 2);
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(long)) return long.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return F(s);
            if (type == typeof(double)) return double.Parse(s, CultureInfo.InvariantCulture);
            var n = s.Split(';');
            if (type == typeof(Vector2)) return new Vector2(F(n[0]), F(n[1]));
            if (type == typeof(Vector3)) return new Vector3(F(n[0]), F(n[1]), n.Length > 2 ? F(n[2]) : 0);
            if (type == typeof(Color)) return new Color(F(n[0]), F(n[1]), F(n[2]), n.Length > 3 ? F(n[3]) : 1);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!s.StartsWith("@")) return Resources.Load(s, type);
                var go = Ref(root, s.Substring(1));
                if (type.IsAssignableFrom(typeof(GameObject))) return go;
                return go.GetComponent(type) ?? throw new ArgumentException($"no {type.Name} on {s}");
            }
            throw new NotSupportedException("field type " + type.Name);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        /// <summary>
        /// Prefs here live in one JSON file: the path in PLAYERPREFS_FILE, or PlayerPrefs.json in
        /// the working directory. Unity keeps them in a per-platform store such as the Windows
        /// registry or a plist.
        /// </summary>
        static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return Path.GetFullPath(string.IsNullOrEmpty(p) ? "PlayerPrefs.json" : p);
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                var p = FilePath;
                if (data != null && p == loadedFrom) return data;
                data = new Dictionary<string, object>();
                loadedFrom = p;
                if (File.Exists(p))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(p));
                    foreach (var e in doc.RootElement.EnumerateObject())
                        data[e.Name] = e.Value.ValueKind == JsonValueKind.String ? e.Value.GetString()
                                     : e.Value.TryGetInt32(out var i) ? i : (object)(float)e.Value.GetDouble();
                }
                return data;
            }
        }

        public static void Save()
        {
            var d = Data;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }), Encoding.UTF8);
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// Each Set and Delete here rewrites the whole file at once, whereas Unity holds changes in
        /// memory and writes them on Save or when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }
}
