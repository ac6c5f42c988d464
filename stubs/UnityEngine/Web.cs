// Stands in for the Unity 4 engine's WWW and AssetBundle. http(s) goes through HttpClient on a task (a POST when post
// data is given), file:// is read at once; a failed request sets the error. The player waits for requests still
// running when it quits. A bundle's main asset is the prefab built from the downloaded view file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<Task> running = new List<Task>();
        volatile bool done;
        byte[] data;
        string file;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                lock (running) running.Add(Task.Run(() => Fetch(req)));
                return;
            }
            try
            {
                // file:// paths not starting with '/' are taken from the project folder, the editor's working folder.
                file = url.StartsWith("file://") ? Path.Combine(Path.GetDirectoryName(Application.dataPath), url.Substring(7)) : throw new NotSupportedException("Unsupported URL: " + url);
                data = File.ReadAllBytes(file);
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        async Task Fetch(HttpRequestMessage req)
        {
            try
            {
                using var res = await client.SendAsync(req);
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        /// <summary>Waits up to the given time for the requests still running.</summary>
        internal static void WaitRunning(TimeSpan timeout)
        {
            Task[] tasks;
            lock (running) tasks = running.ToArray();
            Task.WaitAll(tasks, timeout);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !done;

        public string error { get; private set; }

        public void Dispose() { data = null; bundle = null; }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle != null || !done || error != null) return bundle;
                string path = file ?? Path.GetTempFileName();
                if (file == null) File.WriteAllBytes(path, data);
                bundle = new AssetBundle { mainAsset = ViewFile.LoadPrefab(path) };
                if (file == null) File.Delete(path);
                return bundle;
            }
        }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }

        // Frees the bundle; what was instantiated from it stays.
        public void Unload(bool unloadAllLoadedObjects) { mainAsset = null; }
    }
}
