// Stand-in for the Unity engine's player loop (not a Unity API): wakes, enables, starts, updates
// and destroys components in Unity's order, runs coroutines, copies objects for Instantiate and
// keeps prefab templates outside the scene. The host drives it frame by frame with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Behaviour> _toStart = new List<Behaviour>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<(Object obj, float at)> _timedDestroys = new List<(Object, float)>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static int _loading;

        internal static Scene ActiveScene;
        internal static bool Loading => _loading > 0;

        /// <summary>Exceptions thrown by the scripts' messages, logged and passed over as Unity does.</summary>
        public static int Errors { get; private set; }

        /// <summary>A template outside the scene: no messages, not found; Instantiate makes live copies.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, (Scene)null);

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            RunStarts();
            // FixedUpdate is sent exactly once per Step, with the same scaled delta as Update.
            // Unity instead runs it at a fixed timestep, zero or more times a frame.
            foreach (var b in LiveBehaviours()) Send(b, "FixedUpdate");
            // Bodies only move by their velocity, with no gravity, collisions or triggers, unlike
            // Unity's 2D physics. This movement also happens once per Step rather than once per
            // fixed timestep.
            foreach (var body in FindAll<Rigidbody2D>(false))
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            foreach (var b in LiveBehaviours()) if (b._started) Send(b, "Update");
            RunCoroutines();
            foreach (var b in LiveBehaviours()) if (b._started) Send(b, "LateUpdate");
            foreach (var (obj, at) in _timedDestroys.Where(d => d.at <= Time.time).ToList())
            {
                _timedDestroys.Remove((obj, at));
                _toDestroy.Add(obj);
            }
            FlushDestroys();
            SceneManager.ActivatePending();
        }

        /// <summary>Ends the current frame: destroys what was destroyed during it.</summary>
        private static void FlushDestroys()
        {
            while (_toDestroy.Count > 0)
            {
                var obj = _toDestroy[0];
                _toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            if (t > 0f) _timedDestroys.Add((obj, Time.time + t));
            else if (!_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                var nodes = Subtree(go).ToList();
                if (go.Scene != null && go.activeInHierarchy)
                    foreach (var b in nodes.Where(n => n.activeInHierarchy).SelectMany(n => n._components.OfType<Behaviour>()).ToList())
                        Disable(b);
                foreach (var c in nodes.SelectMany(n => n._components).Where(c => c._awoken).ToList()) Send(c, "OnDestroy");
                if (go.transform.parent is null) go.Scene?._roots.Remove(go);
                else go.transform.parent._children.Remove(go.transform);
                foreach (var n in nodes)
                {
                    n._destroyed = true;
                    foreach (var c in n._components) c._destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b._live) Disable(b);
                if (c._awoken) Send(c, "OnDestroy");
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform._children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        internal static IEnumerable<GameObject> SceneObjects(Scene scene)
            => scene is null ? Enumerable.Empty<GameObject>() : scene._roots.ToList().SelectMany(Subtree);

        internal static List<T> FindAll<T>(bool includeInactive) where T : Object
            => SceneObjects(ActiveScene).Where(g => !g._destroyed && (includeInactive || g.activeInHierarchy))
                .SelectMany(g => g._components.OfType<T>()).Where(c => !c._destroyed).ToList();

        private static List<Behaviour> LiveBehaviours()
            => SceneObjects(ActiveScene).Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Behaviour>()).Where(b => b._live).ToList();

        // ---- waking, enabling, starting -------------------------------------------------------

        internal static void Wake(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b._destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b._live) return;
            b._live = true;
            Send(b, "OnEnable");
            if (!b._started && !_toStart.Contains(b)) _toStart.Add(b);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b._live) return;
            b._live = false;
            Send(b, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (Loading || go.Scene is null || go._destroyed || wasActive == go.activeInHierarchy) return;
            var nodes = Subtree(go).Where(n => n.activeSelf || n == go).ToList();
            if (go.activeInHierarchy) WakeAll(nodes);
            else foreach (var b in nodes.SelectMany(n => n._components.OfType<Behaviour>()).ToList()) Disable(b);
        }

        private static void WakeAll(IEnumerable<GameObject> nodes)
        {
            foreach (var n in nodes.ToList())
                foreach (var c in n._components.ToList())
                    if (!c._destroyed && n.activeInHierarchy) Wake(c);
        }

        internal static void RunStarts()
        {
            while (_toStart.Count > 0)
            {
                var b = _toStart[0];
                _toStart.RemoveAt(0);
                if (b._started || b._destroyed || !b._live) continue;
                b._started = true;
                Send(b, "Start");
            }
        }

        /// <summary>Builds a scene with messages held back, then wakes it as a scene load does.</summary>
        internal static void LoadScene(Scene scene, Action build)
        {
            var old = ActiveScene;
            if (old != null)
            {
                foreach (var root in old._roots.ToList()) DestroyNow(root);
            }
            _toStart.Clear();
            _coroutines.Clear();
            _timedDestroys.Clear();
            _toDestroy.Clear();
            ActiveScene = scene;
            // Time scale goes back to 1 on every load here, unlike Unity, where Time.timeScale
            // keeps its value across scene loads.
            Time.timeScale = 1f;
            _loading++;
            try { build(); }
            finally { _loading--; }
            WakeAll(SceneObjects(scene).Where(g => g.activeInHierarchy));
        }

        // ---- messages ------------------------------------------------------------------------

        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[key] = method;
            }
            if (method == null) return;
            // A message method that returns an IEnumerator, such as IEnumerator Start, is invoked
            // and its enumerator dropped, so its body never runs. Unity runs an IEnumerator Start
            // as a coroutine.
            try { method.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors++;
            Debug.LogException(e);
        }

        // ---- coroutines ----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _routine = routine };
            if (Advance(co)) _coroutines.Add(co);
            return co;
        }

        private static bool Advance(Coroutine co)
        {
            try { return co._routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        private static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { _coroutines.Remove(co); continue; }
                // Only a pending AsyncOperation holds a coroutine back. Any other yielded value,
                // such as a WaitForSeconds, resumes it on the next frame, whereas in Unity
                // WaitForSeconds waits out its time.
                if (co._routine.Current is AsyncOperation op && !op.isDone) continue;
                if (!Advance(co)) _coroutines.Remove(co);
            }
        }

        // ---- Instantiate ---------------------------------------------------------------------

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Vector3? position) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source is null)
            {
                var copy = (T)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            _loading++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                clone._scene = ActiveScene;
                var localPosition = source.transform.localPosition;
                var worldPosition = source.transform.position;
                if (parent is null) ActiveScene._roots.Add(clone);
                else clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                else if (parent != null && worldPositionStays) clone.transform.position = worldPosition;
                else clone.transform.localPosition = parent is null ? worldPosition : localPosition;
                foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
            }
            finally { _loading--; }
            if (clone.activeInHierarchy) WakeAll(Subtree(clone).Where(n => n.activeInHierarchy));
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Scene)null, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (var c in source._components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform._children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.AttachTo(copy.transform);
            }
            return copy;
        }

        /// <summary>Copies what Unity serializes (public and [SerializeField] fields; every field of a
        /// stand-in but [NonSerialized] ones), pointing references inside the copy at the copy.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform) return;
            for (var t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                // Delegate and dictionary fields are carried over to the copy, with delegate
                // targets moved onto the copy. Unity serializes neither, so an instantiated copy
                // there does not receive them.
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target is Object target && map.TryGetValue(target, out var t) ? Delegate.CreateDelegate(x.GetType(), t, x.Method) : x).ToArray());
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case Events.UnityEvent e:
                    return e.Copy(x => (Events.UnityAction)CopyValue(x, map));
                case IDictionary dict:
                    var copy = (IDictionary)Activator.CreateInstance(dict.GetType());
                    foreach (DictionaryEntry entry in dict) copy[entry.Key] = CopyValue(entry.Value, map);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
                default: return value;
            }
        }
    }
}
