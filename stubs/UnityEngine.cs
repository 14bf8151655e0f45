// Stand-in for the Unity engine: only what src/ and the start call, behaving as ../shared/ENGINE.md says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    /// <summary>
    /// Casts to GameObject, so passing a component throws here, unlike Unity, which destroys just
    /// that component.
    /// </summary>
    public static void Destroy(Object o) => Engine.dead.Add((GameObject)o);
}

public class GameObject : Object
{
    public static List<GameObject> all = new();
    public List<Component> parts = new();
    public Transform transform;
    /// <summary>
    /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined in
    /// the project.
    /// </summary>
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool on)
    {
        if (on != activeSelf) Console.WriteLine((on ? "show: " : "hide: ") + name);
        activeSelf = on;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T();
        c.gameObject = this;
        if (c is Transform n)
        {
            parts.Remove(transform);
            transform = n;
        }
        parts.Add(c);
        return c;
    }

    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class Transform : Component
{
    /// <summary>
    /// A plain field: setting it keeps the local values, so the world position moves with the new
    /// parent, unlike Unity's parent setter, which keeps the world position.
    /// </summary>
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    internal bool Under(GameObject g) => gameObject == g || parent != null && parent.Under(g);
}

public struct Rect
{
    public float width, height;
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta, anchoredPosition;
    public Rect rect => new() { width = sizeDelta.x, height = sizeDelta.y };
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public static void print(object message) => Console.WriteLine(message);

    public Coroutine StartCoroutine(IEnumerator e)
    {
        var c = new Coroutine { e = e };
        Engine.cors.Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(Coroutine c) => Engine.cors.Remove(c);

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Coroutine
{
    internal IEnumerator e;
    internal float until;

    internal void Step()
    {
        if (!e.MoveNext()) Engine.cors.Remove(this);
        else until = Time.time + (e.Current is WaitForSeconds w ? w.seconds : 0);
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// The player loop that Unity runs; the start calls Frame once a frame.
public static class Engine
{
    internal static List<Coroutine> cors = new();
    internal static List<GameObject> dead = new();
    static HashSet<(Collider, Collider)> touching = new();

    internal static List<Component> Live() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.parts).ToList();

    static void Send(Component c, string message, object arg)
    {
        foreach (var b in c.gameObject.parts.OfType<MonoBehaviour>().ToList()) b.Send(message, arg);
    }

    static Vector3 Velocity(Component c) => c.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero;

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        var waiting = cors.ToList();
        var live = Live();
        foreach (var r in live.OfType<Rigidbody>()) if (!r.isKinematic) r.transform.position += r.velocity * Time.deltaTime;
        foreach (var a in live.OfType<NavMeshAgent>()) if (a.enabled) a.Move();

        var cols = live.OfType<Collider>().ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider a = cols[i], b = cols[j];
                if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                // Messages go to any overlapping pair of spheres here, while Unity needs a
                // Rigidbody on at least one of them; nothing pushes the bodies apart either.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    var hit = new Collision { relativeVelocity = Velocity(a) - Velocity(b) };
                    Send(a, "OnCollisionEnter", hit);
                    Send(b, "OnCollisionEnter", hit);
                }
            }
        touching = now;

        foreach (var b in Live().OfType<MonoBehaviour>())
            if (b.enabled && !b.started && b.gameObject.activeInHierarchy)
            {
                b.started = true;
                b.Send("Start");
            }
        foreach (var b in Live().OfType<MonoBehaviour>()) if (b.enabled && b.gameObject.activeInHierarchy) b.Send("Update");
        foreach (var c in waiting) if (cors.Contains(c) && Time.time >= c.until) c.Step();

        GameObject.all.RemoveAll(g => dead.Any(g.transform.Under));
        dead.Clear();
        Input.down.Clear();
        Input.mouseScrollDelta = default;
        if (SceneManager.next is string scene)
        {
            SceneManager.next = null;
            GameObject.all.Clear();
            cors.Clear();
            touching.Clear();
            SceneManager.active.name = scene;
            SceneManager.scenes[scene]();
        }
    }
}

