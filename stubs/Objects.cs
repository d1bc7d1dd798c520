// Stand-in for the Unity engine (UnityEngine): objects, components and the plain value types the
// game's scripts call. Unity is not on this machine; this is no rebuild of it, only what lets the
// scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate ignores the rotation argument and always activates the copy, whereas Unity
    /// applies the given rotation and gives the clone the original's active state. It copies only
    /// the components on this one object, whereas Unity also clones child objects.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>An active copy: each component's fields are copied as they are, then Awake runs.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.components.Clear();
            foreach (var component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                    behaviour.routines = new();
                }
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.parent = parent;
            copy.SetActive(true);
            return copy;
        }

        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            active = value;
            if (value && Engine.loaded)
            {
                Engine.Awake(this);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<(IEnumerator routine, double until)> routines = new();

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // null waits for the next frame, a WaitForSeconds for its time.
                routines.Add((routine, Engine.time + (routine.Current is WaitForSeconds wait ? wait.seconds : Engine.deltaTime / 2)));
            }
        }

        public void StopAllCoroutines() => routines.Clear();

        internal void Resume()
        {
            foreach (var entry in routines.ToList())
            {
                if (Engine.time >= entry.until && routines.Remove(entry))
                {
                    StartCoroutine(entry.routine);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The simulated clock has no time scale, so this waits as WaitForSeconds does.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    /// <summary>
    /// Position and parent are plain fields here, so moving a parent never moves its children. In
    /// Unity, position is in world space and children follow their parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public bool mute;
        public float volume = 1;
        public void Play() => Debug.Log($"{gameObject.name} plays at volume {volume}{(mute ? ", muted" : "")}");
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public static Camera main { get; private set; }

        /// <summary>
        /// The camera built last becomes Camera.main, whereas Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public Camera() { main = this; }

        /// <summary>The screen is 480 x 800 pixels, (0, 0) at the bottom left.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2 * orthographicSize / 800;
            return transform.position + new Vector3((point.x - 240) * unit, (point.y - 400) * unit, point.z);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 zero => default;
        /// <summary>
        /// A zero vector gives NaN components here, whereas Unity returns a zero vector when the
        /// vector is too small to normalise.
        /// </summary>
        public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Random
    {
        private static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static bool isMobilePlatform;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>A rendering optimisation: nothing to do here.</summary>
        public static void Combine(GameObject root) { }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
