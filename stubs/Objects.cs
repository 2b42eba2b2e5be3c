// Stand-in for Unity's object model (Object, GameObject, Component, Transform, RectTransform, Behaviour,
// MonoBehaviour): plain classes holding the hierarchy, with Unity's null semantics for destroyed objects.
// Not Unity; written from the game's calls. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Marks a stand-in field that Instantiate does not copy (structure the cloner builds itself).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class NotCopiedAttribute : Attribute { }

    public class Object
    {
        [NotCopied] internal bool destroyed;
        [NotCopied] internal long serial = ++lastSerial;
        static long lastSerial;
        public string name;

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
        public override int GetHashCode() { return serial.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Copies a non-GameObject asset (Material, Texture2D ...); GameObjects override with a hierarchy clone.</summary>
        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject) return Cloner.Instantiate((GameObject)(Object)original, null, null) as T;
            if (original is Component)
                return Cloner.Instantiate(((Component)(Object)original).gameObject, null, null).GetComponent(original.GetType()) as T;
            Object copy = original.CloneObject();
            copy.serial = ++lastSerial;
            copy.destroyed = false;
            return (T)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is GameObject) return Cloner.Instantiate((GameObject)(Object)original, position, rotation) as T;
            // For a Component, the position and rotation are ignored in this stub, whereas Unity
            // places the cloned GameObject at them.
            return Instantiate(original);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Host.destroys.Add(new Host.Pending(Time.time + t, obj));
        }

        /// <summary>The newest live, active object of the type.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            for (int i = Host.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Host.objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T) return go as T;
            }
            Component best = null;
            foreach (GameObject go in Host.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T && (best == null || c.serial > best.serial)) best = c;
            }
            return best as T;
        }
    }

    public sealed class GameObject : Object
    {
        [NotCopied] internal List<Component> components = new List<Component>();
        [NotCopied] internal bool isTemplate;
        [NotCopied] internal bool live;
        internal bool active = true;
        [NotCopied] public Transform transform;
        /// <summary>
        /// Any string is accepted and compared as is in this stub, whereas Unity throws when
        /// assigned a tag that is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isTemplate = Host.buildingTemplate;
            Attach(new Transform());
            if (!isTemplate && !Cloner.cloning) Host.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy && live) Host.AwakeTree(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform)
            {
                Transform old = transform;
                transform = (Transform)c;
                if (old != null)
                {
                    transform.CopyPlacement(old);
                    components[components.IndexOf(old)] = c;
                    return;
                }
            }
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            if (live)
            {
                Host.RegisterComponent(c);
                if (activeInHierarchy) Host.AwakeComponent(c);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive children are searched too, and so is this object when it is inactive; Unity's
        /// parameterless GetComponentsInChildren and GetComponentInChildren skip components on
        /// inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }
        /// <summary>
        /// Inactive parents are searched too, whereas Unity's parameterless GetComponentInParent
        /// skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal override Object CloneObject() { return Cloner.Instantiate(this, null, null); }
        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        [NotCopied] public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal virtual void OnAdded() { }

        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public override string ToString() { return (gameObject == null ? "?" : gameObject.name) + " (" + GetType().Name + ")"; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: setting it calls no OnEnable or OnDisable, as Unity does for
        /// a MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NotCopied] internal bool awoken;
        [NotCopied] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Pending(Time.time + time, this, methodName));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        [NotCopied] internal Transform parentT;
        [NotCopied] internal List<Transform> children = new List<Transform>();
        /// <summary>Raised on every change of placement, so world boxes can be kept until something moves.</summary>
        [NotCopied] internal long stamp;
        static long lastStamp;
        internal void Touch() { stamp = ++lastStamp; }
        internal long WorldStamp() { return parentT == null ? stamp : Math.Max(stamp, parentT.WorldStamp()); }

        internal void CopyPlacement(Transform old)
        {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            parentT = old.parentT; children = old.children;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            foreach (Transform c in children) c.parentT = this;
            Touch();
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; Touch(); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Touch(); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; Touch(); } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); Touch(); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; Touch(); }
        }
        public Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child by name, inactive ones too.</summary>
        public Transform FindChild(string childName)
        {
            foreach (Transform c in children) if (c.gameObject.name == childName) return c;
            return null;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scl = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (parentT != null) parentT.children.Add(this);
            Touch();
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            if (!wasActive && gameObject.activeInHierarchy && gameObject.live) Host.AwakeTree(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
            return new Vector3(Div0(v.x, localScl.x), Div0(v.y, localScl.y), Div0(v.z, localScl.z));
        }
        static float Div0(float a, float b) { return b == 0 ? 0 : a / b; }
        /// <summary>A local vector to world space, with rotation and scale but not position.</summary>
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 local = localRot * Vector3.Scale(localScl, v);
            return parentT == null ? local : parentT.TransformVector(local);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void Rotate(float x, float y, float z) { localRotation = localRot * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRot * Quaternion.AngleAxis(angle, axis); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rectangle is always centred on the origin, as for a pivot of (0.5, 0.5), because no
        /// pivot or anchors are kept; Unity derives it from both.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Only sizeDelta is set in this stub, which matches Unity only when the anchors meet
            // at one point; with stretched anchors, Unity works sizeDelta out from the parent's
            // size.
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }
}
