// The player: the program's start in place of the engine's player. It loads the first scene, then reads one command a
// line from standard input (tap, press, move, release, touch, wait, show, quit) and runs frames in game time between them.
// --debug makes it a development build (Debug.isDebugBuild); at the end it waits for web requests still running.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class TextPlayer
    {
        static GameObject pressed;

        public static int Main(string[] args)
        {
            string scene = "init";
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--debug") Debug.isDebugBuild = true;
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            }
            string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Every language but Spanish is reported as English here, where Unity reports the
            // device's own language.
            Application.systemLanguage = lang == "es" ? SystemLanguage.Spanish : SystemLanguage.English;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(data);
            Application.persistentDataPath = Path.GetFullPath(data);
            Application.dataPath = FindAssets();
            try { Engine.Load(scene); } catch (Exception e) { Engine.Report(e); }
            Engine.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                if (w[0] == "quit") break;
                try { Run(w[0], w.Length > 1 ? w[1].Trim() : ""); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            WWW.WaitRunning(TimeSpan.FromSeconds(10));
            return 0;
        }

        static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Scenes"))) return Path.Combine(d.FullName, "Assets");
            return Path.GetFullPath("Assets");
        }

        static Vector3 Point(string arg)
        {
            float[] n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], 0);
        }

        static void Run(string command, string arg)
        {
            switch (command)
            {
                case "tap":
                    GameObject go = GameObject.Find(arg);
                    if (go == null) { Console.WriteLine("tap: no active object " + arg); return; }
                    Collider col = go.GetComponent<Collider>();
                    if (col == null || !col.enabled) { Console.WriteLine("tap: " + arg + " takes no tap"); return; }
                    Engine.Send(go, "OnPress", true, true);
                    Engine.Send(go, "OnPress", false, true);
                    Engine.Send(go, "OnClick", null, true);
                    break;
                case "press":
                    Input.pointer = Input.pressPosition = Point(arg);
                    Input.held = Input.down = true;
                    Input.SetTouch(0, Input.pointer, TouchPhase.Began);
                    pressed = HitTest(Input.pointer);
                    if (pressed != null) Engine.Send(pressed, "OnPress", true, true);
                    break;
                case "move":
                    Vector3 from = Input.pointer;
                    Input.pointer = Point(arg);
                    if (Input.held) Input.SetTouch(0, Input.pointer, TouchPhase.Moved);
                    if (Input.held && pressed != null) Engine.Send(pressed, "OnDrag", (Vector2)(Input.pointer - from), true);
                    break;
                case "release":
                    Input.held = false;
                    Input.up = true;
                    Input.SetTouch(0, Input.pointer, TouchPhase.Ended);
                    if (pressed != null) Engine.Send(pressed, "OnPress", false, true);
                    pressed = null;
                    break;
                case "touch":
                    Input.SetTouch(1, Point(arg), TouchPhase.Began);
                    Engine.Frame();
                    Input.SetTouch(1, Point(arg), TouchPhase.Ended);
                    break;
                case "wait":
                    int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Time.Frame);
                    for (int i = 1; i < frames; i++) Engine.Frame();
                    break;
                case "show":
                    Console.Write(Show());
                    return;
                default:
                    Console.WriteLine("unknown command: " + command);
                    return;
            }
            Engine.Frame();
        }

        /// <summary>The topmost enabled collider under a screen point, seen through the camera above it.</summary>
        static GameObject HitTest(Vector3 screen)
        {
            GameObject hit = null;
            foreach (GameObject g in Engine.SceneObjects().Where(g => g.activeInHierarchy))
            {
                Collider c = g.GetComponent<Collider>();
                if (c == null || !c.enabled) continue;
                // The last matching object in scene order wins, not the nearest hit of a physics
                // raycast as in NGUI's UICamera.
                if (c.Contains(Camera.ToWorld(g.transform, screen))) hit = g;
            }
            return hit;
        }

        internal static string Show()
        {
            StringBuilder sb = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
            foreach (GameObject root in Engine.roots.ToList()) Show(root.transform, 0, sb);
            foreach (string text in GUI.texts) sb.Append("gui \"").Append(text.Replace("\n", "\\n")).Append("\"\n");
            return sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            GameObject g = t.gameObject;
            if (!g.activeSelf || g.destroyed) return;
            sb.Append(' ', depth * 2).Append(g.name);
            UILabel label = g.GetComponent<UILabel>();
            if (label != null && label.enabled) sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
            UISprite sprite = g.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled) sb.Append(" <").Append(sprite.spriteName).Append('>');
            Collider col = g.GetComponent<Collider>();
            if (col != null && col.enabled) sb.Append(" [tap]");
            Animation anim = g.GetComponent<Animation>();
            if (anim != null) sb.Append(" (").Append(anim.playingName != null ? anim.playingName + ", " : "").Append("scale ").Append(t.localScale.x.ToString("0.###")).Append(')');
            sb.Append('\n');
            foreach (Transform c in t.children.ToList()) Show(c, depth + 1, sb);
        }
    }
}
