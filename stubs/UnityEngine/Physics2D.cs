// Stand-in for the Unity engine's 2D physics (UnityEngine): axis-aligned boxes, bodies that fall
// and are pushed out of solid colliders, trigger and collision messages, and circle overlaps.
// Written from the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode)
            => linearVelocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal virtual (Vector2 center, Vector2 size) Box => ((Vector2)transform.position, new Vector2(1, 1));

        // How far the two boxes overlap on each axis; negative is a gap.
        internal (float x, float y) Overlap(Collider2D other)
        {
            var (a, b) = (Box, other.Box);
            return ((a.size.x + b.size.x) / 2 - Math.Abs(a.center.x - b.center.x), (a.size.y + b.size.y) / 2 - Math.Abs(a.center.y - b.center.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// The box ignores the transform's scale and rotation, unlike Unity, which scales a
        /// BoxCollider2D's size and offset with its transform.
        /// </summary>
        internal override (Vector2 center, Vector2 size) Box => ((Vector2)transform.position + offset, size);
    }

    public class Collision2D
    {
        internal Collision2D(GameObject gameObject) => this.gameObject = gameObject;
        public GameObject gameObject { get; }
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Contact = 0.01f;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.Live().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>Moves the bodies, pushes them out of solid colliders, then sends enter and exit messages.</summary>
        internal static void Step()
        {
            var colliders = Colliders();
            foreach (var body in Engine.Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.linearVelocity.y -= Gravity * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.linearVelocity * Time.deltaTime);
                // A body is moved fully out along the axis of smaller overlap and loses its speed
                // on that axis. Mass, friction, bounce and rotation play no part here, unlike in
                // Unity's solver.
                foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (var other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body))
                    {
                        var (x, y) = own.Overlap(other);
                        if (x <= 0 || y <= 0) continue;
                        if (x < y)
                        {
                            body.transform.position += new Vector3(own.Box.center.x < other.Box.center.x ? -x : x, 0, 0);
                            body.linearVelocity.x = 0;
                        }
                        else
                        {
                            body.transform.position += new Vector3(0, own.Box.center.y < other.Box.center.y ? -y : y, 0);
                            body.linearVelocity.y = 0;
                        }
                    }
            }

            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    var (x, y) = a.Overlap(b);
                    if ((bodyA != null || bodyB != null) && bodyA != bodyB && x > -Contact && y > -Contact) touching.Add((a, b));
                }
            foreach (var (a, b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
                Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair)).ToList())
                Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach (var (to, other) in new[] { (a, b), (b, a) })
                if (to.gameObject.inScene && to.gameObject.activeInHierarchy)
                    foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Call(behaviour, message, message.Contains("Trigger") ? other : new Collision2D(other.gameObject));
        }

        /// <summary>Active colliders, triggers included, on the mask's layers that meet the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
            => Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0).Where(c =>
            {
                var (center, size) = c.Box;
                float dx = Math.Max(Math.Abs(point.x - center.x) - size.x / 2, 0), dy = Math.Max(Math.Abs(point.y - center.y) - size.y / 2, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
    }
}
