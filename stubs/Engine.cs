// Stand-in for the Unity engine's player loop, 2D physics, input and PlayerPrefs. Engine is the
// host's side, which Unity has no class for: the host builds a scene, loads it, runs frames and
// quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new();
        internal static bool loaded;
        private static int frames;
        internal static double time => frames * (double)deltaTime;

        /// <summary>Drops the scene, so that a new one can be built.</summary>
        public static void Clear()
        {
            objects.Clear();
            loaded = false;
            frames = 0;
        }

        /// <summary>Awake on each active object in the order they were made, then Start.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (var gameObject in objects.ToList().Where(o => o.activeSelf))
            {
                Awake(gameObject);
            }
            Start();
        }

        /// <summary>One frame: Start for what is new, FixedUpdate, the physics step, Update, then the coroutines.</summary>
        public static void Frame()
        {
            Start();
            Send("FixedUpdate");
            Step();
            Send("Update");
            foreach (var behaviour in Behaviours())
            {
                behaviour.Resume();
            }
            frames++;
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (var behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awoken))
            {
                Send(behaviour, "OnDestroy");
            }
        }

        internal static void Awake(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        private static void Start()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        private static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        private static void Send(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour.gameObject.activeSelf)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Calls the method of that name, private ones too, as Unity's messages do.</summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>Moves each body, bounces it off walls and tells it of the triggers it starts to overlap.</summary>
        private static void Step()
        {
            var colliders = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider2D>()).ToList();
            foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).Distinct().ToList())
            {
                body.velocity += new Vector2(0, -9.81f) * (body.gravityScale * deltaTime);
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                Vector2 centre = body.transform.position;
                // Every body needs a CircleCollider2D here, whose radius serves as its size.
                // Unity's Rigidbody2D works with any collider shape.
                float radius = body.GetComponent<CircleCollider2D>().radius;
                var touching = new HashSet<Collider2D>();
                foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
                {
                    var gap = centre - other.Closest(centre);
                    if (gap.magnitude >= radius)
                    {
                        continue;
                    }
                    if (!other.isTrigger)
                    {
                        // Only the velocity is turned; an overlapping body is not pushed back out,
                        // as Unity's solver would do.
                        if (MathF.Abs(gap.x) > MathF.Abs(gap.y) && gap.x * body.velocity.x < 0)
                        {
                            body.velocity.x = -body.velocity.x;
                        }
                        else if (MathF.Abs(gap.x) <= MathF.Abs(gap.y) && gap.y * body.velocity.y < 0)
                        {
                            body.velocity.y = -body.velocity.y;
                        }
                    }
                    else if (touching.Add(other) && !body.touching.Contains(other))
                    {
                        // OnTriggerEnter2D goes only to the moving body's scripts. Unity also
                        // sends it to the trigger's own object.
                        foreach (var behaviour in body.gameObject.components.OfType<MonoBehaviour>())
                        {
                            Send(behaviour, "OnTriggerEnter2D", other);
                        }
                    }
                }
                body.touching = touching;
            }
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        internal HashSet<Collider2D> touching = new();

        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Engine.deltaTime) / mass);
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        internal abstract Vector2 Closest(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 centre = transform.position;
            var gap = point - centre;
            return gap.magnitude <= radius ? point : centre + gap * (radius / gap.magnitude);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);

        internal override Vector2 Closest(Vector2 point) => new(
            Math.Clamp(point.x, transform.position.x - size.x / 2, transform.position.x + size.x / 2),
            Math.Clamp(point.y, transform.position.y - size.y / 2, transform.position.y + size.y / 2));
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host presses and releases at a screen point, each for the next frame.</summary>
    public static class Input
    {
        private static bool down, up, held;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        /// <summary>
        /// The button name is ignored here: a press counts for every name, whereas Unity reads the
        /// named input.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down;
        public static bool GetButtonUp(string buttonName) => up;
        /// <summary>
        /// The button index is ignored, so every button reads as held, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static Touch GetTouch(int index) => touches[index];

        public static void Press(Vector2 point)
        {
            down = held = true;
            // A press shows both as a mouse press and as one touch on any platform. In Unity a
            // mouse click adds no touch.
            Place(point, TouchPhase.Began);
        }

        public static void Release(Vector2 point)
        {
            up = true;
            held = false;
            Place(point, TouchPhase.Ended);
        }

        private static void Place(Vector2 point, TouchPhase phase)
        {
            mousePosition = point;
            touches = new[] { new Touch { phase = phase, position = point } };
        }

        internal static void EndFrame()
        {
            down = up = false;
            touches = new Touch[0];
        }
    }

    /// <summary>Kept in a plain text file in the working directory: read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        private const string path = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Values[key]) : defaultValue;
        public static float GetFloat(string key) => HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void Save() => File.WriteAllLines(path, Values.Select(pair => pair.Key + "=" + pair.Value));

        public static void DeleteAll()
        {
            values = new();
            File.Delete(path);
        }
    }
}
