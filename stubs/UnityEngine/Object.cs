// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Instantiate cloning whole hierarchies and
// deferred Destroy. Written from the game's calls; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool isDestroyed;
        internal virtual bool destroyed => isDestroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Clones a GameObject's whole hierarchy to the scene root; see Engine.Clone.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The cast means only a GameObject can be cloned here, and passing a component throws
            // InvalidCastException. The engine instead clones the component's object and returns
            // the matching copied component.
            GameObject clone = Engine.Clone((GameObject)(Object)original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.ActivateIfLive(clone);
            return (T)(Object)clone;
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored here, so destroying a component leaves it
            // attached, while the engine removes that component.
            if (obj is GameObject go) Engine.pendingDestroy.Add(go);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        [NonSerialized] internal bool activeField = true;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] public readonly Transform transform;

        public GameObject(string name) : this(name, new Transform()) { }

        /// <summary>Naming RectTransform among the components makes it this object's transform.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform())
        {
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            Attach(t);
            Engine.roots.Add(this);
        }

        internal void Attach(Component c) { c.gameObjectField = this; components.Add(c); }

        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeField) return;
            bool was = activeInHierarchy;
            activeField = value;
            if (!was && activeInHierarchy) Engine.ActivateIfLive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.started && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            // Inactive objects are searched as well here, whereas the engine's parameterless
            // GetComponentsInChildren skips inactive ones.
            foreach (GameObject go in transform.Hierarchy()) found.AddRange(go.components.OfType<T>());
            return found.ToArray();
        }

        /// <summary>
        /// Any tag string is accepted here and an unmatched one gives null, while the engine throws
        /// for a tag that is not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.ActiveObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectField;
        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool destroyed => isDestroyed || gameObjectField == null || gameObjectField.isDestroyed;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                bool was = enabledField;
                enabledField = value;
                if (!was && value && this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy)
                    Engine.Send(b, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] public Vector3 localPosition;
        [NonSerialized] public Quaternion localRotation = Quaternion.identity;
        [NonSerialized] public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent { get => parentField; set => SetParent(value, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!was && gameObject.activeInHierarchy) Engine.ActivateIfLive(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>This object and every object below it, parents first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
                foreach (GameObject go in child.Hierarchy()) yield return go;
        }
    }

    public class RectTransform : Transform
    {
        [NonSerialized] public Vector2 sizeDelta;
        [NonSerialized] public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// With no anchors, sizeDelta is taken as the full size, which the engine does only when
        /// all anchors sit at one point.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal bool waitsForFixedUpdate;
        internal int lastFrame;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
