// Stand-in for the Unity engine's player loop, asset loading (Resources, the plain-text prefab format),
// scene loading and JsonUtility. EngineLoop is the stand-in's own: it runs frames for the host and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30;

        public static void Step(float seconds = FrameTime)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            Time.time += Time.deltaTime;
            var behaviours = GameObject.live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
                if (b.isActiveAndEnabled && !b.started) { b.started = true; b.Send("Start"); }
            // Unity's player loop also sends FixedUpdate and LateUpdate; this loop sends neither.
            foreach (var b in behaviours)
                if (b.isActiveAndEnabled && b.started) b.Send("Update");
            foreach (var b in behaviours)
                foreach (var c in b.routines.ToList())
                    if (b.routines.Contains(c) && !c.Advance(Time.deltaTime)) b.routines.Remove(c);
            DG.Tweening.DOTween.Update();
            GUI.lastLabel = null;
            foreach (var b in behaviours)
                if (b.isActiveAndEnabled) b.Send("OnGUI");
            Input.down.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        // Empties the engine and every stand-in back to a freshly started player.
        public static void Reset()
        {
            foreach (var g in GameObject.live.Where(g => g.transform.parent is null).ToList()) Object.Destroy(g);
            SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            AudioListener.pause = false;
            GUI.lastLabel = null;
            Input.down.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            GoogleMobileAds.Api.MobileAds.NoFill = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
            Advertisements.Advertisement.Result = Advertisements.ShowResult.Finished;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var name = Path.GetFileName(full);
            var dir = Path.GetDirectoryName(full);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab": asset = new GameObject(name, false) { source = File.ReadAllLines(file) }; break;
                case ".json":
                case ".txt": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                // Any other file becomes an empty asset of the requested type (AudioClip,
                // Texture2D, otherwise Sprite) with no content, whereas Unity imports the file's
                // data.
                default: asset = type == typeof(AudioClip) ? new AudioClip() : type == typeof(Texture2D) ? new Texture2D() : (Object)new Sprite(); break;
            }
            asset.name = name;
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    // The prefab format: one line per component or empty object, "<path>|<Component>|<field>=<value>|...".
    public static class Prefab
    {
        internal static bool building;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Build(string[] lines, string rootName)
        {
            var root = new GameObject(rootName) { source = lines };
            var sets = new List<(object target, string member, string value)>();
            building = true;
            try
            {
                foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                {
                    var parts = line.Split('|');
                    var node = root.transform;
                    if (parts[0].Length > 0)
                        foreach (var part in parts[0].Split('/'))
                        {
                            var child = node.Find(part);
                            if (child is null) (child = new GameObject(part).transform).SetParent(node, false);
                            node = child;
                        }
                    if (parts.Length < 2) continue;
                    object target = parts[1] == "GameObject" ? node.gameObject
                        : parts[1] == "Transform" ? node : (object)node.gameObject.AddComponent(FindType(parts[1]));
                    foreach (var pair in parts.Skip(2))
                    {
                        int i = pair.IndexOf('=');
                        sets.Add((target, pair.Substring(0, i), pair.Substring(i + 1)));
                    }
                }
                foreach (var (target, member, value) in sets) Set(target, member, value, root.transform);
            }
            finally { building = false; }
            root.Propagate(true);
            return root;
        }

        public static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Prefab).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(Prefab).Assembly.GetName().Name))
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name)
                    ?? throw new TypeLoadException("no type " + name);
            return type;
        }

        public static void Set(object target, string member, string value, Transform root)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(member, Members);
                if (field != null) { field.SetValue(target, Parse(value, field.FieldType, root)); return; }
                var property = t.GetProperty(member, Members);
                if (property != null && property.CanWrite) { property.SetValue(target, Parse(value, property.PropertyType, root)); return; }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        // Reads a value by the type it goes into: number, bool, enum name, string, "x,y[,z[,w]]",
        // "a;b;c" for arrays and lists, "@path" for an object of the tree, a resource path for an asset.
        public static object Parse(string value, Type type, Transform root = null)
        {
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = value.Length == 0 ? new string[0] : value.Split(';');
                var array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Parse(items[i], element, root), i);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (value.StartsWith("@") && root != null)
            {
                var t = value.Length == 1 ? root : root.Find(value.Substring(1));
                return type == typeof(GameObject) ? t.gameObject : type == typeof(Transform) ? t : (object)t.GetComponent(type);
            }
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion))
            {
                var n = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new float[3]).ToArray();
                return type == typeof(Vector2) ? new Vector2(n[0], n[1]) : type == typeof(Vector3) ? new Vector3(n[0], n[1], n[2]) : (object)new Quaternion(n[0], n[1], n[2], n[3]);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        /// <summary>
        /// Enums are read by name or by number, and Dictionary fields are filled; Unity's
        /// JsonUtility reads enums only as numbers and skips dictionaries.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            // Destroys every root not marked to survive and raises sceneLoaded before LoadScene
            // returns; Unity finishes a LoadScene in the next frame instead.
            foreach (var g in GameObject.live.Where(g => g.transform.parent is null && !g.keep).ToList()) Object.Destroy(g);
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            active = default;
        }
    }
}
