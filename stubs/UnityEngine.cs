// Stand-in for the Unity engine, which can't be had here: only the members that the scripts
// and the example call, doing Unity's work in memory. Engine.Frame() is the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // copies the object with its components, their values, its children and its active state
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Each component is a shallow clone, so references between components are not
            // redirected into the copy and a started MonoBehaviour stays marked started and gets
            // no Start of its own, unlike Unity, which remaps references inside the copied
            // hierarchy and runs Start on the clone.
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            return copy;
        }

        // as in Unity, the object goes when the frame ends
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            // The delay t is ignored, so the object goes at the end of the current frame, unlike
            // Unity, which waits t seconds.
            Destroy(obj);
        }
    }

    public class GameObject : Object
    {
        public bool active = true;

        public Transform transform;

        public GameObject gameObject
        {
            get { return this; }
        }

        private readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(Array.IndexOf(types, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform());
            foreach (Type type in types)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    Attach((Component)Activator.CreateInstance(type));
            }
        }

        private GameObject()
        {
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        // the object itself first, then every child, active or not
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            // includeInactive is ignored and inactive children are always searched, unlike Unity,
            // which skips them when it is false.
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T match)
                    found.Add(match);
            }
            foreach (Transform child in transform)
                child.gameObject.Collect(found);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Transform t)
                transform = t;
            if (component is MonoBehaviour behaviour)
                Engine.behaviours.Add(behaviour);
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject { name = name, active = active };
            foreach (Component component in components)
                copy.Attach(component.Copy());
            foreach (Transform child in transform)
                child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;

        private Transform parent;

        private List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;

        // with all anchors at one point, the size is what the offsets span
        public Rect rect
        {
            get { return new Rect { width = offsetMax.x - offsetMin.x, height = offsetMax.y - offsetMin.y }; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static readonly List<Object> destroyed = new List<Object>();

        // one frame: Start once, Update, then what was destroyed leaves its parent
        public static void Frame()
        {
            // Start and Update run for every registered behaviour, even disabled ones or ones on
            // inactive objects, unlike Unity, which runs neither for those.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                Call(behaviour, "Update");
            // A destroyed GameObject is only detached from its parent; its behaviours stay
            // registered and keep getting Update, unlike Unity, which removes the object and its
            // components.
            foreach (Object obj in destroyed)
            {
                if (obj is GameObject gameObject)
                    gameObject.transform.SetParent(null);
            }
            destroyed.Clear();
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                info.Invoke(behaviour, null);
        }
    }

    public struct Rect
    {
        public float width, height;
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

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying;

        private bool paused;

        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, unlike Unity, which keeps them between
        /// runs.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out object value) && value is string s ? s : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // the maximum is left out
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;

        public Color color;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
