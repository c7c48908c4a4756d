// Stand-in for the Unity engine, written for this project: not Unity's code. The objects, the
// messages and the frame loop that src/ and the start in example/ use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    // False for null and once destroyed, as Unity's objects compare.
    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

    public override string ToString() => $"{name} ({GetType().Name})";

    /// <summary>
    /// With no delay the object is destroyed at once, in the middle of the caller's frame, unlike
    /// Unity, which always waits until after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        if (t > 0)
        {
            Engine.delayed.Add((obj, Engine.time + t));
        }
        else
        {
            Engine.Destroy(obj);
        }
    }

    public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();
}

public class ScriptableObject : Object { }

public sealed class GameObject : Object
{
    public int layer;
    public bool activeSelf = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public GameObject gameObject => this;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Array.ForEach(GetComponentsInChildren<Component>(true), component => component.Refresh());
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        component.Refresh();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        return Tree().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    private IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

    // Sends the messages that activation, enabling or destruction owe a script.
    internal virtual void Refresh()
    {
    }
}

public class Behaviour : Component
{
    private bool isEnabled = true;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            isEnabled = value;
            Refresh();
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, on, started;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    internal override void Refresh()
    {
        bool active = !destroyed && gameObject.activeInHierarchy;
        if (Engine.building)
        {
            return;
        }
        if (active && !awake)
        {
            awake = true;
            Engine.Send(this, "Awake");
        }
        if (on != (active && enabled))
        {
            on = !on;
            Engine.Send(this, on ? "OnEnable" : "OnDisable");
        }
    }
}

// Position and rotation; rotations turn about y only, which is all the level needs.
public class Transform : Component
{
    public Vector3 localPosition, localEulerAngles;
    private Transform parentTransform;
    internal readonly List<Transform> children = new();

