// Stand-in for the Unity engine (UnityEngine): time, input, application, resources, logging,
// preferences and the machine's facts, and the host side that the start drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float delta;
        internal static float fixedPending;
        internal static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        internal static int frameCount;

        /// <summary>
        /// Inside a fixed step it reads the fixed step, as in Unity.
        /// </summary>
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : delta; }
        }

        internal static void Reset()
        {
            delta = fixedPending = 0f;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            time = fixedTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// These take the numbers 0, 1 and 2 here, while Unity numbers its keys otherwise (Escape
        /// is 27), so a stored or cast key number will not match Unity's.
        /// </summary>
        Escape,
        Home,
        Menu
    }

    /// <summary>
    /// Holds what the host's device set for this frame.
    /// </summary>
    public static class Input
    {
        static bool held, down, up, pendingDown, pendingUp, pendingHeld;
        static Vector3 pendingPosition;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is tracked here: buttons 1 and 2, which Unity reports, always read false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void SetPointer(bool press, bool release, Vector3 position)
        {
            pendingDown |= press;
            pendingUp |= release;
            pendingHeld = !release;
            pendingPosition = position;
        }

        internal static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            held = pendingHeld;
            mousePosition = pendingPosition;
            keys.UnionWith(pendingKeys);
            pendingDown = pendingUp = false;
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = pendingDown = pendingUp = pendingHeld = false;
            pendingKeys.Clear();
            mousePosition = pendingPosition = Vector3.zero;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// The machine's language, from its culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Taken from the first word of the UI culture's English name, so "English (United
                // States)" gives English and the invariant culture gives Unknown; Unity asks the
                // system instead.
                var name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Replaces every scene object with the named scene's.
        /// </summary>
        public static void LoadLevel(string name)
        {
            // The old scene is destroyed and the new one built inside this call; Unity finishes
            // the load only in the next frame.
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null && !g.prefab).ToArray())
            {
                Engine.DestroyNow(root);
            }
            loadedLevelName = name;
            Engine.Build(Engine.scenes[name]);
        }

        /// <summary>
        /// The scene is added at the start of the next frame.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var operation = new AsyncOperation();
            Engine.loads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
            return operation;
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.assets.Where(a => a.Key == path).Select(a => a.Value).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Everything registered in the folder, in the order it was registered.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // A path naming one asset matches nothing here, since only keys below path plus a
            // slash count; Unity returns that asset.
            return Engine.assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1366; } }
        public static int height { get { return 768; } }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        /// <summary>
        /// This machine's system; the host may name another.
        /// </summary>
        public static string operatingSystem { get; set; } =
            System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    /// <summary>
    /// Kept in a file: PLAYER_PREFS names it, else PlayerPrefs.txt in the current folder. Read when
    /// first used, written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "PlayerPrefs.txt"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                        {
                            var parts = line.Split(new[] { '\t' }, 2);
                            values[parts[0]] = parts[1];
                        }
                    }
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            // All types share one text table here, so a key set with SetString is parsed and
            // throws FormatException if it is not a number; Unity returns defaultValue for a key
            // stored as another type.
            return Values.TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.OrderBy(p => p.Key).Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>
    /// The host's side, not Unity's: it resets the world, registers scenes and assets, runs frames
    /// and sets the device for the next frame.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Exceptions that scripts threw; Unity logs them and goes on.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> Roots
        {
            get { return Engine.objects.ToArray().Where(g => g.transform.parent == null && !g.prefab && !g.destroyed); }
        }

        public static void Reset()
        {
            Engine.Reset();
            Exceptions.Clear();
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        public static void RegisterAsset(string path, Object asset)
        {
            Engine.assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        /// <summary>
        /// A prefab's root: it and what is built under it never wake and are never found.
        /// </summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }

        /// <summary>
        /// Runs build with waking held back until all it builds is wired.
        /// </summary>
        public static void Build(Action build)
        {
            Engine.Build(build);
        }

        public static void Frame()
        {
            Engine.Frame(FrameTime);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds / FrameTime - 1e-3); i++)
            {
                Frame();
            }
        }

        public static void Press(Vector3 position) { Input.SetPointer(true, false, position); }
        public static void Drag(Vector3 position) { Input.SetPointer(false, false, position); }
        public static void Release(Vector3 position) { Input.SetPointer(false, true, position); }
        public static void Key(KeyCode key) { Input.PressKey(key); }

        public static void BeginContact(GameObject a, GameObject b) { Physics2D.Begin(a, b); }
        public static void EndContact(GameObject a, GameObject b) { Physics2D.End(a, b); }
    }
}
