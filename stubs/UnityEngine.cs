// Stand-in for Unity's engine core (UnityEngine): objects, components, transforms, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only a GameObject is removed, and at once; destroying a component does nothing here, while
    /// Unity removes it at the end of the frame.
    /// </summary>
    public static void Destroy(Object obj) => (obj as GameObject)?.Remove();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> All = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    bool active = true;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        // Of the listed types only RectTransform is honoured; Unity would add every listed
        // component.
        Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        All.Add(this);
    }

    public Transform transform => (Transform)components[0];

    public bool activeInHierarchy => active && All.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!components.Any(required.type.IsInstanceOfType))
                AddComponent(required.type);
        }
        // No Awake runs here; Unity calls Awake, and OnEnable on an active object, inside
        // AddComponent.
        var component = (Component)Activator.CreateInstance(type);
        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(component) == null))
        {
            var fieldType = field.FieldType;
            if (fieldType == typeof(string))
                field.SetValue(component, "");
            else if (fieldType.IsDefined(typeof(SerializableAttribute), false) && !fieldType.IsAbstract)
                field.SetValue(component, Activator.CreateInstance(fieldType));
        }
        return Attach(component);
    }

    Component Attach(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    internal void Remove()
    {
        All.Remove(this);
        // Scripts receive no OnDestroy message here, unlike Unity.
        components.ForEach(c => c.OnDestroyed());
        transform.children.ToList().ForEach(child => child.gameObject.Remove());
        transform.SetParent(null, false);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>()
    {
        var own = GetComponent<T>();
        return own != null ? own : transform.children.Where(c => c.gameObject.activeInHierarchy)
            .Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    internal virtual void OnDestroyed() { }
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    readonly List<(IEnumerator routine, int frame, float time)> coroutines = new List<(IEnumerator, int, float)>();

    /// <summary>
    /// Only WaitForSeconds delays past the next frame; any other yielded value, a nested routine
    /// too, waits one frame, where Unity waits for a nested routine to end.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add((routine, PlayerLoop.frameCount + 1, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }

    internal void ResumeCoroutines()
    {
        foreach (var due in coroutines.Where(c => PlayerLoop.frameCount >= c.frame && Time.time >= c.time).ToList())
        {
            coroutines.Remove(due);
            StartCoroutine(due.routine);
        }
    }

    internal virtual void Poll() { }
}

// Unity's part: the frame loop that the example and the tests play (stand-in only).
public static class PlayerLoop
{
    internal static int frameCount;

    public static void Frame(float deltaTime)
    {
        frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        // Only Start and Update are sent; Awake, OnEnable, LateUpdate and FixedUpdate never run in
        // this stub.
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in behaviours.Where(b => !b.started))
            Run(behaviour, () => { behaviour.started = true; Call(behaviour, "Start"); });
        foreach (var behaviour in behaviours.Where(b => b.started))
            Run(behaviour, () => Call(behaviour, "Update"));
        foreach (var behaviour in behaviours)
        {
            Run(behaviour, behaviour.Poll);
            Run(behaviour, behaviour.ResumeCoroutines);
        }
    }

    static void Run(MonoBehaviour behaviour, Action action)
    {
        try
        {
            if (behaviour.gameObject.activeInHierarchy)
                action();
        }
        catch (Exception e)
        {
            Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
        }
    }

    static void Call(MonoBehaviour behaviour, string message)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        var type = behaviour.GetType();
        while (type != typeof(MonoBehaviour) && type.GetMethod(message, flags, Type.EmptyTypes) == null)
            type = type.BaseType;
        type.GetMethod(message, flags, Type.EmptyTypes)?.Invoke(behaviour, null);
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 local;
    public Quaternion rotation;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Transform parent { get; private set; }

    public virtual Vector3 localPosition { get => local; set => local = value; }

    Vector3 parentPosition => parent == null ? Vector3.zero : parent.position;

    /// <summary>
    /// World position ignores parent rotation and scale, unlike Unity.
    /// </summary>
    public Vector3 position { get => parentPosition + localPosition; set => localPosition = value - parentPosition; }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        var world = position;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays)
            position = world;
    }
}

