// Stand-in for Unity's engine, which these machines lack: only the UnityEngine members that the
// game's scripts and its console example call, and Engine, the frame loop that the host drives.
// No rendering, no physics, no audio output.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // The object leaves the scene.
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            // This stub removes the object at once and ignores anything but a GameObject. Unity
            // destroys at the end of the frame, and also removes a component passed to it.
            if (gameObject != null) Engine.objects.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string can be set here; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T) return (T)component;
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.objects)
                if (gameObject.name == name) return gameObject;
            return null;
        }

        // Calls the method of that name on each behaviour of the object, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is silently skipped here; by default Unity logs an
            // error when a message has no receiver.
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour) Engine.Call(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine up to its first yield at once; Engine.Step resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(routine);
        }

        public static void print(object message)
        {
            // Writes to standard error, while Unity's print goes to the Console through Debug.Log.
            System.Console.Error.WriteLine(message);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // Turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * System.Math.PI / 360;
            float sin = (float)System.Math.Sin(half);
            return new Quaternion(ax * sin, ay * sin, az * sin, (float)System.Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Input
    {
        // Set by the host.
        public static Vector3 mousePosition;
    }

    // Orthographic, 10 units high, on a fixed screen of 1600 by 900 pixels.
    public class Camera : Behaviour
    {
        const float height = 10, pixelWidth = 1600, pixelHeight = 900, width = height * pixelWidth / pixelHeight;

        public static Camera main
        {
            get
            {
                // Picks the first object with a Camera, whatever its tag; Unity's main is the
                // enabled camera tagged MainCamera.
                foreach (GameObject gameObject in Engine.objects)
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null) return camera;
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            return new Vector3(at.x + (point.x - 0.5f) * width, at.y + (point.y - 0.5f) * height, at.z + point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return ViewportToWorldPoint(new Vector3(point.x / pixelWidth, point.y / pixelHeight, point.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            return new Vector3(((point.x - at.x) / width + 0.5f) * pixelWidth, ((point.y - at.y) / height + 0.5f) * pixelHeight, point.z - at.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play()
        {
            // isPlaying never goes back to false here, while in Unity it does once the clip ends.
            isPlaying = true;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Not Unity's: the frame loop that the host drives.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        static float time;
        static HashSet<Component> started = new HashSet<Component>();
        static List<KeyValuePair<IEnumerator, float>> waiting = new List<KeyValuePair<IEnumerator, float>>();

        // One frame: Start once on each behaviour new to the scene, Update on each, then simulated
        // time moves on and each coroutine whose wait has passed resumes.
        public static void Step(float seconds)
        {
            List<Component> behaviours = new List<Component>();
            foreach (GameObject gameObject in objects)
                foreach (Component component in gameObject.components)
                    if (component is MonoBehaviour) behaviours.Add(component);
            // Start and Update run even on behaviours whose enabled is false; Unity skips disabled
            // ones.
            foreach (Component behaviour in behaviours)
                if (started.Add(behaviour)) Call(behaviour, "Start", null);
            foreach (Component behaviour in behaviours)
                Call(behaviour, "Update", null);
            time += seconds;
            foreach (KeyValuePair<IEnumerator, float> routine in waiting.ToArray())
            {
                if (routine.Value > time) continue;
                waiting.Remove(routine);
                Resume(routine.Key);
            }
        }

        // Empties the scene.
        public static void Clear()
        {
            objects.Clear();
            started.Clear();
            waiting.Clear();
            time = 0;
        }

        internal static void Resume(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            waiting.Add(new KeyValuePair<IEnumerator, float>(routine, time + (wait == null ? 0 : wait.seconds)));
        }

        internal static void Call(Component target, string methodName, object value)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(target, value == null ? null : new[] { value });
        }
    }
}
