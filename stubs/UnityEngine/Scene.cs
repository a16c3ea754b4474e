// Stand-in for the Unity engine (not the engine itself): the scene the host runs. It wakes components
// (Awake, OnEnable), starts them before their first Update, sends messages by name whatever their
// access, runs coroutines and Invoke, destroys at the end of the frame, and copies objects for
// Instantiate the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        internal static IEnumerable<Component> ActiveComponents() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed).ToArray();

        static IEnumerable<GameObject> Hierarchy(GameObject go) =>
            new[] { go }.Concat(go.transform.Children().SelectMany(t => Hierarchy(t.gameObject)));

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null, false);
            }
            RefreshEnabled(c);
        }

        internal static void RefreshEnabled(Component c)
        {
            bool live = c.awoken && c.IsEnabled && !c.destroyed && c.gameObject.activeInHierarchy;
            if (live == c.live) return;
            c.live = live;
            Call(c, live ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void ActivationChanged(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchy) Wake(c);
                    else
                    {
                        RefreshEnabled(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
        }

        static MethodInfo Find(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo[] candidates = Array.Empty<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && candidates.Length == 0; t = t.BaseType)
            {
                candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
            }
            found = candidates.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            return methods[(type, name)] = found;
        }

        /// <summary>
        /// Calls a message on a script; a method without a parameter still receives the message. A
        /// method that returns IEnumerator runs as a coroutine. Returns whether the script has it.
        /// </summary>
        internal static bool Call(Component c, string name, object arg, bool hasArg)
        {
            if (!(c is MonoBehaviour mb)) return false;
            MethodInfo m = Find(c.GetType(), name, hasArg);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
                return true;
            }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, bool upwards)
        {
            int receivers = 0;
            for (Transform t = go.transform; t != null; t = upwards ? t.parent : null)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (Call(c, name, value, hasArg)) receivers++;
                }
            }
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        /// <summary>
        /// Sends a message to every script in the scene, as a plug-in does with its callbacks.
        /// </summary>
        internal static void Broadcast(string name, object value, bool hasArg)
        {
            foreach (Component c in ActiveComponents()) Call(c, name, value, hasArg);
        }

        static void Run(string message, Action beforeEach = null)
        {
            foreach (Component c in ActiveComponents())
            {
                if (c.live && c.started && !c.destroyed)
                {
                    beforeEach?.Invoke();
                    Call(c, message, null, false);
                }
            }
        }

        static void RunStarts()
        {
            foreach (Component c in ActiveComponents())
            {
                if (c.live && !c.started)
                {
                    c.started = true;
                    Call(c, "Start", null, false);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            co.Step();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(co => ReferenceEquals(co.owner, owner))) co.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.now + time));

        internal static void ScheduleDestroy(Object target, float t)
        {
            if (!ReferenceEquals(target, null)) destroys.Add((target, Time.now + t));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.live)
            {
                c.live = false;
                Call(c, "OnDisable", null, false);
            }
            if (c.awoken) Call(c, "OnDestroy", null, false);
            c.destroyed = true;
            if (c is MonoBehaviour mb) StopCoroutines(mb);
        }

        /// <summary>
        /// Destroys the scene's objects (and the prefabs too when all is set) and what runs on them.
        /// </summary>
        internal static void Clear(bool all)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && (all || !g.asset)).ToArray()) DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Physics.contacts.Clear();
            fixedTime = 0f;
        }

        internal static void RunFrame(float dt)
        {
            Time.Advance(dt);
            float frameDelta = Time.deltaTime;
            RunStarts();
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Run("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            // No LateUpdate pass is run in this stub, whereas Unity calls LateUpdate on every
            // enabled script after Update and after the coroutines that resume following it.
            Run("Update");

            foreach (var invoke in invokes.Where(i => i.time <= Time.now).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.owner) Call(invoke.owner, invoke.method, null, false);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.owner && co.owner.gameObject.activeInHierarchy && co.Ready()) co.Step();
            }
            coroutines.RemoveAll(co => co.done || !co.owner);

            GUI.BeginPass();
            // OnGUI is called once per frame here, whereas Unity calls it several times a frame,
            // once for each GUI event such as layout, repaint and each input event.
            Run("OnGUI", GUI.ResetState);
            GUI.EndPass();

            foreach (var d in destroys.Where(d => d.time <= Time.now).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            Application.FinishLoading();
            Input.EndFrame();
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyHierarchy(source, map, pairs);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var pair in pairs)
            {
                Serializer.Copy(pair.from, pair.to, map);
                if (pair.from is Behaviour behaviour) ((Behaviour)pair.to).enabled = behaviour.enabled;
            }
            copy.asset = false;
            if (copy.activeInHierarchy) ActivationChanged(copy);
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, asset = true };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in source.transform.Children())
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map, pairs);
                childCopy.transform.parent = copy.transform;
                childCopy.asset = false;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            copy.transform.localScale = source.transform.localScale;
            return copy;
        }
    }

    /// <summary>
    /// What Unity's serializer does to a script's fields: public fields (and [SerializeField] ones)
    /// of strings, arrays, lists and [Serializable] classes are never null, and Instantiate copies
    /// them by value, pointing references inside the copied hierarchy at the copies.
    /// </summary>
    internal static class Serializer
    {
        static bool BuiltIn(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (all || BuiltIn(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (Serializable(t))
                {
                    object value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static bool Serializable(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), false)) f.SetValue(to, Value(f.GetValue(from), map));
        }

        static object Value(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Value(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Value(item, map));
                    return listCopy;
                default:
                    // A value of any other type, such as a dictionary or an interface, is handed
                    // to the copy as the same reference. Unity's serializer does not serialize
                    // such fields, so a Unity copy keeps whatever its own constructor set.
                    if (!Serializable(value.GetType())) return value;
                    object instance = Activator.CreateInstance(value.GetType());
                    Copy(value, instance, map);
                    return instance;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int frame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case AsyncOperation operation: return operation.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                // Any other yielded value waits for the next frame and for any WaitForSeconds time
                // to pass. In Unity, a WaitForEndOfFrame resumes later in the same frame and a
                // WaitForFixedUpdate resumes after the next physics step.
                default: return Time.frameCount > frame && Time.now >= until;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs inside it first.
        /// </summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = top.Current;
                frame = Time.frameCount;
                until = waitingFor is WaitForSeconds wait ? Time.now + wait.seconds : 0d;
                return;
            }
        }
    }
}
