// Stand-in for Unity's physics, kept plain: colliders are axis-aligned boxes under their object's transform,
// rays test them, a Rigidbody with gravity falls until it rests on a solid collider, velocity moves it, and
// a solid box that moved into another is put back to touch the face it crossed, and overlaps send
// OnCollisionEnter/Stay/Exit and OnTriggerEnter to the scripts of both objects.
// Not Unity's physics engine; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public Collider collider;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Bounds LocalBox() { return new Bounds(); }

        [NotCopied] long boxStamp = -1;
        [NotCopied] Bounds boxLocal, boxWorld;

        /// <summary>The world axis-aligned box around the local box, kept until the object or its box changes.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                long stamp = transform.WorldStamp();
                if (stamp != boxStamp || !local.center.Equals(boxLocal.center) || !local.size.Equals(boxLocal.size))
                {
                    boxWorld = Physics.WorldBox(transform, local);
                    boxStamp = stamp;
                    boxLocal = local;
                }
                return boxWorld;
            }
        }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            if (!Physics.Hit(bounds, ray.origin, ray.direction, maxDistance, out t)) return false;
            hitInfo = new RaycastHit { collider = this, distance = t, point = ray.origin + ray.direction * t };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>As in Unity, a box added to an object with a mesh takes the mesh's bounds.</summary>
        internal override void OnAdded()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                center = filter.sharedMesh.bounds.center;
                size = filter.sharedMesh.bounds.size;
            }
        }
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBox() { return sharedMesh == null ? new Bounds() : sharedMesh.bounds; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static List<Collider> colliders = new List<Collider>();
        static List<Rigidbody> bodies = new List<Rigidbody>();
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        static Dictionary<Collider, Bounds> lastBoxes = new Dictionary<Collider, Bounds>();
        const float Eps = 1e-3f;

        internal static void Reset() { colliders.Clear(); bodies.Clear(); ignored.Clear(); contacts.Clear(); lastBoxes.Clear(); }
        internal static void Register(Component c)
        {
            if (c is Collider) colliders.Add((Collider)c);
            if (c is Rigidbody) bodies.Add((Rigidbody)c);
        }
        internal static void Unregister(Component c)
        {
            if (c is Collider) colliders.Remove((Collider)c);
            if (c is Rigidbody) bodies.Remove((Rigidbody)c);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        /// <summary>The world axis-aligned box around a local box: centre through the transform, extents through its absolute matrix.</summary>
        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Vector3 x = t.TransformVector(Vector3.right), y = t.TransformVector(Vector3.up), z = t.TransformVector(Vector3.forward);
            Vector3 e = local.extents;
            Vector3 size = new Vector3(
                Math.Abs(x.x) * e.x + Math.Abs(y.x) * e.y + Math.Abs(z.x) * e.z,
                Math.Abs(x.y) * e.x + Math.Abs(y.y) * e.y + Math.Abs(z.y) * e.z,
                Math.Abs(x.z) * e.x + Math.Abs(y.z) * e.y + Math.Abs(z.z) * e.z) * 2f;
            return new Bounds(t.TransformPoint(local.center), size);
        }

        static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>Slab test; a box the ray starts inside is not hit, as in Unity.</summary>
        internal static bool Hit(Bounds b, Vector3 origin, Vector3 dir, float maxDistance, out float t)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < -1e-4f || near > maxDistance) return false;
            t = Math.Max(near, 0f);
            return true;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in colliders)
            {
                float t;
                if (Live(c) && Hit(c.bounds, origin, dir, maxDistance, out t))
                    hits.Add(new RaycastHit { collider = c, distance = t, point = origin + dir * t });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return Cast(origin, direction, maxDistance).ToArray();
        }

        static bool Overlap(Bounds a, Bounds b, float eps)
        {
            return a.min.x <= b.max.x + eps && a.max.x >= b.min.x - eps && a.min.y <= b.max.y + eps && a.max.y >= b.min.y - eps
                && a.min.z <= b.max.z + eps && a.max.z >= b.min.z - eps;
        }

        /// <summary>One fixed step: bodies move and fall, then contacts are reported.</summary>
        internal static void Step()
        {
            List<Collider> live = colliders.Where(Live).ToList();
            Dictionary<Collider, Bounds> boxes = live.ToDictionary(c => c, c => c.bounds);
            foreach (Rigidbody body in bodies.ToList())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy || body.isKinematic) continue;
                Vector3 v = body.velocity;
                bool freezeY = (body.constraints & RigidbodyConstraints.FreezePositionY) != 0;
                if (freezeY) v.y = 0;
                else if (body.useGravity) v += gravity * Time.fixedDeltaTime;
                Vector3 move = v * Time.fixedDeltaTime;
                if (move.y < 0)
                {
                    foreach (Collider own in body.GetComponents<Collider>().Where(c => Live(c) && !c.isTrigger))
                    {
                        Bounds ob = own.bounds;
                        foreach (Collider other in live)
                        {
                            if (other.isTrigger || other.gameObject == body.gameObject || ignored.Contains((body.gameObject.layer, other.gameObject.layer))) continue;
                            Bounds s = boxes[other];
                            bool above = ob.min.x < s.max.x - Eps && ob.max.x > s.min.x + Eps && ob.min.z < s.max.z - Eps && ob.max.z > s.min.z + Eps;
                            if (above && s.max.y <= ob.min.y + Eps && s.max.y >= ob.min.y + move.y)
                            {
                                move.y = s.max.y - ob.min.y;
                                v.y = 0;
                            }
                        }
                    }
                }
                body.velocity = v;
                if (move != Vector3.zero)
                {
                    body.transform.position += move;
                    foreach (Collider own in body.GetComponents<Collider>().Where(Live)) boxes[own] = own.bounds;
                }
                PutBack(body, live, boxes);
            }
            lastBoxes = boxes;

            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            foreach (Rigidbody body in bodies.ToList())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy) continue;
                foreach (Collider own in body.GetComponents<Collider>().Where(Live))
                {
                    Bounds ob = own.bounds;
                    foreach (Collider other in live)
                    {
                        if (other.gameObject == own.gameObject || ignored.Contains((own.gameObject.layer, other.gameObject.layer))) continue;
                        if (!Overlap(ob, boxes[other], Eps)) continue;
                        var key = own.serial < other.serial ? (own, other) : (other, own);
                        now[key] = own.isTrigger || other.isTrigger;
                    }
                }
            }
            foreach (var pair in now)
            {
                bool known = contacts.ContainsKey(pair.Key);
                if (pair.Value)
                {
                    if (!known) Both(pair.Key, "OnTriggerEnter", true);
                }
                else Both(pair.Key, known ? "OnCollisionStay" : "OnCollisionEnter", false);
            }
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key) && !pair.Value) Both(pair.Key, "OnCollisionExit", false);
            contacts = now;
        }

        /// <summary>
        /// A solid box of the body that moved since the last step into another solid box, beside it then, goes back
        /// along x or z to touch the face it crossed; only what it moved in is undone, so what grew around it stays.
        /// </summary>
        static void PutBack(Rigidbody body, List<Collider> live, Dictionary<Collider, Bounds> boxes)
        {
            foreach (Collider own in body.GetComponents<Collider>().Where(c => Live(c) && !c.isTrigger))
            {
                Bounds was;
                if (!lastBoxes.TryGetValue(own, out was)) continue;
                foreach (Collider other in live)
                {
                    if (other.isTrigger || other == own || ignored.Contains((own.gameObject.layer, other.gameObject.layer))) continue;
                    Bounds now = boxes[own], s = boxes[other], otherWas;
                    if (!lastBoxes.TryGetValue(other, out otherWas)) otherWas = s;
                    if (!Overlap(now, s, -Eps) || was.min.y >= otherWas.max.y - Eps || was.max.y <= otherWas.min.y + Eps) continue;
                    if (other.attachedRigidbody == body) continue;
                    Vector3 moved = now.center - was.center;
                    float x = Back(was.min.x, was.max.x, otherWas.min.x, otherWas.max.x, now.min.x, now.max.x, s.min.x, s.max.x, moved.x);
                    float z = Back(was.min.z, was.max.z, otherWas.min.z, otherWas.max.z, now.min.z, now.max.z, s.min.z, s.max.z, moved.z);
                    if (x == 0 && z == 0) continue;
                    body.transform.position += x != 0 && (z == 0 || Math.Abs(x) <= Math.Abs(z)) ? new Vector3(x, 0, 0) : new Vector3(0, 0, z);
                    foreach (Collider c in body.GetComponents<Collider>().Where(Live)) boxes[c] = c.bounds;
                }
            }
        }

        /// <summary>Along one axis: how far back a box goes to touch the face it crossed, at most what it moved; 0 if it crossed none.</summary>
        static float Back(float wasMin, float wasMax, float otherWasMin, float otherWasMax, float min, float max, float otherMin, float otherMax, float moved)
        {
            if (wasMax <= otherWasMin + Eps && max > otherMin + Eps) return -Math.Min(max - otherMin, Math.Max(moved, 0f));
            if (wasMin >= otherWasMax - Eps && min < otherMax - Eps) return Math.Min(otherMax - min, Math.Max(-moved, 0f));
            return 0f;
        }

        static void Both((Collider, Collider) pair, string message, bool trigger)
        {
            Send(pair.Item1, pair.Item2, message, trigger);
            Send(pair.Item2, pair.Item1, message, trigger);
        }

        static void Send(Collider to, Collider other, string message, bool trigger)
        {
            if (to.destroyed || other.destroyed) return;
            object arg = trigger ? (object)other : new Collision { collider = other };
            Host.SendToObject(to.gameObject, message, arg);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) Host.SendToObject(body.gameObject, message, arg);
        }
    }
}
