// Stand-in for Unity (UnityEngine): Resources, reading EngineHost.ResourcesPath, and the prefab loader.
// Prefab format (.prefab, JSON): {"name", "active", "position"/"scale" (local, [x, y, z]), "components": [..], "children": [..]}.
// A component is {"type": "SimpleClassName", "<field or property>": value, ...}; private/inherited fields are set too.
// Values: ints, strings, arrays for Vector2 and Color and for arrays; {"ref": "path/under/root"} ("" = root) for that
// GameObject or its component of the member's type; {"res": "resource/path"} for a resource of the member's type.
// An unknown type or member or a bad reference throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) =>
            Files(Path.Combine(EngineHost.ResourcesPath, path), false).Select(f => LoadFile(f, type)).FirstOrDefault(a => a != null);

        // Every asset in the folder (and below it); pngs come as Sprites.
        public static Object[] LoadAll(string path)
        {
            var full = Path.Combine(EngineHost.ResourcesPath, path);
            // A png comes back only as its Sprite, unlike Unity's LoadAll, which also returns the
            // Texture2D of a sprite-imported image.
            return Files(full, Directory.Exists(full)).Select(f => LoadFile(f, Path.GetExtension(f) == ".png" ? typeof(Sprite) : typeof(Object)))
                .Where(a => a != null).ToArray();
        }

        // In name order: every file in and below the folder, else the files named as the path's last part (any extension).
        static IEnumerable<string> Files(string full, bool folder)
        {
            var dir = folder ? full : Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return new string[0];
            var files = folder ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                : Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
            return files.OrderBy(f => f, StringComparer.Ordinal);
        }

        /// <summary>
        /// Only the cache entry is dropped: the object keeps its data, and the next Load of that
        /// path makes a new one, whereas Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object asset) { foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, asset)).Select(kv => kv.Key).ToList()) cache.Remove(k); }
        // Assets in use stay loaded, so loads after it give the same objects.
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        internal static void ClearCache() => cache.Clear();

        static Object Cached(string key, Func<Object> make)
        {
            if (cache.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
            o = make();
            if (o != null) cache[key] = o;
            return o;
        }

        static Object LoadFile(string file, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    if (!(type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))) return null;
                    var go = (GameObject)Cached(file, () => PrefabLoader.Load(file));
                    return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
                case ".png":
                    if (type == typeof(Sprite))
                        return Cached(file + "#sprite", () => { var t = (Texture2D)LoadFile(file, typeof(Texture2D)); return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); });
                    if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
                    return Cached(file, () => { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(file)); return t; });
                case ".txt":
                    return type.IsAssignableFrom(typeof(TextAsset)) ? Cached(file, () => new TextAsset(File.ReadAllText(file)) { name = name }) : null;
                case ".wav":
                    return type.IsAssignableFrom(typeof(AudioClip)) ? Cached(file, () => new AudioClip { name = name, length = AudioClip.LengthOf(file) }) : null;
            }
            // Any other extension gives null, so files Unity imports as assets, such as .json or
            // .bytes as a TextAsset or .jpg as a texture, are not loaded here.
            return null;
        }
    }

    static class PrefabLoader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var pending = new List<(Component target, JsonElement json)>();
            var root = Build(doc.RootElement, null, pending);
            root.isAsset = true;
            foreach (var (target, json) in pending) SetMembers(target, json, root, Path.GetFileName(file));
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
        {
            var g = new GameObject(e.GetProperty("name").GetString(), false);
            if (e.TryGetProperty("active", out var a)) g.activeSelf = a.GetBoolean();
            if (e.TryGetProperty("components", out var cs))
                foreach (var c in cs.EnumerateArray()) pending.Add((g.AddComponent(FindType(c.GetProperty("type").GetString())), c));
            var tr = g.transform;
            if (e.TryGetProperty("position", out var p)) tr.lp = new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle());
            if (e.TryGetProperty("scale", out var s)) tr.ls = new Vector3(s[0].GetSingle(), s[1].GetSingle(), s[2].GetSingle());
            if (parent != null) tr.SetParent(parent, false);
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, tr, pending);
            return g;
        }

        // Component types by simple name, from the loaded assemblies that use the engine (read again only for a name not found).
        static Type FindType(string name)
        {
            if (!types.ContainsKey(name))
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                        foreach (var t in a.GetTypes()) if (typeof(Component).IsAssignableFrom(t)) types.TryAdd(t.Name, t);
            return types.TryGetValue(name, out var found) ? found : throw new Exception("Prefab component type not found: " + name);
        }

        static void SetMembers(Component target, JsonElement json, GameObject root, string file)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "type") continue;
                MemberInfo m = null;
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = (MemberInfo)t.GetField(p.Name, Declared) ?? t.GetProperty(p.Name, Declared);
                if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root));
                else if (m is PropertyInfo pi && pi.CanWrite) pi.SetValue(target, Convert(p.Value, pi.PropertyType, root));
                else throw new Exception($"{file}: {target.GetType().Name} has no member {p.Name}");
            }
        }

        static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out var r))
            {
                var path = r.GetString();
                var tr = root.transform.Find(path) ?? throw new Exception($"{root.name}: no object at {path}");
                if (t == typeof(GameObject)) return tr.gameObject;
                return tr.gameObject.GetComponent(t) ?? throw new Exception($"{root.name}: no {t.Name} at {path}");
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var path = v.GetProperty("res").GetString();
                return Resources.Load(path, t) ?? throw new Exception($"{root.name}: no resource {path}");
            }
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(int)) return v.GetInt32();
            if (t == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
            if (t == typeof(Color)) return new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
            if (t.IsArray)
            {
                var arr = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Convert(v[i], t.GetElementType(), root), i);
                return arr;
            }
            throw new Exception($"{root.name}: can't set a {t.Name} from {v.ValueKind}");
        }
    }
}
