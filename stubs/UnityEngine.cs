// Stand-in for the Unity engine, which can't run here: only what the scripts call, no physics or
// rendering. The caller plays the engine's loop with Engine.Frame and empties the scene with Engine.Clear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this * (1 / magnitude);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) =>
            Distance(current, target) <= maxDistanceDelta ? target : current + (target - current).normalized * maxDistanceDelta;

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    // Only the facing it gives.
    public struct Quaternion
    {
        internal Vector3 forward;
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Components are copied with MemberwiseClone, so their reference fields stay shared
            // with the original, and the clone's scripts wait for the next Frame, whereas Unity
            // copies serialized fields and calls Awake during Instantiate.
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Skip(1) passes over the original's Transform, because the new GameObject already
            // made its own.
            foreach (var component in original.components.Skip(1))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            return clone;
        }

        /// <summary>
        /// Objects whose activeSelf is false are included too, unlike Unity, which skips inactive
        /// objects by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>() => GameObject.scene.SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new();
        internal readonly List<Component> components = new();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, unlike Unity, which calls it at once on an active object;
            // in this stub it waits for Engine.Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => scene.Find(g => g.activeSelf && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => scene.Find(g => g.activeSelf && g.tag == tag);

        // How collisions are delivered, there being no physics.
        public void SendMessage(string methodName, object value)
        {
            // A method name that no script has is silently ignored, whereas Unity's default
            // SendMessage logs an error when there is no receiver.
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion { forward = new Vector3(0, 0, 1) };
        public Vector3 forward => rotation.forward;
        public void LookAt(Transform target) => rotation.forward = (target.position - position).normalized;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Animator : Component
    {
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Engine
    {
        static readonly HashSet<MonoBehaviour> started = new();
        static readonly List<(IEnumerator routine, double resumeAt)> routines = new();
        static double now;

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            foreach (var script in GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(s => s.enabled).ToList())
            {
                if (started.Add(script))
                {
                    Call(script, "Awake");
                    Call(script, "Start");
                }
                Call(script, "Update");
            }
            foreach (var waiting in routines.Where(r => now >= r.resumeAt).ToList())
            {
                routines.Remove(waiting);
                Run(waiting.routine);
            }
        }

        public static void Clear()
        {
            GameObject.scene.Clear();
            started.Clear();
            routines.Clear();
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Anything yielded other than a WaitForSeconds fails here, whereas Unity also
                // accepts null and other yield instructions.
                routines.Add((routine, now + (((WaitForSeconds)routine.Current).seconds)));
            }
        }

        internal static void Call(MonoBehaviour script, string methodName, params object[] args) =>
            script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }
}
