// Stand-in for Unity's Resources and the assets it loads (prefabs, ScriptableObject JSON, TextAsset, Sprite, AudioClip) from EngineLoop.ResourcesPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Only these five extensions are tried, each giving one asset type. Unity's Resources also
        /// loads text assets from extensions such as .json or .bytes, and images and sounds in
        /// other formats.
        /// </summary>
        static readonly string[] extensions = { ".prefab", ".asset", ".txt", ".wav", ".png" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(EngineLoop.ResourcesPath, path);
            foreach (var ext in extensions)
                if (Match(LoadFile(full + ext), systemTypeInstance) is Object o) return o;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(EngineLoop.ResourcesPath, path);
            var found = new List<Object>();
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    if (Match(LoadFile(f), systemTypeInstance) is Object o) found.Add(o);
            return found.ToArray();
        }

        static Object Match(Object o, Type type)
        {
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out var o) && o) return o;
            if (!File.Exists(file)) return null;
            o = Path.GetExtension(file) switch
            {
                ".prefab" => ParsePrefab(File.ReadAllLines(file)),
                ".asset" => FromJson(ParseJson(File.ReadAllBytes(file)), null),
                ".txt" => new TextAsset(File.ReadAllText(file)),
                ".wav" => new AudioClip(),
                ".png" => new Sprite(),
                _ => null
            };
            if (o is null) return null;
            o.name = Path.GetFileNameWithoutExtension(file);
            return cache[file] = o;
        }

        internal static JsonElement ParseJson(byte[] data) => JsonDocument.Parse(Encoding.UTF8.GetString(data).TrimStart('\uFEFF')).RootElement;

        // One object a line, two spaces of indent a level: `Name @x,y ! : Type Type`.
        static GameObject ParsePrefab(string[] lines)
        {
            var stack = new List<GameObject>();
            foreach (var raw in lines)
            {
                var s = raw.Trim();
                if (s.Length == 0) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                if (depth > 0 && stack.Count == 0 || depth == 0 && stack.Count > 0) break;
                var typeNames = new string[0];
                int colon = s.LastIndexOf(" :");
                if (colon >= 0) { typeNames = s.Substring(colon + 2).Split(' ', StringSplitOptions.RemoveEmptyEntries); s = s.Substring(0, colon).TrimEnd(); }
                bool active = true;
                var pos = Vector2.zero;
                while (true)
                {
                    int at = s.LastIndexOf(" @");
                    if (s.EndsWith(" !")) { active = false; s = s.Substring(0, s.Length - 2).TrimEnd(); }
                    else if (at >= 0 && TryParsePos(s.Substring(at + 2), out pos)) s = s.Substring(0, at).TrimEnd();
                    else break;
                }
                var go = GameObject.Create(s);
                go.m_Active = active;
                go.transform.localPosition = pos;
                // Components are added with their defaults only, because the prefab text holds no
                // field values. A Unity prefab stores each component's serialized fields.
                foreach (var n in typeNames)
                {
                    if (n == "Transform" || n == "RectTransform") continue;
                    var t = FindType(n, typeof(Component));
                    if (t == null) Debug.LogError("Prefab component type not found: " + n);
                    else go.AddRaw(t);
                }
                depth = Math.Min(depth, stack.Count);
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth == 0) go.isAsset = true;
                else go.transform.Link(stack[depth - 1].transform);
                stack.Add(go);
            }
            return stack.Count > 0 ? stack[0] : null;
        }

        static bool TryParsePos(string s, out Vector2 pos)
        {
            pos = default;
            var p = s.Split(',');
            return p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out pos.x)
                && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out pos.y);
        }

        // `{"type": "ClassName", "field": value, ...}`; used by .asset files and asset bundles.
        internal static ScriptableObject FromJson(JsonElement e, string name)
        {
            var typeName = e.TryGetProperty("type", out var tp) ? tp.GetString() : null;
            var type = typeName == null ? null : FindType(typeName, typeof(ScriptableObject));
            if (type == null) { Debug.LogError("Asset type not found: " + typeName); return null; }
            var so = ScriptableObject.CreateInstance(type);
            so.name = name ?? type.Name;
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (p.Name == "name") { so.name = p.Value.GetString(); continue; }
                // Only public fields are set from the JSON, so a private [SerializeField] field
                // keeps its default. A Unity asset fills those fields too.
                var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                try
                {
                    if (f == null) Debug.LogWarning("No field " + type.Name + "." + p.Name);
                    else f.SetValue(so, p.Value.Deserialize(f.FieldType, json));
                }
                catch (Exception ex) { Debug.LogError("Cannot read " + type.Name + "." + p.Name + ": " + ex.Message); }
            }
            return so;
        }

        // By simple class name, in the assemblies that can hold engine types (this one and those referencing it).
        internal static Type FindType(string name, Type baseType)
        {
            var key = baseType.Name + ":" + name;
            if (types.TryGetValue(key, out var found)) return found;
            var engine = typeof(Object).Assembly;
            for (int pass = 0; pass < 2; pass++)
            {
                var asms = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == engine || a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)).ToArray();
                foreach (var a in asms)
                {
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in ts)
                        if (t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t)) return types[key] = t;
                }
                foreach (var a in asms)
                    foreach (var r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // Placeholder art and sound: blank files, of which only the names count.
    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }
}
