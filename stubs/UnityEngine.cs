// Stand-in for the Unity engine (namespace UnityEngine), not Unity itself: only the members that the
// game's scripts, the asset stand-ins and the example call. No rendering, and no physics or
// navigation beyond moving a Rigidbody by its velocity. Engine is the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene and the frame loop: Unity's own part, which the host drives one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wakeTime;
        }

        // Empties the scene and starts the clock and the input anew.
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Time.time = 0f;
            Input.lastKeys.Clear();
            Input.lastMouseButton = false;
        }

        // One frame: OnEnable and Start where due, the host's collisions, Update, coroutines and
        // Invoke, then bodies move.
        public static void Frame(float deltaTime, Action collisions)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Unity calls Awake and OnEnable as soon as a component is added to an active object.
            // This stub never calls Awake and defers OnEnable to the first frame, right before
            // Start.
            foreach (Behaviour behaviour in Live<Behaviour>())
            {
                if (behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("OnEnable");
                    behaviour.Call("Start");
                }
            }
            collisions();
            foreach (Behaviour behaviour in Live<Behaviour>())
            {
                if (behaviour.enabled && behaviour.started)
                {
                    behaviour.Call("Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.wakeTime <= Time.time)
                {
                    routines.Remove(routine);
                    Step(routine);
                }
            }
            // Bodies move only by their velocity, after Update and coroutines. Unlike Unity's
            // physics, there is no gravity, mass or collision.
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                if (body.constraints != RigidbodyConstraints.FreezeAll)
                {
                    body.transform.position += body.velocity * deltaTime;
                }
            }
            Input.lastKeys = new HashSet<KeyCode>(Input.keys);
            Input.lastMouseButton = Input.mouseButton;
        }

        // Runs a coroutine up to its next yield: null waits a frame, WaitForSeconds its time.
        internal static void Run(MonoBehaviour owner, IEnumerator steps)
        {
            Step(new Routine { owner = owner, steps = steps });
        }

        static void Step(Routine routine)
        {
            if (!routine.owner.destroyed && routine.steps.MoveNext())
            {
                WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
                routine.wakeTime = wait == null ? 0f : Time.time + wait.seconds;
                routines.Add(routine);
            }
        }

        // The components of type T on active objects, as the frame starts them.
        internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A prefab is kept inactive, off the frame loop; its copy, with copies of its components,
        // is active.
        public static Object Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // Unity clones the whole hierarchy and keeps the original's active state. This
                // copy gets none of the children, and it is active even when the prefab is not.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        // Removes an object with its children and components, or one component, at once.
        public static void Destroy(Object obj)
        {
            // Unity delays the actual destruction until the end of the current frame. Here the
            // object leaves the scene and its components at once.
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                gameObject.transform.parent = null;
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component part in gameObject.components.ToArray())
                {
                    Destroy(part);
                }
            }
            else
            {
                Component component = (Component)obj;
                if (component is Behaviour behaviour)
                {
                    behaviour.enabled = false;
                }
                component.gameObject.components.Remove(component);
            }
        }

        public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // This object's components and its active children's, as Unity finds them.
        public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0] : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Collider collider => gameObject.collider;

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        // Calls the method on every component of this object that has it.
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            int receivers = gameObject.components.ToArray().Count(c => c.Call(methodName));
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
            {
                // Unity logs this as an error. Here it goes through Debug.Log to standard output,
                // between the report lines.
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls a method of this component by its name, as the engine does; false when it has none.
        internal bool Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, null);
            return method != null;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // Setting the parent keeps the local position and rotation.
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position and rotation instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale is ignored here, while Unity's world position includes it.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
        public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);
    }

    public class Behaviour : Component
    {
        internal bool started;
        bool isEnabled = true;

        // Switching a started behaviour calls its OnEnable or OnDisable.
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (started && value != isEnabled)
                {
                    Call(value ? "OnEnable" : "OnDisable");
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Camera : Behaviour
    {
        // A perspective projection, 60 degrees high, onto the screen in pixels; z is the depth in
        // front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = Screen.height / 2f / MathF.Tan(MathF.PI / 6f);
            return new Vector3(Screen.width / 2f + view.x / view.z * scale, Screen.height / 2f + view.y / view.z * scale, view.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        // An impulse on a body of mass 1.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public enum RigidbodyConstraints { None, FreezeAll }

    public enum ForceMode { Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class Material
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color black => new Color(0f, 0f, 0f, 1f);
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying;
        /// <summary>
        /// In Unity isPlaying turns false when the clip ends. Here it stays true until Stop is
        /// called.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        /// <summary>
        /// Unity's agent then moves toward the target. Here only the field is stored and nothing
        /// moves.
        /// </summary>
        public void SetDestination(Vector3 target) => destination = target;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public void Set(float x, float y, float z) => this = new Vector3(x, y, z);
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector * (maxLength / vector.magnitude) : vector;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Unity's order: z first, then x, then y, each about the parent's axes.
        public static Quaternion Euler(float x, float y, float z) => Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            float half = degrees * MathF.PI / 360f;
            return new Quaternion(x * MathF.Sin(half), y * MathF.Sin(half), z * MathF.Sin(half), MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(turned.x, turned.y, turned.z);
        }

        // The Euler angles, in degrees, each in 0..360.
        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
            Degrees(MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
            Degrees(MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));

        static float Degrees(float radians)
        {
            float degrees = radians * 180f / MathF.PI;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// Unity's float Range can return max. Here NextDouble stays below 1, so the result never
        /// reaches max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Set by the host before each frame; the engine keeps the last frame's keys and button.
    public static class Input
    {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static bool lastMouseButton;
        public static List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);

        // Button 0 alone.
        public static bool GetMouseButtonDown(int button) => mouseButton && !lastMouseButton;
        public static bool GetMouseButtonUp(int button) => !mouseButton && lastMouseButton;
    }

    public enum KeyCode { Space, A, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public static class Application
    {
        public static RuntimePlatform platform;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
