// Stand-in for the Unity engine's scene and frame loop (the engine can't be had here): GameObjects and
// their components, Awake/Start/Update called by name, coroutines, time, keys, quitting and saved prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: a new scene, the keys pressed and the frames stepped.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        internal static List<Coroutine> Routines = new List<Coroutine>();
        static int frame;

        public static void NewScene()
        {
            Objects.Clear();
            Pressed.Clear();
            Routines.Clear();
            Time.timeScale = 1;
            Application.NewScene();
        }

        // The key counts as down in the next frame only.
        public static void Press(KeyCode key)
        {
            Pressed.Add(key);
        }

        public static void Step(float seconds)
        {
            frame++;
            var behaviours = Objects.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList();
            var fresh = behaviours.Where(b => !b.Started).ToList();
            // Awake runs on the first Step after a component is added, even on an inactive object,
            // whereas Unity calls it inside AddComponent and not at all while the object is
            // inactive.
            foreach (var b in fresh)
                Call(b, "Awake");
            // Start runs here for disabled behaviours too, unlike Unity, which waits until the
            // behaviour is enabled.
            foreach (var b in fresh)
            {
                b.Started = true;
                Call(b, "Start");
            }
            Time.deltaTime = seconds * Time.timeScale;
            foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeSelf))
                Call(b, "Update");
            foreach (var r in Routines.ToList())
            {
                // A wait begun in this frame is first counted down in the next one.
                if (r.Since == frame)
                    continue;
                r.Left -= Time.deltaTime;
                if (r.Left <= 0)
                    Advance(r);
            }
            Pressed.Clear();
        }

        internal static Coroutine Run(IEnumerator body)
        {
            var r = new Coroutine { Body = body };
            Routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            if (!r.Body.MoveNext())
            {
                Routines.Remove(r);
                return;
            }
            r.Left = r.Body.Current is WaitForSeconds wait ? wait.Seconds : 0;
            r.Since = frame;
        }

        static void Call(MonoBehaviour b, string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            b.GetType().GetMethod(name, flags, Type.EmptyTypes)?.Invoke(b, null);
        }
    }

    public class GameObject
    {
        internal List<Component> Components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.Run(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.Routines.Remove(routine);
        }
    }

    public class Coroutine
    {
        internal IEnumerator Body;
        internal float Left;
        internal int Since;
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape, F7, F8, F9
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Pressed.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            // A name that is no KeyCode gives false here, where Unity throws an ArgumentException.
            return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        internal static void NewScene()
        {
            quitting = null;
        }

        public static void Quit()
        {
            // Only raises quitting, and the host keeps stepping, whereas Unity's player shuts
            // down.
            quitting?.Invoke();
        }

        // There is no renderer: a blank placeholder file stands for the picture.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            File.WriteAllBytes(filename, new byte[0]);
        }
    }

    /// <summary>
    /// Kept as key=value lines in a file in the working folder, so the next start reads them.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(FileName))
                return new Dictionary<string, int>();
            return File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(FileName, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}
