// Stands in for the Unity 4 engine's WWW and AssetBundle. http(s) goes through HttpClient on a task, file:// is
// read at once; a failed request sets the error. A bundle's main asset is the prefab built from the downloaded view file.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] data;
        string error, file;
        AssetBundle bundle;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://")) { Task.Run(() => Fetch(url)); return; }
            try
            {
                // file:// paths not starting with '/' are taken from the project folder, the editor's working folder.
                file = url.StartsWith("file://") ? Path.Combine(Path.GetDirectoryName(Application.dataPath), url.Substring(7)) : throw new NotSupportedException("Unsupported URL: " + url);
                data = File.ReadAllBytes(file);
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        async Task Fetch(string url)
        {
            try
            {
                using var res = await client.GetAsync(url);
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !done;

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
    }
}
