// Stand-in for the engine's time, input, saved settings, application, screen and log: the values
// that the host and EngineLoop set, and PlayerPrefs kept in a plain text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static bool pressed, released;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;

        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        // The host's mouse: a press or a release counts in the next frame.
        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            pressed = true;
        }

        public static void MoveMouse(Vector3 position) => mousePosition = position;

        public static void ReleaseMouse() => released = true;

        internal static void EndFrame() => pressed = released = false;

        internal static void Reset()
        {
            EndFrame();
            mousePosition = default;
        }
    }

    // Kept in PlayerPrefs.txt in persistentDataPath, read on first use there and written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string folder;

        static string FilePath => Path.Combine(folder, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (folder != Application.persistentDataPath)
                {
                    folder = Application.persistentDataPath;
                    values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "\t" + pair.Value));

        public static void DeleteAll() => Values.Clear();
    }

    public static class Application
    {
        static string dataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame")).FullName;

        public static int targetFrameRate = 60;

        // A folder that exists: under the user's local application data unless the host sets another.
        public static string persistentDataPath
        {
            get => dataPath;
            set => dataPath = Directory.CreateDirectory(value).FullName;
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width = 360;
        public static int height = 640;
        static RenderTexture pixels;

        // What the screen shows: nothing renders to it but Camera.Render.
        internal static RenderTexture Pixels => pixels is not null && pixels.width == width && pixels.height == height ? pixels : pixels = new RenderTexture(width, height, 24);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
