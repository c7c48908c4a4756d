// Stand-in for the Unity engine's physics, written for this project: not Unity's code. Rigidbodies
// fall and move; axis-aligned box colliders stop them and send the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force, Impulse
    }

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
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        internal Vector3 force;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();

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
        public GameObject gameObject { get; }

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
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
            return Engine.All<BoxCollider>().Any(box => (layerMask & 1 << box.gameObject.layer) != 0
                && Vector3.Distance(position, new Vector3(Math.Clamp(position.x, box.min.x, box.max.x),
                    Math.Clamp(position.y, box.min.y, box.max.y), Math.Clamp(position.z, box.min.z, box.max.z))) <= radius);
        }

        /// <summary>
        /// The nearest box the ray enters within maxDistance; a box that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Engine.All<BoxCollider>())
            {
                float enter = float.MinValue, exit = float.MaxValue;
                foreach (int i in axes)
                {
                    float near = (box.min[i] - origin[i]) / d[i], far = (box.max[i] - origin[i]) / d[i];
                    if (d[i] == 0)
                    {
                        near = origin[i] > box.min[i] && origin[i] < box.max[i] ? float.MinValue : float.MaxValue;
                        far = -near;
                    }
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if (enter > 0 && enter <= exit && enter <= maxDistance && enter < nearest)
                {
                    nearest = enter;
                    hitInfo.point = origin + d * enter;
                }
            }
            return nearest != float.MaxValue;
        }

        /// <summary>
        /// One step, before Update: gravity and forces, the move, the push out of solid boxes, then
        /// the messages of the contacts and triggers that began or ended.
        /// </summary>
        internal static void Step()
        {
            List<BoxCollider> boxes = Engine.All<BoxCollider>();
            foreach (Rigidbody body in Engine.All<Rigidbody>())
            {
                BoxCollider own = body.GetComponent<BoxCollider>();
                if (!body)
                {
                    continue;
                }
                body.velocity += (new Vector3(0, -9.81f, 0) + body.force / body.mass) * Time.deltaTime;
                body.force = Vector3.zero;
                Vector3 before = body.transform.position;
                body.transform.position = before + body.velocity * Time.deltaTime;
                if (own == null)
                {
                    continue;
                }
                HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();
                foreach (BoxCollider box in boxes.Where(b => b && b != own))
                {
                    if (box.isTrigger)
                    {
                        if (Overlap(own, box, 0))
                        {
                            inside.Add(box);
                        }
                        continue;
                    }
                    if (Overlap(own, box, 0))
                    {
                        Push(body, own, box, before - body.transform.position);
                    }
                    if (Overlap(own, box, 0.01f))
                    {
                        touching.Add(box);
                    }
                }
                Report(own, body.touching, touching, "OnCollision");
                Report(own, body.inside, inside, "OnTrigger");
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
            if (below ? velocity[axis] > 0 : velocity[axis] < 0)
            {
                velocity[axis] = 0;
            }
            body.transform.position = position;
            body.velocity = velocity;
        }

        private static void Report(BoxCollider own, HashSet<Collider> was, HashSet<Collider> now, string message)
        {
            foreach (Collider other in now.Where(c => !was.Contains(c)).ToList())
            {
                Tell(own, other, message + "Enter");
            }
            foreach (Collider other in was.Where(c => c && !now.Contains(c)).ToList())
            {
                Tell(own, other, message + "Exit");
            }
            was.Clear();
            was.UnionWith(now);
        }

        private static void Tell(Collider own, Collider other, string message)
        {
            bool trigger = message.StartsWith("OnTrigger");
            Engine.SendAll(own.gameObject, message, trigger ? other : new Collision(other.gameObject));
            Engine.SendAll(other.gameObject, message, trigger ? own : new Collision(own.gameObject));
        }
    }
}
