// Stand-in for the Unity engine (not the engine itself): objects, GameObjects, components and
// transforms, with Unity's null rules for destroyed objects. Lifecycle, messages and the frame loop
// are in Scene.cs; the host drives them through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Scene.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Scene.ScheduleDestroy(obj, t);

        public static T Instantiate<T>(T original) where T : Object => Scene.Clone(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Scene.Clone(original);
            Transform t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Components of active GameObjects in the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Scene.ActiveComponents().OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// A prefab: kept out of the scene (never woken, updated or found) until it is instantiated.
        /// </summary>
        internal bool asset;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Scene.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Scene.ActivationChanged(this);
        }

        /// <summary>
        /// Any string is compared as given in this stub, whereas Unity reports an error when the
        /// tag is not one defined in the project's tag list.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Serializer.FillDefaults(c);
            components.Add(c);
            if (activeInHierarchy) Scene.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public Component GetComponentInChildren(Type type) =>
            activeInHierarchy ? GetComponent(type) ?? transform.Children().Select(t => t.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null) : null;

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0] :
            GetComponents<T>().Concat(transform.Children().SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

        public void SendMessage(string methodName) => Scene.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, object value) => Scene.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Scene.SendMessage(this, methodName, value, true, options, false);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => Scene.SendMessage(this, methodName, value, true, options, true);

        /// <summary>
        /// The first active GameObject with that name.
        /// </summary>
        public static GameObject Find(string name) => Scene.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// An unknown tag here just finds nothing and gives null, unlike Unity, which throws for a
        /// tag not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Scene.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// A box of size 1 with a mesh (the eight corners), a renderer and a box collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every PrimitiveType gets the same unit box mesh and a BoxCollider in this stub.
            // Unity instead builds a sphere, capsule, cylinder, plane or quad mesh, and gives
            // spheres a SphereCollider, capsules and cylinders a CapsuleCollider, and planes and
            // quads a MeshCollider.
            GameObject go = new GameObject(type.ToString());
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            }
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = corners };
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        /// <summary>
        /// OnEnable was sent and OnDisable not since.
        /// </summary>
        internal bool live;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        internal virtual bool IsEnabled => true;

        public bool CompareTag(string t) => gameObject.tag == t;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => gameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Scene.RefreshEnabled(this);
            }
        }

        internal override bool IsEnabled => isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Scene.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Scene.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);
        /// <summary>
        /// Read-only in this stub, whereas Unity's forward also has a setter that turns the
        /// transform to face the given direction.
        /// </summary>
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => parentValue;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScaleValue = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                if (wasActive != gameObject.activeInHierarchy) Scene.ActivationChanged(gameObject);
            }
        }

        public Transform root => parentValue == null ? this : parentValue.root;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched, by exact name. Unity's Transform.Find also follows a
        /// path of names separated by slashes down through several levels.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform FindChild(string n) => Find(n);
        internal Transform[] Children() => children.ToArray();
        public IEnumerator GetEnumerator() => Children().GetEnumerator();

        public void DetachChildren()
        {
            foreach (Transform child in Children()) child.parent = null;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue;
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(v.x / localScaleValue.x, v.y / localScaleValue.y, v.z / localScaleValue.z);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists in this stub. Unity's RequireComponent also takes
        /// two or three types, filling m_Type1 and m_Type2, which AddComponent then adds as well.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class HideInInspector : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