    // Keeps the world position and facing.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
        }
    }

    public Vector3 position
    {
        // Only the parent's y angle turns the local offset, and no scale is applied, unlike Unity,
        // whose Transform also applies the parent's x and z rotation and its scale.
        get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.eulerAngles.y);
        set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.eulerAngles.y);
    }

    public Vector3 eulerAngles
    {
        get => Wrap(parent == null ? localEulerAngles : localEulerAngles + parent.eulerAngles);
        set => localEulerAngles = Wrap(parent == null ? value : value - parent.eulerAngles);
    }

    public Quaternion rotation
    {
        get => new Quaternion { eulerAngles = eulerAngles };
        set => eulerAngles = value.eulerAngles;
    }

    public Vector3 forward => Turn(new Vector3(0, 0, 1), eulerAngles.y);
    public Transform GetChild(int index) => children[index];

    public void LookAt(Transform target)
    {
        Vector3 direction = target.position - position;
        // Only the yaw toward the target is set, so the object never tilts, unlike Unity's LookAt,
        // which also pitches toward a target above or below.
        eulerAngles = new Vector3(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
    }

    private static Vector3 Turn(Vector3 v, float degrees)
    {
        float sin = MathF.Sin(degrees * MathF.PI / 180), cos = MathF.Cos(degrees * MathF.PI / 180);
        return new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
    }

    private static Vector3 Wrap(Vector3 v) => new Vector3((v.x % 360 + 360) % 360, (v.y % 360 + 360) % 360, (v.z % 360 + 360) % 360);
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal double until;
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForFixedUpdate { }

// The host's side of the engine: the current scene's objects, the build list and the frame loop
// that the start drives.
internal static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(Object obj, double time)> delayed = new();
    internal static Action[] scenes;
    internal static int sceneIndex = -1, pendingScene = -1, frame;
    internal static bool building, quit;
    internal static double time;
    internal static HashSet<KeyCode> keys = new(), lastKeys = new();

    internal static List<T> All<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    // One frame, in Unity's order: a pending scene load, Start, physics, Update, coroutines,
    // tweens, animators, OnGUI, then the delayed destroys.
    internal static void Frame(params KeyCode[] held)
    {
        if (pendingScene >= 0)
        {
            Load();
        }
        time = ++frame * (double)Time.deltaTime;
        lastKeys = keys;
        keys = new HashSet<KeyCode>(held);
        foreach (MonoBehaviour script in All<MonoBehaviour>().Where(s => s.on && !s.started))
        {
            script.started = true;
            Send(script, "Start");
        }
        Physics.Step();
        Resume(true);
        // Scripts never receive FixedUpdate or LateUpdate in this stub, unlike Unity, which calls
        // FixedUpdate on its fixed timestep and LateUpdate after every Update.
        Each("Update");
        Resume(false);
        DG.Tweening.Tween.Step();
        Animator.Step();
        GUI.labels.Clear();
        Each("OnGUI");
        foreach (var late in delayed.Where(d => time + 1e-4 >= d.time).ToList())
        {
            delayed.Remove(late);
            Destroy(late.obj);
        }
    }

    // Destroys the scene's objects and builds the next; the scene's scripts wake once it is built.
    private static void Load()
    {
        objects.Where(o => o.transform.parent == null).ToList().ForEach(Destroy);
        coroutines.Clear();
        delayed.Clear();
        sceneIndex = pendingScene;
        pendingScene = -1;
        building = true;
        scenes[sceneIndex]();
        building = false;
        objects.ToList().SelectMany(o => o.components.ToList()).ToList().ForEach(c => c.Refresh());
    }

    internal static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject && gameObject)
        {
            gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            gameObject.components.ToList().ForEach(Destroy);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            objects.Remove(gameObject);
            gameObject.destroyed = true;
        }
        else if (obj is Component component && component)
        {
            // A destroyed script gets OnDisable through Refresh but never OnDestroy, which Unity
            // also sends.
            component.destroyed = true;
            component.Refresh();
            component.gameObject.components.Remove(component);
        }
    }

    // To each script still enabled when its turn comes.
    private static void Each(string message)
    {
        foreach (MonoBehaviour script in All<MonoBehaviour>().Where(s => s.on))
        {
            Send(script, message);
        }
    }

    internal static void SendAll(GameObject target, string message, params object[] args)
    {
        target.components.OfType<MonoBehaviour>().ToList().ForEach(script => Send(script, message, args));
    }

    // Calls a script's message by name, as Unity does; one that returns IEnumerator runs as a
    // coroutine. An exception is logged and the frame goes on.
    internal static void Send(MonoBehaviour script, string message, params object[] args)
    {
        MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            if (method?.Invoke(script, method.GetParameters().Length == 0 ? null : args) is IEnumerator routine)
            {
                script.StartCoroutine(routine);
            }
        }
        catch (TargetInvocationException exception)
        {
            Console.WriteLine(exception.InnerException);
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(coroutine);
        Step(coroutine);
        return coroutine;
    }

    private static void Step(Coroutine coroutine)
    {
        coroutine.frame = frame;
        try
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
            }
            else if (coroutine.routine.Current is WaitForSeconds wait)
            {
                coroutine.until = time + wait.seconds;
            }
        }
        catch (Exception exception)
        {
            coroutines.Remove(coroutine);
            Console.WriteLine(exception);
        }
    }

    // Resumes the coroutines whose wait is over: after physics those waiting for it, after Update
    // the others. A coroutine ends with its object.
    private static void Resume(bool afterPhysics)
    {
        foreach (Coroutine coroutine in coroutines.ToList())
        {
            object wait = coroutine.routine.Current;
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(coroutine);
            }
            else if (coroutine.frame < frame && coroutines.Contains(coroutine) && afterPhysics == wait is WaitForFixedUpdate
                     && !(wait is WaitForSeconds && time + 1e-4 < coroutine.until))
            {
                Step(coroutine);
            }
        }
    }
}
