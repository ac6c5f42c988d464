// Stand-in for Unity's scenes, prefabs and Resources: builds objects from the plain view files that DESIGN.md
// describes and loads the assets under Assets/Resources (tables, images, sounds, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] anyExt = { ".view", ".csv", ".txt", ".png", ".wav" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string[] exts = typeof(GameObject).IsAssignableFrom(type) ? new[] { ".view" }
                : typeof(TextAsset).IsAssignableFrom(type) ? new[] { ".csv", ".txt" }
                : typeof(Texture).IsAssignableFrom(type) ? new[] { ".png" }
                : typeof(AudioClip).IsAssignableFrom(type) ? new[] { ".wav" } : anyExt;
            foreach (string ext in exts)
            {
                string file = ViewFile.Resolve(Application.dataPath + "/Resources", path + ext);
                if (file != null) return LoadFile(file);
            }
            return null;
        }

        internal static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached) && cached) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".view": asset = ViewFile.LoadPrefab(file); break;
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only the size is read here, from the big-endian width and height in the PNG
                    // header at bytes 16 and 20, and a file under 24 bytes gives 1×1. Unlike
                    // Unity, the pixels are not decoded and stay at their default.
                    asset = png.Length >= 24 ? new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) : new Texture2D(1, 1);
                    break;
                // Unlike Unity, the sound data is never read, so every clip is empty.
                case ".wav": asset = new AudioClip(); break;
                default: asset = new TextAsset { text = File.ReadAllText(file) }; break;
            }
            asset.name = name;
            return cache[file] = asset;
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        /// <summary>
        /// Unlike Unity, nothing is unloaded and the cache keeps every asset, and the returned
        /// operation reports isDone at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

    /// <summary>Reads view files: one object a line, indented two spaces a level, its components, tag and fields.</summary>
    internal static class ViewFile
    {
        internal static string ScenePath(string level) { return Resolve(Application.dataPath + "/Scenes", level + ".view") ?? throw new FileNotFoundException("No view file for scene " + level); }

        /// <summary>Finds a file under root whose relative path matches ignoring case; null when absent.</summary>
        internal static string Resolve(string root, string relative)
        {
            string dir = root;
            foreach (string part in relative.Replace('\\', '/').Split('/'))
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.EnumerateFileSystemEntries(dir).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return File.Exists(dir) ? dir : null;
        }

        internal static GameObject LoadPrefab(string file)
        {
            List<GameObject> roots = Build(file, false);
            return roots.FirstOrDefault();
        }

        internal static List<GameObject> Build(string file, bool scene)
        {
            if (file == null) throw new FileNotFoundException("No view file");
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            var fields = new List<(GameObject obj, string field, string value, string where)>();
            var deactivate = new List<GameObject>();
            bool was = Engine.buildingTemplate;
            Engine.buildingTemplate = !scene;
            try
            {
                int number = 0;
                foreach (string raw in File.ReadAllLines(file))
                {
                    number++;
                    string line = StripComment(raw);
                    if (line.Trim().Length == 0) continue;
                    int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                    line = line.Trim();
                    string where = file + ":" + number;
                    if (line.StartsWith("."))
                    {
                        int eq = line.IndexOf('=');
                        fields.Add((stack[depth - 1], line.Substring(1, eq - 1).Trim(), line.Substring(eq + 1).Trim(), where));
                        continue;
                    }
                    bool inactive = line.EndsWith(" -") || line == "-";
                    if (inactive) line = line.Substring(0, line.Length - 1).Trim();
                    string tag = null;
                    int hash = line.LastIndexOf(" #", StringComparison.Ordinal);
                    if (hash >= 0) { tag = line.Substring(hash + 2).Trim(); line = line.Substring(0, hash).Trim(); }
                    string[] nameAndTypes = line.Split(new[] { " : " }, 2, StringSplitOptions.None);
                    GameObject go = line.StartsWith("@") ? Place(line.Substring(1), scene) : new GameObject(nameAndTypes[0].Trim(), scene);
                    if (tag != null) go.tag = tag;
                    if (nameAndTypes.Length > 1 && !line.StartsWith("@"))
                        foreach (string type in nameAndTypes[1].Split(','))
                        {
                            Component c = (Component)Activator.CreateInstance(Engine.FindType(type.Trim()));
                            c.gameObject = go;
                            go.components.Add(c);
                        }
                    if (depth == 0) roots.Add(go);
                    else
                    {
                        if (scene) Engine.roots.Remove(go);
                        go.transform.parentTransform = stack[depth - 1].transform;
                        stack[depth - 1].transform.children.Add(go.transform);
                    }
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    if (inactive) deactivate.Add(go);
                }
                foreach (var f in fields)
                {
                    try { Assign(f.obj, f.field, f.value, roots, file); }
                    catch (Exception e) { throw new FormatException(f.where + ": " + e.Message, e); }
                }
            }
            finally { Engine.buildingTemplate = was; }
            foreach (GameObject go in deactivate) go.activeFlag = false;
            return roots;
        }

        /// <summary>An object line "@Prefabs/X" places a copy of that prefab, under its own name.</summary>
        static GameObject Place(string path, bool scene)
        {
            GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject)) ?? throw new FileNotFoundException(path);
            bool was = Engine.buildingTemplate;
            Engine.buildingTemplate = !scene;
            GameObject go = Cloner.Copy(prefab, scene);
            Engine.buildingTemplate = was;
            return go;
        }

        static string StripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"' && (i == 0 || line[i - 1] != '\\')) quoted = !quoted;
                if (!quoted && line[i] == '#' && (i + 1 == line.Length || line[i + 1] == ' ') && (i == 0 || line[i - 1] == ' ')) return line.Substring(0, i);
            }
            return line;
        }

        static void Assign(GameObject go, string field, string value, List<GameObject> roots, string file)
        {
            IEnumerable<Component> comps = go.components;
            int dot = field.IndexOf('.');
            if (dot > 0) { string[] type = field.Substring(0, dot).TrimEnd(']').Split('['); comps = comps.Where(c => c.GetType().Name == type[0]).Skip(type.Length > 1 ? int.Parse(type[1]) : 0); field = field.Substring(dot + 1); }
            foreach (Component c in comps)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    FieldInfo f = t.GetField(field, flags);
                    if (f != null) { f.SetValue(c, Parse(value, f.FieldType, roots, file)); return; }
                    PropertyInfo p = t.GetProperty(field, flags);
                    if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType, roots, file)); return; }
                }
            }
            throw new MissingFieldException("no component of " + go.name + " has " + field);
        }

        static object Parse(string value, Type type, List<GameObject> roots, string file)
        {
            value = value.Trim();
            if (value == "null") return null;
            if (value.StartsWith("["))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = SplitList(value.Substring(1, value.Length - 2)).Select(v => Parse(v, element, roots, file)).ToList();
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (value.StartsWith("\""))
                return value.Substring(1, value.Length - 2).Replace("\\n", "\n").Replace("\\\"", "\"").Replace("\\\\", "\\");
            if (value.StartsWith("("))
            {
                float[] n = value.Trim('(', ')').Split(',').Select(s => float.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
                if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
                if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(string)) return value;
            if (value.StartsWith("@"))
                return Resources.Load(value.Substring(1), typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type) is GameObject g && typeof(Component).IsAssignableFrom(type)
                    ? g.GetComponent(type) : Resources.Load(value.Substring(1), type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                string[] parts = value.Split('/');
                GameObject root = roots.FirstOrDefault(r => r.name == parts[0]) ?? throw new MissingMemberException("no object " + value);
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1))) ?? throw new MissingMemberException("no object " + value);
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.GetComponent(type) ?? throw new MissingMemberException(value + " has no " + type.Name);
            }
            return Convert.ChangeType(double.Parse(value, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
        }

        static IEnumerable<string> SplitList(string s)
        {
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '"') quoted = !quoted;
                else if (!quoted && (ch == '(' || ch == '[')) depth++;
                else if (!quoted && (ch == ')' || ch == ']')) depth--;
                else if (!quoted && depth == 0 && ch == ',') { yield return s.Substring(start, i - start); start = i + 1; }
            }
            if (s.Substring(start).Trim().Length > 0) yield return s.Substring(start);
        }
    }
}
