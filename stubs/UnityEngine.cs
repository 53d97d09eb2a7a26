// Stand-in for the Unity engine: the members the scripts call, and a frame loop (Engine) for the
// example. A child sits at its parent's position plus its offset; a collider is a box of its localScale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;
    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    // Copies the object with its children; references inside point at the copy's own parts.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<Object, Object> map = new();
        var copy = original.CopyTree(map);
        foreach (var o in map.Values)
            for (var t = o.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Engine.Any))
                    if (f.GetValue(o) is Object v && map.ContainsKey(v))
                        f.SetValue(o, map[v]);
        (copy.transform.parent, copy.transform.localPosition, copy.transform.rotation) = (null, position, rotation);
        return copy;
    }
    internal Object Copy(Dictionary<Object, Object> map) => map[this] = (Object)MemberwiseClone();
    public static void Destroy(GameObject obj, float t = 0) => Engine.dying.Add((obj, Time.time + t));
    public static T[] FindObjectsOfType<T>() =>
        Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal List<Component> components = new();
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
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public Quaternion rotation;
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
    /// <summary>
    /// Adds the angles to the stored Euler angles. Unity's Rotate turns about the object's own axes
    /// by default, which gives other angles once more than one axis is involved.
    /// </summary>
    public void Rotate(float x, float y, float z) => rotation.eulerAngles += new Vector3(x, y, z);
}

public class Behaviour : Component { public bool enabled = true; }
public class MonoBehaviour : Behaviour { }
public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }

public class Collider : Component
{
    public bool isTrigger;
    internal bool Holds(Vector3 p, Vector3 size) => Hit(new Ray(p, Vector3.zero), size * 0.5f);

    // Whether the ray meets this box grown by grow along each axis.
    internal bool Hit(Ray ray, Vector3 grow)
    {
        float near = 0, far = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            float o = transform.position[i] - ray.origin[i], h = transform.localScale[i] / 2 + grow[i], d = ray.direction[i];
            float a = (o - h) / d, b = (o + h) / d;
            if (d == 0 && Math.Abs(o) >= h) return false;
            if (d != 0) (near, far) = (Math.Max(near, Math.Min(a, b)), Math.Min(far, Math.Max(a, b)));
        }
        return near <= far;
    }
}

public record struct Ray(Vector3 origin, Vector3 direction);

public static class Physics
{
    /// <summary>
    /// Triggers never block this cast. With Unity's default query settings, a sphere cast does hit
    /// triggers.
    /// </summary>
    public static bool SphereCast(Ray ray, float radius) => Object.FindObjectsOfType<Collider>()
        .Any(c => !c.isTrigger && !c.Holds(ray.origin, Vector3.zero) && c.Hit(ray, new Vector3(radius, radius, radius)));
}

public record struct Vector3(float x, float y, float z)
{
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    // Closes deltaTime / smoothTime of the gap each frame, at most all of it.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
        // Unity's SmoothDamp is a damped spring that carries velocity from call to call. Here
        // velocity is worked out afresh from the gap on each call.
        velocity = (target - current) * (1 / Math.Max(smoothTime, Time.deltaTime));
        return current + velocity * Time.deltaTime;
    }
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

// A rotation kept as Euler angles; Slerp eases them angle by angle.
public record struct Quaternion(Vector3 eulerAngles)
{
    public static Quaternion identity => new();
    public static Quaternion Euler(float x, float y, float z) => new(new Vector3(x, y, z));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(Vector3.Lerp(a.eulerAngles, b.eulerAngles, t));
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color Lerp(Color p, Color q, float t) =>
        new Color(Mathf.Lerp(p.r, q.r, t), Mathf.Lerp(p.g, q.g, t), Mathf.Lerp(p.b, q.b, t), Mathf.Lerp(p.a, q.a, t));
    public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00})";
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static float Abs(float f) => Math.Abs(f);
    public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    /// <summary>
    /// Fixed at 1/60 s unless a caller sets it. Unity's deltaTime is read-only and measured each
    /// frame.
    /// </summary>
    public static float deltaTime = 1 / 60f;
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
    // No audio device: a clip that would be heard is printed.
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
        // Position and volume are ignored, unlike Unity, which plays the clip there at that
        // volume.
        if (Object.FindObjectsOfType<AudioListener>().Any(l => l.enabled))
            Console.WriteLine("sound " + clip.name);
    }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the process, unlike Unity's PlayerPrefs, which are saved
    /// between runs.
    /// </summary>
    static readonly Dictionary<string, int> ints = new();
    public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public class RangeAttribute(float min, float max) : Attribute;
public class AddComponentMenuAttribute(string menuName) : Attribute;

// The host's part: the scene's objects and one frame of the loop.
public static class Engine
{
    internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static List<GameObject> objects = new();
    internal static List<(GameObject obj, float time)> dying = new();
    static HashSet<Behaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Clear()
    {
        objects.ToList().ForEach(g => g.Kill());
        dying.Clear();
    }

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
        dying.Where(d => d.time <= Time.time).ToList().ForEach(d => d.obj.Kill());
        dying.RemoveAll(d => d.time <= Time.time);
    }

    // A pair that begins to overlap, one of the two a trigger, tells both objects.
    static void Triggers()
    {
        // Unity raises trigger messages only when one of the pair has a Rigidbody. Here any
        // overlapping pair that includes a trigger does.
        var cs = Object.FindObjectsOfType<Collider>();
        HashSet<(Collider, Collider)> now = new();
        foreach (var a in cs)
            foreach (var b in cs)
                if (a != b && (a.isTrigger || b.isTrigger) && a.Holds(b.transform.position, b.transform.localScale)
                    && now.Add((a, b)) && !touching.Contains((a, b)))
                    Send("OnTriggerEnter", m => m.gameObject == a.gameObject, b);
        touching = now;
    }

    // Reaches private methods; inactive objects and disabled behaviours get nothing.
    static void Send(string message, Func<MonoBehaviour, bool> to, params object[] args)
    {
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b.enabled && b.gameObject.activeInHierarchy && to(b))
                b.GetType().GetMethod(message, Any)?.Invoke(b, args);
    }
}