public class RectTransform : Transform
{
    public Vector2 anchorMin = new Vector2(.5f, .5f);
    public Vector2 anchorMax = new Vector2(.5f, .5f);
    public Vector2 pivot = new Vector2(.5f, .5f);
    public Vector2 anchoredPosition;
    public Vector2 sizeDelta;

    Rect parentRect => (parent as RectTransform)?.rect ?? new Rect();

    public Rect rect
    {
        get
        {
            var size = parentRect.size * (anchorMax - anchorMin) + sizeDelta;
            return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
        }
    }

    Vector2 anchorPoint => new Vector2(parentRect.x, parentRect.y) + parentRect.size * (anchorMin + (anchorMax - anchorMin) * pivot);

    public override Vector3 localPosition { get => anchorPoint + anchoredPosition; set => anchoredPosition = (Vector2)value - anchorPoint; }

    public Vector2 offsetMin
    {
        get => anchoredPosition - sizeDelta * pivot;
        set
        {
            var change = value - offsetMin;
            sizeDelta -= change;
            anchoredPosition += change * (new Vector2(1, 1) - pivot);
        }
    }

    public Vector2 offsetMax
    {
        get => anchoredPosition + sizeDelta * (new Vector2(1, 1) - pivot);
        set
        {
            var change = value - offsetMax;
            sizeDelta += change;
            anchoredPosition += change * pivot;
        }
    }
}

/// <summary>
/// Vector equality is exact float comparison here; Unity's == on vectors allows a small tolerance.
/// </summary>
public record struct Vector2(float x, float y)
{
    public static Vector2 zero => new Vector2();
    public float sqrMagnitude => x * x + y * y;
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new Vector3();
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Math.Clamp(t, 0, 1) * (b - a);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public record struct Vector2Int(int x, int y);

public record struct Vector3Int(int x, int y, int z);

public record struct Color(float r, float g, float b, float a);

public record struct Quaternion(float x, float y, float z, float w);

public record struct Rect(float x, float y, float width, float height)
{
    public Vector2 size => new Vector2(width, height);
    public float xMin => x;
    public float xMax => x + width;
    public float yMin => y;
    public float yMax => y + height;
}

public class RectOffset
{
    public int left, right, top, bottom;

    public RectOffset() { }

    public RectOffset(int left, int right, int top, int bottom)
    {
        (this.left, this.right, this.top, this.bottom) = (left, right, top, bottom);
    }
}

public class Camera : Behaviour
{
    public float orthographicSize = 5;

    public static Camera main => Object.FindObjectOfType<Camera>();

    Vector3 halfView => new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 1);

    /// <summary>
    /// Always maps as an unrotated orthographic camera; a new Unity camera is perspective.
    /// </summary>
    public Vector3 ViewportToWorldPoint(Vector3 v) =>
        transform.position + new Vector3((v.x - .5f) * 2 * halfView.x, (v.y - .5f) * 2 * halfView.y, v.z);

    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        var d = p - transform.position;
        return new Vector3(d.x / halfView.x / 2 + .5f, d.y / halfView.y / 2 + .5f, d.z);
    }
}

public class BoxCollider2D : Behaviour
{
    public Vector2 offset;
    public Vector2 size;
}

public class AsyncOperation { }

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Screen
{
    public static int width { get; private set; }
    public static int height { get; private set; }

    /// <summary>
    /// Width and height change at once here; Unity applies a new resolution at the end of the
    /// frame.
    /// </summary>
    public static void SetResolution(int width, int height, bool fullscreen) => (Screen.width, Screen.height) = (width, height);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public class RequireComponent : Attribute
{
    internal readonly Type type;

    public RequireComponent(Type type) => this.type = type;
}

public class HideInInspector : Attribute { }
