// Stands in for the Unity 4 engine's Debug log (written to standard error) and build switch, SystemInfo and Profiler.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>A development build: the player's --debug.</summary>
        public static bool isDebugBuild { get; internal set; }
        static void Write(string prefix, object message) =>
            Console.Error.WriteLine(prefix + (message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture)));
        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class Profiler
    {
        public static uint usedHeapSize => unchecked((uint)GC.GetTotalMemory(false));
    }
}
