// Stand-in for the Unity engine's application services (UnityEngine): Application, PlayerPrefs,
// Resources, GUIUtility, SystemLanguage, RuntimePlatform, and scene loading (UnityEngine.SceneManagement).
// Not Unity's code. The device is an Android phone; scenes are what the host registers; PlayerPrefs live in
// memory and Save writes them to a file in persistentDataPath, which Host.Start reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    // The languages the scripts and the tests name.
    public enum SystemLanguage { Chinese, English, German, Spanish, ChineseSimplified }

    public static class Application
    {
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.musicball"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;   // the device's; the host may set it
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get; internal set; }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void Quit() { Host.QuitRequested = true; }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.scenes.ContainsKey(levelName); }
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        // A null default reads back as "", as on a device.
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue ?? ""; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }

        // The file keeps each value with its kind: {"key": ["i", "3"], ...}.
        public static void Save()
        {
            if (Application.persistentDataPath == null) return;
            var data = prefs.ToDictionary(p => p.Key, p => new[] { p.Value is int ? "i" : p.Value is float ? "f" : "s", Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture) });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        internal static void Load()
        {
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                prefs[p.Key] = p.Value[0] == "i" ? int.Parse(p.Value[1]) : p.Value[0] == "f" ? float.Parse(p.Value[1], System.Globalization.CultureInfo.InvariantCulture) : (object)p.Value[1];
        }
    }

    // Looks under AppContext.BaseDirectory/Resources/. A GameObject is read from its view file <path>.txt
    // (a prototype: no Awake until instantiated); a TextAsset from <path>.<any extension>; art (Material,
    // AudioClip...) is a blank placeholder.
    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Clear() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (cache.TryGetValue(key, out Object found)) return (T)found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(file), name = Path.GetFileName(path);
            Object o;
            if (typeof(T) == typeof(GameObject)) o = File.Exists(file + ".txt") ? ViewReader.Read(file + ".txt", name) : null;
            else if (typeof(T) == typeof(TextAsset))
            {
                string any = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
                o = any == null ? null : new TextAsset(File.ReadAllBytes(any));
            }
            else o = (Object)Activator.CreateInstance(typeof(T), true);
            if (o != null) o.name = name;
            return (T)(cache[key] = o);
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }

    public enum LoadSceneMode { Single }

    // A load happens at the end of the frame: every root not kept by DontDestroyOnLoad is destroyed, the
    // host's build makes the scene, its objects wake, then sceneLoaded is raised.
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Host.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { scene = sceneName };
            Host.loads.Add(op);
            return op;
        }

        internal static void Clear() { sceneLoaded = null; }

        internal static void Loaded()
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                try { h(new Scene(), LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

// Imported by the scripts, nothing used from them.
namespace UnityEngine.Networking { class Unused { } }
namespace UnityEngine.EventSystems { class Unused { } }
