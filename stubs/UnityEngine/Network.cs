// Stand-in for Unity's AssetBundle (a JSON array of ScriptableObject assets) and WWW (a real HTTP GET on a background task;
// frames run in simulated time, so a coroutine that yields on it waits for the answer, bounded by the client's timeout).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        Object[] assets;

        internal static AssetBundle FromBytes(byte[] data)
        {
            try
            {
                var list = new List<Object>();
                foreach (var e in Resources.ParseJson(data).EnumerateArray())
                    if (Resources.FromJson(e, null) is ScriptableObject so) list.Add(so);
                return new AssetBundle { assets = list.ToArray() };
            }
            catch (Exception ex)
            {
                Debug.LogError("Cannot read the asset bundle: " + ex.Message);
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (File.Exists(path)) return FromBytes(File.ReadAllBytes(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public Object[] LoadAllAssets() => (Object[])assets.Clone();

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in assets) a.destroyed = true;
            assets = new Object[0];
            destroyed = true;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string err;
        byte[] data = new byte[0];
        AssetBundle bundle;
        readonly Task task;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var r = await http.GetAsync(url);
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception ex) { err = ex.Message; }
                done = true;
            });
        }

        public bool isDone => done;
        public string error => done ? err : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(data) : "";
        public AssetBundle assetBundle => bundle ??= done ? AssetBundle.FromBytes(data) : null;
        /// <summary>
        /// Unlike Unity's WWW, which answers at once, each read blocks the calling thread until the
        /// request task ends or the client timeout passes. keepWaiting is true only if the request
        /// is still running after that wait.
        /// </summary>
        public override bool keepWaiting => !task.Wait(http.Timeout);
        public void Dispose() { }
    }
}
