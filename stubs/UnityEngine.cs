// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which can't be had here:
// only the members this game calls. Engine.Run plays the host's frame loop at a fixed frame length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public record struct Vector2Int(int x, int y);
    public record struct Color(float r, float g, float b, float a);
    public record struct Rect(float width, float height);

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Keeps the original's name and clones no child objects, unlike Unity, which appends
        /// "(Clone)" to the name and copies the whole hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = (GameObject)original.MemberwiseClone();
            copy.components = new List<Component>();
            var twins = new Dictionary<object, object> { [original] = copy };
            foreach (var component in original.components)
                twins[component] = component.MemberwiseClone();
            foreach (var component in original.components)
            {
                var clone = (Component)twins[component];
                for (var type = clone.GetType(); type != null; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(clone) is object value && twins.TryGetValue(value, out var twin))
                            field.SetValue(clone, twin);
                copy.Attach(clone);
            }
            return copy;
        }

        /// <summary>
        /// Marks the object destroyed at once, sends no OnDestroy and leaves child objects alive,
        /// unlike Unity, which destroys after the current Update loop, sends OnDestroy and destroys
        /// children.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
            foreach (var component in obj.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                    Engine.behaviours.Remove(behaviour);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                components.Remove(transform);
                transform = newTransform;
            }
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.started = false;
                Engine.behaviours.Add(behaviour);
                Engine.Send(behaviour, "Awake");
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Transform parent;
        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;

        internal void Step()
        {
            // In this stub a coroutine stops only when its owner is destroyed; Unity also stops it
            // when the owner's GameObject is deactivated.
            if (owner.destroyed || !routine.MoveNext())
                Engine.coroutines.Remove(this);
            else
                wakeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Tween> tweens = new List<Tween>();

        // A new play session: the last scene's objects leave the frame loop.
        public static void Reset()
        {
            behaviours.Clear();
            coroutines.Clear();
            tweens.Clear();
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
            {
                Time.deltaTime = FrameTime;
                Time.time += FrameTime;
                // In this stub coroutines resume before Start and Update in each frame, whereas
                // Unity resumes yielded coroutines after Update.
                foreach (var coroutine in coroutines.ToArray())
                    if (Time.time >= coroutine.wakeAt)
                        coroutine.Step();
                foreach (var behaviour in behaviours.ToArray())
                    if (behaviour.gameObject.active && !behaviour.destroyed && !behaviour.started)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
                foreach (var behaviour in behaviours.ToArray())
                    if (behaviour.gameObject.active && !behaviour.destroyed)
                        Send(behaviour, "Update");
                foreach (var tween in tweens.ToArray())
                    tween.Advance(FrameTime);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored, unlike in Unity.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
    }

    public class AudioSource : Component
    {
        public List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Only records the clip; nothing is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads nothing and keeps every object, unlike Unity, which replaces the current scene; it
        /// only sends OnLevelWasLoaded to each live behaviour at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var behaviour in Engine.behaviours.ToArray())
                Engine.Send(behaviour, "OnLevelWasLoaded", sceneBuildIndex);
        }
    }
}
