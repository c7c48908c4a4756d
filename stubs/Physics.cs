// Stand-in for the Unity engine's physics, written for this project: not Unity's code. Rigidbodies
// fall and move; axis-aligned box colliders stop them and send the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force, Impulse }

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public class Collider : Component
{
    public bool isTrigger;
}

public class BoxCollider : Collider
{
    public Vector3 center, size = new Vector3(1, 1, 1);
    internal Vector3 min => transform.position + center - size / 2;
    internal Vector3 max => transform.position + center + size / 2;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;
    internal Vector3 force;
    internal readonly HashSet<Collider> touching = new(), inside = new();

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.Impulse)
        {
            velocity += force / mass;
        }
        else
        {
            this.force += force;
        }
    }
}

public class Collision
{
    public GameObject gameObject { get; internal set; }
}

public struct RaycastHit
{
    public Vector3 point;
}

public static class Physics
{
    private static readonly int[] axes = { 1, 0, 2 };

    public static bool CheckSphere(Vector3 position, float radius, int layerMask)
    {
        return Engine.All<BoxCollider>().Any(box => (layerMask & 1 << box.gameObject.layer) != 0 && axes.Sum(i =>
            MathF.Pow(position[i] - Math.Clamp(position[i], box.min[i], box.max[i]), 2)) <= radius * radius);
    }

    // The nearest box that the ray enters within maxDistance; a box that holds the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        float nearest = float.MaxValue;
        foreach (BoxCollider box in Engine.All<BoxCollider>())
        {
            float enter = axes.Max(i => Math.Min((box.min[i] - origin[i]) / d[i], (box.max[i] - origin[i]) / d[i]));
            float exit = axes.Min(i => Math.Max((box.min[i] - origin[i]) / d[i], (box.max[i] - origin[i]) / d[i]));
            if (enter > 0 && enter <= exit && enter <= maxDistance && enter < nearest)
            {
                nearest = enter;
                hitInfo.point = origin + d * enter;
            }
        }
        return nearest != float.MaxValue;
    }

    // One step before Update: gravity and forces, the move, the push out of solid boxes, then the
    // messages of the contacts and triggers that began or ended.
    internal static void Step()
    {
        List<BoxCollider> boxes = Engine.All<BoxCollider>();
        foreach (Rigidbody body in Engine.All<Rigidbody>().Where(b => b))
        {
            body.velocity += (new Vector3(0, -9.81f, 0) + body.force / body.mass) * Time.deltaTime;
            body.force = Vector3.zero;
            Vector3 before = body.transform.position;
            body.transform.position = before + body.velocity * Time.deltaTime;
            BoxCollider own = body.GetComponent<BoxCollider>();
            if (own == null)
            {
                continue;
            }
            foreach (BoxCollider box in boxes.Where(b => b && b != own && !b.isTrigger && Overlap(own, b, 0)))
            {
                Push(body, own, box, before - body.transform.position);
            }
            Report(own, body.touching, boxes.Where(b => b && b != own && !b.isTrigger && Overlap(own, b, 0.01f)), "OnCollision");
            Report(own, body.inside, boxes.Where(b => b && b.isTrigger && Overlap(own, b, 0)), "OnTrigger");
        }
    }

    private static bool Overlap(BoxCollider a, BoxCollider b, float margin)
    {
        return axes.All(i => a.min[i] < b.max[i] + margin && a.max[i] > b.min[i] - margin);
    }

    // Pushes the body out along an axis on which it stood clear before the move (else the
    // shallowest), and ends its velocity into the box.
    private static void Push(Rigidbody body, BoxCollider own, BoxCollider box, Vector3 back)
    {
        Vector3 min = own.min, max = own.max, boxMin = box.min, boxMax = box.max;
        int axis = axes.Where(i => max[i] + back[i] <= boxMin[i] + 1e-3f || min[i] + back[i] >= boxMax[i] - 1e-3f)
            .Concat(axes.OrderBy(i => Math.Min(max[i] - boxMin[i], boxMax[i] - min[i]))).First();
        bool below = min[axis] + max[axis] < boxMin[axis] + boxMax[axis];
        Vector3 position = body.transform.position, velocity = body.velocity;
        position[axis] += below ? boxMin[axis] - max[axis] : boxMax[axis] - min[axis];
        velocity[axis] = below == velocity[axis] > 0 ? 0 : velocity[axis];
        body.transform.position = position;
        body.velocity = velocity;
    }

    private static void Report(BoxCollider own, HashSet<Collider> was, IEnumerable<Collider> now, string message)
    {
        List<Collider> begun = now.Where(c => !was.Contains(c)).ToList(), ended = was.Where(c => c && !now.Contains(c)).ToList();
        was.Clear();
        was.UnionWith(now);
        begun.ForEach(other => Tell(own, other, message + "Enter"));
        ended.ForEach(other => Tell(own, other, message + "Exit"));
    }

    // Sends the message to the scripts on both objects, each given the other's collider or object.
    private static void Tell(Collider own, Collider other, string message)
    {
        bool trigger = message.StartsWith("OnTrigger");
        Engine.SendAll(own.gameObject, message, trigger ? other : new Collision { gameObject = other.gameObject });
        Engine.SendAll(other.gameObject, message, trigger ? own : new Collision { gameObject = own.gameObject });
    }
}
