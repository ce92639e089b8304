// Stand-in for the Unity engine, which no registry serves: just enough of it for the game's scripts
// to run. Objects and components, Awake/Start/Update found by name, coroutines on game time, Time,
// Input from the host's keys, Debug on the console, Random, WWW on file:// URLs. The host drives it
// through Engine. There is no sound device and no gamepad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: loads a fresh scene and runs one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static float gameTime;

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float WakeTime;
        }

        /// <summary>
        /// Drops every behaviour, coroutine and key of the scene before, as loading a scene does.
        /// </summary>
        public static void Reset()
        {
            Live.Clear();
            routines.Clear();
            Input.Clear();
            gameTime = 0;
        }

        /// <summary>
        /// Start once, then Update on each active behaviour, then the coroutines whose wait is over.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            gameTime += deltaTime;
            Input.NextFrame();
            foreach (var behaviour in Live.ToArray())
            {
                if (!behaviour.gameObject.Active)
                    continue;
                if (!behaviour.Started)
                {
                    behaviour.Started = true;
                    behaviour.Send("Start");
                }
                behaviour.Send("Update");
            }
            foreach (var routine in routines.ToArray())
            {
                if (routine.WakeTime <= gameTime && routines.Remove(routine))
                    Step(routine);
            }
        }

        internal static void Awaken(Component component)
        {
            if (component is MonoBehaviour behaviour && !Live.Contains(behaviour))
            {
                Live.Add(behaviour);
                behaviour.Send("Awake");
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { Owner = owner, Body = body });
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            routines.RemoveAll(routine => routine.Owner == owner);
        }

        private static void Step(Routine routine)
        {
            try
            {
                if (!routine.Body.MoveNext())
                    return;
                routine.WakeTime = gameTime + ((routine.Body.Current as WaitForSeconds)?.Seconds ?? 0);
                routines.Add(routine);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public class GameObject
    {
        public string name;
        internal bool Active = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
        }

        public Transform transform { get; }

        /// <summary>
        /// Awake runs at once on an active object, else when the object is activated.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (Active)
                Engine.Awaken(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            Active = value;
            if (value)
                components.ToList().ForEach(Engine.Awaken);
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

    public class Transform : Component
    {
        public Transform parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool Started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this);
        }

        /// <summary>
        /// Calls a message such as Awake by name, private or not. What it throws is logged.
        /// </summary>
        internal void Send(string message)
        {
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class ScriptableObject
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D }

    /// <summary>
    /// Keys come from the host. No gamepad is connected: its buttons read released, its axes 0.
    /// </summary>
    public static class Input
    {
        private static HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static HashSet<KeyCode> reported = new HashSet<KeyCode>();

        /// <summary>
        /// GetKeyUp gives true for the key in the next frame only.
        /// </summary>
        public static void ReportKeyUp(KeyCode key)
        {
            reported.Add(key);
        }

        internal static void NextFrame()
        {
            released = reported;
            reported = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            released.Clear();
            reported.Clear();
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// Reads the file that a file:// URL names at once; the text is empty where there is none.
    /// </summary>
    public class WWW
    {
        public readonly string text;

        public WWW(string url)
        {
            var path = new Uri(url).LocalPath;
            text = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    public class AudioClip
    {
        public string name;
    }

    /// <summary>
    /// There is no sound device: Play writes the clip's name.
    /// </summary>
    public class AudioSource : Component
    {
        public bool loop;
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }
}
