// Stand-in for Unity's Application, Time, Screen, Input, Camera and colliders, driven by the text player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage { English, Spanish }

    public static class Application
    {
        /// <summary>
        /// Fixed relative paths here; Unity reports absolute, platform-specific folders.
        /// </summary>
        public static string dataPath = "Assets";
        public static string persistentDataPath = ".";
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Loads the scene at the end of this frame, as the engine does.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal const float Frame = 1f / 30;
        /// <summary>
        /// Each frame adds exactly 1/30 s whatever the real time, so 30 frames make one game
        /// second; Unity measures the real frame time.
        /// </summary>
        internal static void Advance() { deltaTime = Frame; time += deltaTime; frameCount++; }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
        public static float dpi { get { return 326; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Pointer state; the player sets it, and the per-frame flags clear at the end of each frame.</summary>
    public static class Input
    {
        internal static bool held, down, up;
        internal static Vector3 pointer, pressPosition;
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only button 0 is ever pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        internal static void EndFrame()
        {
            down = up = false;
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }
        internal static void SetTouch(int finger, Vector3 at, TouchPhase phase)
        {
            int i = touchList.FindIndex(t => t.fingerId == finger);
            Touch touch = new Touch { fingerId = finger, position = at, phase = phase };
            if (i < 0) touchList.Add(touch);
            else touchList[i] = touch;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 1;
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                Camera[] all = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray();
                // Falls back to any enabled camera when none is tagged MainCamera; Unity returns
                // null then.
                return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }
        /// <summary>A screen point in the world of an object, through the camera above it (or the main one).</summary>
        internal static Vector3 ToWorld(Transform seen, Vector3 screen)
        {
            Camera cam = null;
            for (Transform t = seen; t != null && cam == null; t = t.parent) cam = t.camera;
            if (cam == null) cam = main;
            return cam == null ? screen : cam.ScreenToWorldPoint(screen);
        }
        /// <summary>Orthographic mapping: the screen's half height spans orthographicSize world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return c + transform.rotation * new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    /// <summary>
    /// Unity simulates this body; here it only lets the colliders on its own object start trigger
    /// contacts.
    /// </summary>
    public class Rigidbody : Component { }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        internal virtual Vector3 Extent { get { return Vector3.zero; } }
        internal virtual Vector3 Center { get { return Vector3.zero; } }
        /// <summary>World-space box: the collider's centre and half size, scaled by the object's world scale.</summary>
        internal void Box(out Vector3 min, out Vector3 max)
        {
            // Every collider is an axis-aligned box that ignores rotation, and a sphere becomes a
            // cube of side 2r scaled per axis; Unity tests the real shapes.
            Vector3 c = transform.TransformPoint(Center), s = transform.lossyScale, e = Extent;
            e = new Vector3(Mathf.Abs(e.x * s.x), Mathf.Abs(e.y * s.y), Mathf.Abs(e.z * s.z));
            min = c - e;
            max = c + e;
        }
        internal bool Overlaps(Collider other)
        {
            Box(out Vector3 a0, out Vector3 a1);
            other.Box(out Vector3 b0, out Vector3 b1);
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }
        internal bool Contains(Vector3 p)
        {
            Box(out Vector3 a0, out Vector3 a1);
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 Extent { get { return size * 0.5f; } }
        internal override Vector3 Center { get { return center; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 Extent { get { return new Vector3(radius, radius, radius); } }
        internal override Vector3 Center { get { return center; } }
    }
}
