// Stands in for the Unity 4 engine's WWW, WWWForm and AssetBundle. http(s) goes through HttpClient on a task,
// file:// is read at once; an asset bundle's main asset is the prefab built from the downloaded view file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] data;
        string err, file;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) { Task.Run(() => Fetch(postData, headers)); return; }
            try
            {
                var uri = new Uri(url);
                if (!uri.IsFile) throw new NotSupportedException("Unsupported URL: " + url);
                data = File.ReadAllBytes(uri.LocalPath);
                file = uri.LocalPath;
            }
            catch (Exception e) { err = e.Message; }
            done = true;
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using var res = await client.SendAsync(req);
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { err = e.Message; }
            done = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done && data != null ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle != null || !done || err != null || data == null) return bundle;
                string path = file ?? Path.GetTempFileName();
                if (file == null) File.WriteAllBytes(path, data);
                bundle = new AssetBundle { mainAsset = ViewFile.LoadPrefab(path) };
                if (file == null) File.Delete(path);
                return bundle;
            }
        }
    }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public void AddField(string fieldName, string value) =>
            body.Append(body.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }
        public Object Load(string name) => mainAsset != null && mainAsset.name == name ? mainAsset : null;
        public void Unload(bool unloadAllLoadedObjects) => mainAsset = null;
    }
}
