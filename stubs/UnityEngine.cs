// Stand-in for the Unity engine, which can't run here: the members the game's scripts call, and a
// frame loop (Engine) for the example that plays the engine's part. A child's position is its
// parent's plus its unrotated offset; a collider is a box of its localScale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);

        // Copies the object with its children; references inside the copy point at the copy's parts.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = (original as GameObject ?? (original as Component).gameObject).CopyTree(map);
            foreach (var o in map.Values)
                for (var t = o.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(Engine.Any | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.ContainsKey(v))
                            f.SetValue(o, map[v]);
            copy.transform.parent = null;
            (copy.transform.position, copy.transform.rotation) = (position, rotation);
            return (T)map[original];
        }
        internal Object Copy(Dictionary<Object, Object> map) => map[this] = (Object)MemberwiseClone();
        public static void Destroy(Object obj, float t = 0) => Engine.dying.Add((obj, Time.time + t));
        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform => GetComponent<Transform>();
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.objects.Add(this); }
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            components.Add(new T { gameObject = this });
            return (T)components.Last();
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        List<GameObject> Children => Engine.objects.Where(g => g.transform.parent == transform).ToList();

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)Copy(map);
            copy.components = components.Select(c => (Component)c.Copy(map)).ToList();
            Engine.objects.Add(copy);
            Children.ForEach(c => c.CopyTree(map));
            return copy;
        }
        internal void Kill()
        {
            Children.ForEach(c => c.Kill());
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public void Rotate(float x, float y, float z) => rotation = Quaternion.Euler(rotation.eulerAngles + new Vector3(x, y, z));
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }

    public class Collider : Component
    {
        public bool isTrigger;
        internal bool Holds(Vector3 p, Vector3 size) =>
            Enumerable.Range(0, 3).All(i => Math.Abs(p[i] - transform.position[i]) < (transform.localScale[i] + size[i]) / 2);

        // Whether the ray meets this box grown by grow on every side.
        internal bool Hit(Ray ray, float grow)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i] - transform.position[i], d = ray.direction[i], h = transform.localScale[i] / 2 + grow;
                if (d == 0 && Math.Abs(o) >= h) return false;
                if (d == 0) continue;
                near = Math.Max(near, Math.Min((-h - o) / d, (h - o) / d));
                far = Math.Min(far, Math.Max((-h - o) / d, (h - o) / d));
            }
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Physics
    {
        public static bool SphereCast(Ray ray, float radius) => Object.FindObjectsOfType<Collider>()
            .Any(c => !c.isTrigger && !c.Holds(ray.origin, Vector3.zero) && c.Hit(ray, radius));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        // A critically damped spring over one frame.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            float w = 2 / smoothTime, t = Time.deltaTime, e = (float)Math.Exp(-w * t);
            Vector3 d = current - target, k = velocity + d * w;
            velocity = (velocity - k * (w * t)) * e;
            return target + (d + k * t) * e;
        }
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    // A rotation kept as Euler angles in [0, 360); Slerp eases each angle the shorter way round.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        internal static Quaternion Euler(Vector3 e) => new Quaternion { eulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)) };
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            Vector3 d = b.eulerAngles - a.eulerAngles;
            return Euler(a.eulerAngles + new Vector3(Short(d.x), Short(d.y), Short(d.z)) * Mathf.Clamp01(t));
        }
        static float Wrap(float a) => (a % 360 + 360) % 360;
        static float Short(float d) => d > 180 ? d - 360 : d < -180 ? d + 360 : d;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color Lerp(Color p, Color q, float t) =>
            new Color(Mathf.Lerp(p.r, q.r, t), Mathf.Lerp(p.g, q.g, t), Mathf.Lerp(p.b, q.b, t), Mathf.Lerp(p.a, q.a, t));
        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00})";
    }

    public static class Mathf
    {
        public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime => 1 / 60f;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioListener : Behaviour { }
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Material : Object { public Texture mainTexture; }

    public static class AudioSource
    {
        // No audio device: a clip that would be heard is written out instead.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (Object.FindObjectsOfType<AudioListener>().Any(l => l.enabled))
                Console.WriteLine("sound " + clip.name);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class AddComponentMenuAttribute : Attribute { public AddComponentMenuAttribute(string menuName) { } }

    // The engine's part for the host: the scene's objects and one frame of the loop.
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float time)> dying = new List<(Object, float)>();
        static HashSet<Behaviour> started = new HashSet<Behaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Clear()
        {
            objects.ToList().ForEach(g => g.Kill());
            dying.Clear();
        }

        // The mouse button goes down during the next frame.
        public static void Click() => Input.down = true;

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Send("Start", b => started.Add(b));
            foreach (var r in Object.FindObjectsOfType<Rigidbody>())
                if (!r.isKinematic) r.transform.position += r.velocity * Time.deltaTime;
            Triggers();
            Send("Update", started.Contains);
            Send("LateUpdate", started.Contains);
            Input.down = false;
            foreach (var d in dying.Where(d => d.time <= Time.time).ToList())
            {
                dying.Remove(d);
                if (d.obj is GameObject g) g.Kill(); else d.obj.destroyed = true;
            }
        }

        // A pair that begins to overlap, one of the two a trigger, tells both objects.
        static void Triggers()
        {
            var cs = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in cs)
                foreach (var b in cs)
                    if (a != b && (a.isTrigger || b.isTrigger) && a.Holds(b.transform.position, b.transform.localScale)
                        && now.Add((a, b)) && !touching.Contains((a, b)))
                        Send("OnTriggerEnter", m => m.gameObject == a.gameObject, b);
            touching = now;
        }

        // Reaches private methods too; inactive objects and disabled behaviours get nothing.
        static void Send(string message, Func<MonoBehaviour, bool> to = null, params object[] args)
        {
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b && b.enabled && b.gameObject.activeInHierarchy && (to == null || to(b)))
                    b.GetType().GetMethod(message, Any)?.Invoke(b, args);
        }
    }
}
