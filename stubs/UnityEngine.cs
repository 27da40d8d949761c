// Stand-in for the Unity engine (namespace UnityEngine): objects, components, messages, coroutines
// and the frame clock that the host drives through Engine. Nothing is rendered or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsAlive() { return !destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.IsAlive();
            bool bNull = b is null || !b.IsAlive();
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only the name; Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        // Clones the whole hierarchy; references inside the original point at the clone's parts.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Clone(source, parent, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    // Copies every field declared below Component, private ones too; Unity copies
                    // only serialized fields. Arrays of Object are copied with their elements
                    // remapped, but other reference values such as lists stay shared between
                    // original and clone, where Unity gives the clone its own copy.
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
            }
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (clone.activeInHierarchy) Engine.Wake(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()), false);
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object[] array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once and calls neither OnDisable nor OnDestroy; Unity waits until
            // the end of the frame and sends both.
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                Engine.Kill(go);
                Engine.objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the root of a child's hierarchy; Unity only warns for an object that is not a
            // root and keeps nothing.
            Transform t = (target as GameObject ?? (target as Component).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform(), false);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable here, unlike Unity.
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T(), true); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Matches the plain name only; Unity's Find also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy); }

        internal Component Attach(Component c, bool wake)
        {
            c.gameObject = this;
            components.Add(c);
            if (wake && activeInHierarchy) Engine.Wake(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool IsAlive() { return !destroyed && gameObject.IsAlive(); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // Active objects only, in hierarchy order.
        public T[] GetComponentsInChildren<T>() { return Engine.Tree(gameObject).SelectMany(go => go.components.OfType<T>()).ToArray(); }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            foreach (GameObject go in Engine.Tree(gameObject)) Engine.Send(go, methodName, null);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Keeps localPosition, localRotation and localScale, so the world pose shifts with
                // the new parent; Unity's parent setter keeps the world pose.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        internal Vector3 lossyScale { get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                // Disabling sends no OnDisable here, unlike Unity.
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && awoken && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine r in Engine.routines.Where(r => ReferenceEquals(r.owner, this) && r.routine == routine)) r.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine r in Engine.routines.Where(r => ReferenceEquals(r.owner, this))) r.done = true;
        }

        public void Invoke(string methodName, float time) { Engine.invokes.Add((Engine.clock + time, this, methodName)); }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double wakeAt;
        internal bool endOfFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public enum SendMessageOptions { DontRequireReceiver }

    /// <summary>
    /// Stand-in only: what the Unity player does around the scripts. The host runs frames, passes
    /// input for one frame, reports physics contacts and sends application messages.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(double at, MonoBehaviour owner, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static double clock;
        static double fixedClock;
        static int frameCount;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>One frame of 1 / Application.targetFrameRate seconds (1/60 when unset), with this input.</summary>
        public static void Frame(KeyCode key = KeyCode.None, params Touch[] touches)
        {
            SceneManager.LoadPending();
            Input.key = key;
            Input.touches = touches;
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            clock += Time.deltaTime;
            frameCount++;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            for (; fixedClock + Time.fixedDeltaTime <= clock + 1e-6; fixedClock += Time.fixedDeltaTime)
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "FixedUpdate", null);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "Update", null);
            RunRoutines(false);
            foreach (var invoke in invokes.Where(i => i.at <= clock + 1e-6).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner.IsAlive()) Call(invoke.owner, invoke.method, null);
            }
            foreach (var post in later.Where(p => p.frame < frameCount).ToList())
            {
                later.Remove(post);
                post.action();
            }
            RunRoutines(true);
            routines.RemoveAll(r => r.done);
            Input.key = KeyCode.None;
            Input.touches = new Touch[0];
            SceneManager.LoadPending();
        }

        /// <summary>Frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (double end = clock + seconds - 1e-6; clock < end;) Frame();
        }

        /// <summary>Sends a message, such as OnApplicationFocus, to every active behaviour.</summary>
        public static void Send(string message, object argument)
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, message, argument);
        }

        /// <summary>
        /// A physics contact between two active objects with enabled colliders begins or ends: each
        /// gets OnTriggerEnter when either collider is a trigger, else OnCollisionEnter or Exit.
        /// </summary>
        public static bool Contact(GameObject a, GameObject b, bool begin)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return false;
            bool trigger = ca.isTrigger || cb.isTrigger;
            // Sends nothing when a trigger contact ends; Unity sends OnTriggerExit.
            if (trigger && !begin) return true;
            string message = trigger ? "OnTriggerEnter" : begin ? "OnCollisionEnter" : "OnCollisionExit";
            Send(a, message, trigger ? cb : (object)new Collision(cb));
            Send(b, message, trigger ? ca : (object)new Collision(ca));
            return true;
        }

        /// <summary>Registers a user layer name, such as "Ground".</summary>
        public static void AddLayer(int layer, string name) { LayerMask.names[layer] = name; }

        /// <summary>A fresh start: every object gone, clock, gravity and input reset.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(go => go.transform.parent is null).ToList()) Object.Destroy(go);
            routines.Clear();
            invokes.Clear();
            later.Clear();
            clock = fixedClock = 0;
            frameCount = 0;
            quit = false;
            Application.targetFrameRate = -1;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Input.key = KeyCode.None;
            Input.touches = new Touch[0];
            SceneManager.pending = null;
        }

        internal static void Later(Action action) { later.Add((frameCount, action)); }

        internal static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.transform.children) Kill(child.gameObject);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            if (root.activeInHierarchy)
            {
                list.Add(root);
                foreach (Transform child in root.transform.children.ToList()) list.AddRange(Tree(child.gameObject));
            }
            return list;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
        }

        internal static void Wake(GameObject go)
        {
            foreach (GameObject o in Tree(go))
                foreach (Component c in o.components.ToList()) Wake(c);
        }

        // Awake once, then OnEnable; during a scene load this waits until the scene is built.
        internal static void Wake(Component c)
        {
            if (loading || !c.IsAlive() || !(c is MonoBehaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && b.IsAlive()) Call(b, "OnEnable", null);
        }

        internal static void Send(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, message, argument);
        }

        // Finds the message by name on public or private methods, base classes included.
        internal static void Call(Component c, string name, object argument)
        {
            if (!c.IsAlive()) return;
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(c.GetType(), name)] = m;
            }
            if (m == null) return;
            try
            {
                // A message method that returns IEnumerator, such as a coroutine Start, has its
                // result dropped, so its body does not run; Unity starts it as a coroutine.
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Step(r);
            return r;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine r in routines.ToList())
            {
                if (r.done || r.endOfFrame != endOfFrame || (!endOfFrame && (r.frame >= frameCount || r.wakeAt > clock + 1e-6))) continue;
                if (r.owner.IsAlive() && r.owner.gameObject.activeInHierarchy) Step(r);
                else r.done = true;
            }
        }

        static void Step(Coroutine r)
        {
            try
            {
                r.done = !r.routine.MoveNext();
            }
            catch (Exception e)
            {
                r.done = true;
                Debug.LogError(e);
            }
            object current = r.done ? null : r.routine.Current;
            r.frame = frameCount;
            r.endOfFrame = current is WaitForEndOfFrame;
            // Any other yielded value, a Coroutine from StartCoroutine included, waits one frame;
            // Unity waits for a yielded coroutine to finish.
            r.wakeAt = current is WaitForSeconds wait ? clock + wait.seconds : 0;
        }
    }
}
