// Stand-in for the Unity engine's runtime services, written for this project: the frame step that
// the host drives, time, input, saved preferences, layers, logging, the screen and screenshots.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: what Unity's player loop, project settings and scene loader
    /// would do. Not part of Unity's API.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<string> layers = new List<string> { "Default" };

        /// <summary>Where PlayerPrefs are kept between runs.</summary>
        public static string PrefsPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BendyRoad", "PlayerPrefs.txt");

        /// <summary>Declares the user layers; they are numbered from 8 in this order.</summary>
        public static void DeclareLayers(params string[] names)
        {
            layers.RemoveRange(1, layers.Count - 1);
            // Layers 1 to 7 are left unnamed here, so NameToLayer gives -1 for Unity's built-in
            // names such as "UI" or "Water", which Unity numbers 5 and 4.
            layers.AddRange(Enumerable.Repeat("", 7));
            layers.AddRange(names);
        }

        internal static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : layers.IndexOf(name);

        /// <summary>One frame: time, triggers, Start, Update, coroutines, end of frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            Physics.DetectTriggers();
            foreach (var component in Engine.components.ToArray())
            {
                if (!component.started && Runs(component))
                {
                    component.started = true;
                    Engine.Send(component, "Start");
                }
            }
            foreach (var component in Engine.components.ToArray())
            {
                if (Runs(component))
                    Engine.Send(component, "Update");
            }
            Engine.RunCoroutines(false);
            Engine.RunCoroutines(true);
            foreach (var obj in Engine.destroyQueue.ToArray())
                Engine.Destroy(obj, true);
            Engine.destroyQueue.Clear();
        }

        private static bool Runs(Component component) =>
            component.enabledSent && !component.destroyed && (!(component is Behaviour b) || b.enabled);

        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>What the EventSystem does on a touch: pointer down to every active handler.</summary>
        public static void PointerDown(Vector2 position)
        {
            foreach (var handler in Object.FindObjectsOfType<Component>().OfType<EventSystems.IPointerDownHandler>())
                handler.OnPointerDown(new EventSystems.PointerEventData { position = position });
        }

        /// <summary>Quitting: OnApplicationQuit to every script, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (var component in Object.FindObjectsOfType<MonoBehaviour>())
                Engine.Send(component, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Unloads the scene: every object is destroyed and time starts again.</summary>
        public static void Reset()
        {
            var roots = Engine.objects.FindAll(go => go.transform.parent == null);
            roots.ForEach(go => go.SetActive(false));
            roots.ForEach(go => Engine.Destroy(go, true));
            Engine.coroutines.Clear();
            Engine.destroyQueue.Clear();
            Physics.overlaps.Clear();
            Time.Reset();
            PlayerPrefs.Load();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, Plus, Minus, KeypadPlus, KeypadMinus,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Press(KeyCode key) => pressed.Add(key);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    /// <summary>Saved integers, written to a file when the application quits and read at start.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        internal static void Load()
        {
            values = new Dictionary<string, int>();
            if (!File.Exists(EngineHost.PrefsPath))
                return;
            foreach (var line in File.ReadAllLines(EngineHost.PrefsPath))
            {
                int split = line.LastIndexOf('=');
                if (split > 0 && int.TryParse(line.Substring(split + 1), out int value))
                    values[line.Substring(0, split)] = value;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsPath)));
            File.WriteAllLines(EngineHost.PrefsPath, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => EngineHost.NameToLayer(layerName);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output and standard error, whereas Unity writes them to its
        /// console and player log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed defaults that code may set here, whereas in Unity they
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480;
    }

    public static class ScreenCapture
    {
        /// <summary>There is no renderer, so the picture is a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once during the call, whereas Unity writes its screenshot at
            // the end of the frame from the rendered image.
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + Screen.width * 3];
                for (int y = 0; y < Screen.height; y++)
                    zlib.Write(row, 0, row.Length);
            }
            using var file = File.Create(filename);
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)Screen.width);
            BigEndian(header, 4, (uint)Screen.height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", pixels.ToArray());
            WriteChunk(file, "IEND", Array.Empty<byte>());
        }

        private static void WriteChunk(Stream file, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(chunk, chunk.Length - 4, ~crc);
            file.Write(chunk);
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            for (int i = 0; i < 4; i++)
                buffer[offset + i] = (byte)(value >> (24 - 8 * i));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, whereas Unity's HeaderAttribute keeps it in its header
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored and nothing is added, whereas Unity adds the required component when
        /// a script carrying this attribute is added to a GameObject.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