public static class Time
{
    /// <summary>
    /// Every frame adds a fixed 0.02 s here; in Unity deltaTime is the measured length of the last
    /// frame.
    /// </summary>
    public static float deltaTime = 0.02f, time;
}

public enum KeyCode { Q, E, F, Space, Escape }

public static class Input
{
    public static HashSet<KeyCode> down = new();
    public static Vector2 mouseScrollDelta;

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class Debug
{
    public static void LogWarning(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static bool quitting;

    public static void Quit() => quitting = true;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(Dot(this, this));
    /// <summary>
    /// A zero vector gives NaN parts here, while Unity returns the zero vector for very short
    /// vectors.
    /// </summary>
    public Vector3 normalized => this * (1 / magnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Angle(Vector3 a, Vector3 b) => MathF.Acos(Math.Clamp(Dot(a.normalized, b.normalized), -1f, 1f)) * 180 / MathF.PI;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new(0, 0, 0, 1);

    static Quaternion Turn(float degrees, float x, float y, float z)
    {
        float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
        return new(x * s, y * s, z * s, MathF.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z) => Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);

    public static Quaternion LookRotation(Vector3 f) =>
        Euler(-MathF.Atan2(f.y, MathF.Sqrt(f.x * f.x + f.z * f.z)) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        var q = new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        float w = a.w + (b.w - a.w) * t, m = MathF.Sqrt(Vector3.Dot(q, q) + w * w);
        return new(q.x / m, q.y / m, q.z / m, w / m);
    }

    internal static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new(r.x, r.y, r.z);
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public static class Random
{
    static System.Random r = new();

    static float Unit() => (float)r.NextDouble();

    public static float Range(float min, float max) => min + Unit() * (max - min);
    public static int Range(int min, int max) => r.Next(min, max);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new(Unit() * 2 - 1, Unit() * 2 - 1, Unit() * 2 - 1);
            while (v.magnitude > 1);
            return v;
        }
    }
}

public enum QueryTriggerInteraction { UseGlobal }

public struct LayerMask
{
    int bits;

    public static implicit operator int(LayerMask m) => m.bits;
    public static implicit operator LayerMask(int bits) => new() { bits = bits };
}

public struct RaycastHit
{
    public Transform transform;
}

/// <summary>
/// Every collider is a sphere of this radius here; Unity's Collider is abstract, has no radius and
/// cannot be added itself.
/// </summary>
public class Collider : Component
{
    public float radius = 0.5f;
    public bool isTrigger;
}

/// <summary>
/// Moved only by its velocity in Frame: no gravity, mass or contact response, unlike Unity, where
/// gravity is on by default.
/// </summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;
}

public class Collision
{
    public Vector3 relativeVelocity;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int mask) =>
        SphereCast(origin, 0, direction, out hit, maxDistance, mask, QueryTriggerInteraction.UseGlobal);

    public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int mask, QueryTriggerInteraction q)
    {
        var d = direction.normalized;
        hit = default;
        foreach (var c in Engine.Live().OfType<Collider>())
        {
            if ((mask & 1 << c.gameObject.layer) == 0) continue;
            Vector3 to = c.transform.position - origin;
            float r = c.radius + radius, t = Vector3.Dot(to, d), h = r * r - Vector3.Dot(to, to) + t * t;
            if (to.magnitude <= r || h < 0 || (t -= MathF.Sqrt(h)) < 0 || t > maxDistance) continue;
            maxDistance = t;
            hit.transform = c.transform;
        }
        return hit.transform != null;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;
    public int pixelWidth = 640, pixelHeight = 480;

    public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
        float f = pixelHeight / 2f / MathF.Tan(fieldOfView * MathF.PI / 360) / l.z;
        return new(pixelWidth / 2f + l.x * f, pixelHeight / 2f + l.y * f, l.z);
    }
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1, spatialBlend;

    /// <summary>
    /// Prints instead of playing, and a null clip throws here where Unity plays nothing.
    /// </summary>
    public void Play() => Console.WriteLine("sound: " + clip.name);
    /// <summary>
    /// Does nothing here; Unity's Stop halts the playing clip.
    /// </summary>
    public void Stop() { }
}
