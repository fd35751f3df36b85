// Stand-in for Unity (UnityEngine): Resources, reading EngineHost.ResourcesPath, and the prefab loader.
// Prefab format (.prefab, JSON): {"name", "active", "position"/"scale"/"rotation" (local, arrays), "components": [..], "children": [..]}.
// A component is {"type": "SimpleClassName", "<field or property>": value, ...}; private/inherited fields are set too.
// Values: numbers, bools, strings, enum names; arrays for Vector2/3, Color, Rect and for arrays / List<T>; JSON objects
// for [Serializable] classes; {"ref": "path/under/root"} ("" = root) for that GameObject, its Transform or its component
// of the member's type; {"res": "resource/path"} for another resource of the member's type.
using System;
using System.Collections;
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
        static readonly string[] imageExt = { ".png", ".jpg" }, textExt = { ".txt", ".json", ".bytes", ".xml", ".csv" }, audioExt = { ".wav", ".ogg", ".mp3" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var full = Path.Combine(EngineHost.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(full);
            foreach (var f in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal))
            {
                var a = LoadFile(f, type);
                if (a != null) return a;
            }
            return null;
        }

        // Every asset in the folder (and below it); pngs come as Sprites.
        public static Object[] LoadAll(string path)
        {
            var full = Path.Combine(EngineHost.ResourcesPath, path);
            IEnumerable<string> files;
            if (Directory.Exists(full)) files = Directory.GetFiles(full, "*", SearchOption.AllDirectories);
            else if (Directory.Exists(Path.GetDirectoryName(full))) files = Directory.GetFiles(Path.GetDirectoryName(full)).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
            else return new Object[0];
            return files.OrderBy(f => f, StringComparer.Ordinal).Select(f => LoadFile(f, imageExt.Contains(Path.GetExtension(f)) ? typeof(Sprite) : typeof(Object)))
                .Where(a => a != null).ToArray();
        }

        public static void UnloadAsset(Object asset) { foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, asset)).Select(kv => kv.Key).ToList()) cache.Remove(k); }
        public static AsyncOperation UnloadUnusedAssets() { cache.Clear(); var op = new AsyncOperation(); op.Complete(); return op; }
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
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".prefab")
            {
                if (!(type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))) return null;
                var go = (GameObject)Cached(file, () => PrefabLoader.Load(file));
                return go == null || type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
            }
            if (imageExt.Contains(ext))
            {
                if (type == typeof(Sprite))
                    return Cached(file + "#sprite", () => { var t = (Texture2D)LoadFile(file, typeof(Texture2D)); return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); });
                if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
                return Cached(file, () => { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(file)); t.fill = Color.white; return t; });
            }
            if (textExt.Contains(ext))
                return type.IsAssignableFrom(typeof(TextAsset)) ? Cached(file, () => new TextAsset(File.ReadAllBytes(file)) { name = name }) : null;
            if (audioExt.Contains(ext))
                return type.IsAssignableFrom(typeof(AudioClip)) ? Cached(file, () => new AudioClip { name = name, length = AudioClip.LengthOf(file) }) : null;
            return null;
        }
    }

    static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            var pending = new List<(object target, JsonElement json)>();
            var root = Build(doc.RootElement, null, pending);
            root.isAsset = true;
            foreach (var (target, json) in pending) SetMembers(target, json, root, file);
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(object, JsonElement)> pending)
        {
            var g = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", false);
            if (e.TryGetProperty("active", out var a)) g.activeSelf = a.GetBoolean();
            var listed = new HashSet<Component>();
            if (e.TryGetProperty("components", out var cs))
                foreach (var c in cs.EnumerateArray())
                {
                    var tn = c.GetProperty("type").GetString();
                    var t = FindType(tn);
                    if (t == null) { Debug.LogWarning($"Prefab {g.name}: unknown component type {tn}"); continue; }
                    if (t == typeof(RectTransform)) g.UpgradeToRect();
                    var comp = g.comps.FirstOrDefault(x => x.GetType() == t && !listed.Contains(x)) ?? g.AddComponent(t);
                    listed.Add(comp);
                    pending.Add((comp, c));
                }
            var tr = g.transform;
            if (e.TryGetProperty("position", out var p)) tr.lp = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out var s)) tr.ls = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out var r)) tr.le = (Vector3)Convert(r, typeof(Vector3), null);
            if (parent != null) tr.SetParent(parent, false);
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, tr, pending);
            return g;
        }

        // Component types by simple name, from the loaded assemblies and those they reference (game types before engine ones).
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var seen = new Dictionary<string, Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                if (a.IsDynamic || !seen.TryAdd(a.GetName().Name, a)) continue;
                foreach (var r in a.GetReferencedAssemblies())
                    if (!seen.ContainsKey(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && !r.Name.StartsWith("xunit") && r.Name != "netstandard" && r.Name != "mscorlib")
                        try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
            }
            foreach (var a in seen.Values.OrderBy(a => a == typeof(Object).Assembly))
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                foreach (var x in all)
                    if (typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) types.TryAdd(x.Name, x);
            }
            return types.TryGetValue(name, out t) ? t : null;
        }

        static void SetMembers(object target, JsonElement json, GameObject root, string file)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "type") continue;
                MemberInfo m = null;
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = (MemberInfo)t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        ?? t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                try
                {
                    if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root));
                    else if (m is PropertyInfo pi && pi.CanWrite) pi.SetValue(target, Convert(p.Value, pi.PropertyType, root));
                    else Debug.LogWarning($"{Path.GetFileName(file)}: {target.GetType().Name} has no member {p.Name}");
                }
                catch (Exception ex) { Debug.LogWarning($"{Path.GetFileName(file)}: {target.GetType().Name}.{p.Name}: {ex.Message}"); }
            }
        }

        static float[] Floats(JsonElement e) => e.EnumerateArray().Select(x => x.GetSingle()).ToArray();

        static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out var r))
            {
                var path = r.GetString();
                var tr = path == "" ? root.transform : root.transform.Find(path);
                if (tr == null) throw new Exception("no object at " + path);
                if (t.IsAssignableFrom(typeof(GameObject))) return tr.gameObject;
                return tr.gameObject.GetComponent(t) ?? throw new Exception($"no {t.Name} at {path}");
            }
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("res", out var res))
                return Resources.Load(res.GetString(), t) ?? throw new Exception("no resource " + res.GetString());
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (t == typeof(Quaternion)) { var f = Floats(v); return Quaternion.Euler(f[0], f[1], f[2]); }
            if (t == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
            if (t == typeof(Rect)) { var f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t.IsArray)
            {
                var items = v.EnumerateArray().ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], root));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var o = Activator.CreateInstance(t, true);
                SetMembers(o, v, root, root.name);
                return o;
            }
            throw new Exception($"can't convert {v.ValueKind} to {t.Name}");
        }
    }
}
