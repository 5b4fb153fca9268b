// Stand-in for Unity's object model (UnityEngine): objects, game objects, components and transforms.
// Engine.cs runs their messages; this file keeps the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be cloned here; a component throws an invalid cast, unlike Unity,
        /// which clones the component's GameObject and returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)(Object)Engine.Clone((GameObject)(Object)original, (position, rotation));

        public static void Destroy(Object o)
        {
            // Destroying a component throws an invalid cast here, unlike Unity, which removes just
            // that component.
            if (o) Engine.doomed.Add((GameObject)o);
        }
        /// <summary>
        /// A component passed here throws an invalid cast, unlike Unity, which keeps the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
        public static T[] FindObjectsOfType<T>() => Engine.Alive().OfType<T>().ToArray();
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, kept;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.InScene);
        public bool CompareTag(string t) => tag == t;

        internal T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = Add(new T());
            // As Unity's serializer does, serialized lists and events start empty rather than null.
            foreach (var f in typeof(T).GetFields(Engine.AnyMember))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) == null
                    && (f.FieldType == typeof(UnityEvent) || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.RefreshTree(this);
        }

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        /// <summary>
        /// Matches the whole name only, unlike Unity, which also takes a path such as parent/child.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from the single-object
        /// finders, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        internal bool awake, on, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, unlike Unity, whose StartCoroutine gives a Coroutine that can be
        /// yielded on or passed to StopCoroutine; as in Unity, the body runs at once up to its
        /// first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });

        public void StartCoroutine(string methodName, object value = null)
        {
            var m = GetType().GetMethod(methodName, Engine.AnyMember);
            StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTr;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }

        public Vector3 position
        {
            get => parentTr == null ? localPosition : parentTr.TransformPoint(localPosition);
            set => localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTr == null ? localRot : parentTr.rotation * localRot;
            set => localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }

        public Vector3 right => rotation * Vector3.right;
        internal Vector3 lossyScale => parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale);

        // Setting the parent keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => parentTr;
            set
            {
                var (p, r) = (position, rotation);
                parentTr?.children.Remove(this);
                parentTr = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Engine.RefreshTree(gameObject);
            }
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRot * Vector3.Scale(localScale, p);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(localRot) * ((parentTr == null ? p : parentTr.InverseTransformPoint(p)) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void Rotate(Vector3 eulers, Space space = Space.Self)
        {
            if (space == Space.Self) localRotation = localRot * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
