// Stand-in for the Unity engine's values, input, sound, camera, renderers and Animator, written for
// this project: not Unity's code. Only the members that src/ and the start in example/ call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public float this[int index]
    {
        // Any index other than 0 or 1 reads or writes z here, where Unity throws
        // IndexOutOfRangeException.
        get => index == 0 ? x : index == 1 ? y : z;
        set
        {
            if (index == 0) x = value;
            else if (index == 1) y = value;
            else z = value;
        }
    }

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Holds its Euler angles: the level turns about y only.
public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
}

public static class ColorUtility
{
    // Reads "#RRGGBB".
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = default;
        // Only the "#RRGGBB" form parses here. The other forms Unity accepts, such as "#RGB",
        // "#RRGGBBAA" and colour names, return false.
        if (htmlString.Length != 7 || htmlString[0] != '#' || !int.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out int rgb))
        {
            return false;
        }
        color = new Color((rgb >> 16) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        return true;
    }
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;

    public static float Atan2(float y, float x) => MathF.Atan2(y, x);

    public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
    {
        float delta = ((target - current) % 360 + 540) % 360 - 180;
        return SmoothDamp(current, current + delta, ref currentVelocity, smoothTime, Time.deltaTime);
    }

    // A critically damped spring toward target, one step of deltaTime; e^-x is taken as
    // 1 / (1 + x + 0.48x² + 0.235x³).
    internal static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
    {
        // Unlike Unity's Mathf.SmoothDamp, this step has no maxSpeed limit and no check that stops
        // it overshooting the target.
        float omega = 2 / MathF.Max(0.0001f, smoothTime);
        float x = omega * deltaTime;
        float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
        float change = current - target;
        float temp = (velocity + omega * change) * deltaTime;
        velocity = (velocity - omega * temp) * decay;
        return target + (change + temp) * decay;
    }
}

public static class Random
{
    private static readonly System.Random generator = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    /// <summary>
    /// NextDouble is below 1, so the maximum is never returned, although Unity's float Range
    /// includes it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
}

public static class Time
{
    /// <summary>
    /// A fixed 0.02 on every frame, where Unity gives the real time since the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public enum KeyCode
{
    Space, A, D, E, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift
}

// The keys held are the ones the start gives the frame. GetAxis is not smoothed here.
public static class Input
{
    public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.lastKeys.Contains(key);

    public static float GetAxis(string axisName)
    {
        return axisName == "Horizontal"
            ? Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow)
            : Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow);
    }

    private static float Held(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
}

public enum CursorLockMode
{
    None, Locked
}

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    /// <summary>
    /// Draws nothing here.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Gizmos
{
    public static Color color { get; set; }

    /// <summary>
    /// Draws nothing here.
    /// </summary>
    public static void DrawSphere(Vector3 center, float radius) { }
}

public static class GUI
{
    internal static readonly List<string> labels = new();
    public static Color color { get; set; }

    public static void Label(Rect position, string text) => labels.Add(text);
}

// Nothing is drawn, so the label's place is not kept.
public struct Rect
{
    public Rect(float x, float y, float width, float height) { }
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class HideInInspectorAttribute : Attribute { }
public class SerializeFieldAttribute : Attribute { }
public class MultilineAttribute : Attribute { }
public class CreateAssetMenuAttribute : Attribute { }

public class RequireComponentAttribute : Attribute
{
    public RequireComponentAttribute(Type requiredComponent) { }
}

public class AudioClip : Object { }

// Records what it plays, with the pitch, for the start to print.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float pitch = 1;
    internal readonly List<(AudioClip clip, float pitch)> played = new();

    public void Play() => played.Add((clip, pitch));
    public void PlayOneShot(AudioClip clip) => played.Add((clip, pitch));
}

public class Camera : Behaviour
{
    /// <summary>
    /// Returns whatever Camera is found first, where Unity returns an enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();
}

public class Material
{
    public Color color;
}

public class Renderer : Component
{
    public Material material = new Material();
}

public class MeshRenderer : Renderer { }
public class MeshFilter : Component { }

// Keeps its parameters and look-at; a trigger with a clip (scene data: its length and the event
// it sends at its end) plays it, and each frame an enabled Animator calls OnAnimatorIK.
public class Animator : Behaviour
{
    public bool applyRootMotion;
    internal readonly Dictionary<string, float> floats = new(), velocities = new();
    internal readonly Dictionary<string, bool> bools = new();
    internal readonly List<string> triggers = new();
    internal readonly Dictionary<string, (float length, string message)> clips = new();
    internal readonly List<(double end, string message)> playing = new();
    internal float lookAtWeight;
    internal Vector3 lookAtPosition;

    public void SetFloat(string name, float value, float dampTime, float deltaTime)
    {
        floats.TryGetValue(name, out float current);
        velocities.TryGetValue(name, out float velocity);
        floats[name] = Mathf.SmoothDamp(current, value, ref velocity, dampTime, deltaTime);
        velocities[name] = velocity;
    }

    public void SetBool(string name, bool value) => bools[name] = value;

    public void SetTrigger(string name)
    {
        triggers.Add(name);
        if (clips.TryGetValue(name, out var clip))
        {
            playing.Add((Engine.time + clip.length, clip.message));
        }
    }

    /// <summary>
    /// Only the overall weight is kept. The body, head, eyes and clamp weights that Unity applies
    /// are ignored here.
    /// </summary>
    public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => lookAtWeight = weight;
    public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;

    internal static void Step()
    {
        foreach (Animator animator in Engine.All<Animator>().Where(a => a.enabled))
        {
            foreach (var ended in animator.playing.Where(p => Engine.time + 1e-4 >= p.end).ToList())
            {
                animator.playing.Remove(ended);
                Engine.SendAll(animator.gameObject, ended.message);
            }
            Engine.SendAll(animator.gameObject, "OnAnimatorIK", 0);
        }
    }
}
