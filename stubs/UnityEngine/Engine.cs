// Stand-in for the Unity player loop: object messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy), coroutines, Invoke, deferred Destroy and Instantiate's cloning. The host drives it with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_sceneObjects = new();
        internal static readonly HashSet<GameObject> s_dontDestroy = new();
        private static readonly List<Coroutine> s_coroutines = new();
        private static readonly List<PendingInvoke> s_invokes = new();
        private static readonly List<(Object obj, float at)> s_destroyQueue = new();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new();

        /// <summary>The current execution context (the game's network session), captured for coroutines and invokes.</summary>
        public static Func<object> CaptureContext = () => null;
        public static Func<object, IDisposable> EnterContext = _ => null;
        /// <summary>The context an object's own messages run in.</summary>
        public static Func<GameObject, object> ContextOf = _ => null;

        private sealed class PendingInvoke
        {
            internal MonoBehaviour Target;
            internal string Method;
            internal float At;
            internal float Repeat;
            internal object Context;
        }

        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            for (int i = s_destroyQueue.Count - 1; i >= 0; i--)
            {
                if (s_destroyQueue[i].at > Time.time) continue;
                Object obj = s_destroyQueue[i].obj;
                s_destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started || !b.isActiveAndEnabled) continue;
                b.m_started = true;
                Send(b, "Start");
            }

            foreach (MonoBehaviour b in behaviours)
                if (b.m_started && b.isActiveAndEnabled) Send(b, "Update");

            RunInvokes();
            RunCoroutines();

            foreach (MonoBehaviour b in behaviours)
                if (b.m_started && b.isActiveAndEnabled) Send(b, "LateUpdate");

            FlushDestroyed();
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_sceneObjects.ToArray())
            {
                if (!Object.Alive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour mb && Object.Alive(mb) && mb.m_awoken) list.Add(mb);
            }

            return list;
        }

        /// <summary>Every live scene object (no assets), for the host and the game stand-in.</summary>
        public static List<GameObject> SceneObjects() => s_sceneObjects.FindAll(Object.Alive);

        internal static List<T> FindObjects<T>(bool includeAssets) where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in s_sceneObjects)
            {
                if (!Object.Alive(go)) continue;
                if (go is T g) result.Add(g);
                foreach (Component c in go.m_components)
                    if (c is T t && Object.Alive(c)) result.Add(t);
            }

            if (includeAssets)
            {
                foreach (AssetBundle bundle in AssetBundle.s_loaded)
                    foreach (Object asset in bundle.AllObjects())
                        if (asset is T t && Object.Alive(asset)) result.Add(t);
                foreach (Object asset in s_assets)
                    if (asset is T t && Object.Alive(asset)) result.Add(t);
            }

            return result;
        }

        internal static readonly List<Object> s_assets = new();

        /// <summary>Makes a prefab: an asset GameObject on which no message ever runs.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, true);
            s_assets.Add(go);
            return go;
        }


        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }

            s_methods[(type, name)] = found;
            return found;
        }

        private static object Call(MonoBehaviour b, string method)
        {
            MethodInfo m = FindMethod(b.GetType(), method);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }

            return null;
        }

        /// <summary>
        /// Any message that returns an IEnumerator is started as a coroutine here, Update and
        /// LateUpdate included, so such an Update starts a new coroutine every Step; Unity refuses
        /// Update and LateUpdate as coroutines and logs an error instead.
        /// </summary>
        private static void Send(MonoBehaviour b, string method)
        {
            if (FindMethod(b.GetType(), method) == null) return;
            using (EnterContext(ContextOf(b.gameObject)))
            {
                object result = Call(b, method);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
        }

        internal static void Awaken(Component c)
        {
            if (c is not MonoBehaviour b || b.m_awoken) return;
            b.m_awoken = true;
            // An Awake that returns an IEnumerator is started as a coroutine here, unlike Unity,
            // where Awake cannot act as a coroutine.
            object result = Call(b, "Awake");
            if (result is IEnumerator routine) StartCoroutine(b, routine);
            if (Object.Alive(b) && b.isActiveAndEnabled && !b.m_onEnableCalled)
            {
                b.m_onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is not MonoBehaviour b || !b.m_awoken || !Object.Alive(b)) return;
            if (b.isActiveAndEnabled && !b.m_onEnableCalled)
            {
                b.m_onEnableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.isActiveAndEnabled && b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject root, bool active)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (c is not MonoBehaviour b) continue;
                if (active)
                {
                    if (!b.m_awoken && b.gameObject.activeInHierarchy) Awaken(b);
                    else EnabledChanged(b);
                }
                else
                {
                    EnabledChanged(b);
                    StopCoroutines(b);
                }
            }
        }

        public static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)so.ShallowCopy();
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }

            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObject(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);

            clone.name = source.name + "(Clone)";
            clone.transform.m_parent = null;
            if (parent is not null) clone.transform.SetParent(parent, false);
            clone.transform.position = position ?? source.transform.position;
            clone.transform.rotation = rotation ?? source.transform.rotation;

            if (clone.activeInHierarchy)
                foreach (MonoBehaviour b in clone.GetComponentsInChildren<MonoBehaviour>())
                    if (Object.Alive(b)) Awaken(b);

            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false)
            {
                layer = source.layer,
                tag = source.tag,
                m_activeSelf = source.m_activeSelf
            };
            map[source] = go;
            foreach (Component c in source.m_components)
            {
                if (!Object.Alive(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachClone(copy);
                map[c] = copy;
                if (c is Transform t)
                {
                    var ct = (Transform)copy;
                    ct.localPosition = t.localPosition;
                    ct.localRotation = t.localRotation;
                    ct.localScale = t.localScale;
                }

                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
            }

            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }

            return go;
        }

        private static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) &&
                                          t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                    BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType()!, array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map, depth));
                    return newList;
            }

            Type type = value.GetType();
            // Reference fields whose type is not marked Serializable or lies in a System namespace
            // (a Dictionary, for one), and objects nested past depth 7, are shared by reference
            // between original and clone. Unity does not serialize such values, so there the clone
            // keeps whatever its own constructor or field initializer gives.
            if (type.IsValueType || !type.IsSerializable || depth > 7 || type.Namespace?.StartsWith("System") == true) return value;
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        public static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            s_destroyQueue.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity));
        }

        private static readonly List<Object> s_endOfFrame = new();

        private static void FlushDestroyed()
        {
            for (int i = s_destroyQueue.Count - 1; i >= 0; i--)
            {
                if (!float.IsNegativeInfinity(s_destroyQueue[i].at)) continue;
                s_endOfFrame.Add(s_destroyQueue[i].obj);
                s_destroyQueue.RemoveAt(i);
            }

            foreach (Object obj in s_endOfFrame.ToArray()) DestroyNow(obj);
            s_endOfFrame.Clear();
        }

        public static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, true);
                go.m_destroyed = true;
                go.transform.m_parent?.m_children.Remove(go.transform);
                s_sceneObjects.Remove(go);
                return;
            }

            if (obj is Component component)
            {
                // Destroying a Transform is ignored without a message here, where Unity logs an
                // error that the Transform cannot be destroyed.
                if (component is Transform) return;
                DestroyComponent(component, false);
                component.gameObject.m_components.Remove(component);
                return;
            }

            obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c, bool withObject)
        {
            if (c is MonoBehaviour b && b.m_awoken)
            {
                using (EnterContext(ContextOf(b.gameObject)))
                {
                    if (b.m_onEnableCalled)
                    {
                        b.m_onEnableCalled = false;
                        Call(b, "OnDisable");
                    }

                    Call(b, "OnDestroy");
                }

                StopCoroutines(b);
                CancelInvoke(b, null);
            }

            c.m_destroyed = true;
        }

        /// <summary>Destroys every scene object but those kept by DontDestroyOnLoad, as a scene change does.</summary>
        public static void ClearScene()
        {
            foreach (GameObject go in s_sceneObjects.ToArray())
                if (Object.Alive(go) && go.transform.parent is null && !s_dontDestroy.Contains(go)) DestroyNow(go);
            s_destroyQueue.RemoveAll(d => !Object.Alive(d.obj));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner, m_context = CaptureContext() };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.FindAll(c => c.m_owner == (object)owner)) StopCoroutine(co);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || Time.time < co.m_resumeAt || (co.m_waitFor != null && !co.m_waitFor.m_done)) continue;
                if (!Object.Alive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }

                co.m_waitFor = null;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            using (EnterContext(co.m_context))
            {
                while (co.m_stack.Count > 0)
                {
                    IEnumerator top = co.m_stack.Peek();
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        more = false;
                        co.m_stack.Clear();
                        break;
                    }

                    if (!more)
                    {
                        co.m_stack.Pop();
                        continue;
                    }

                    switch (top.Current)
                    {
                        case WaitForSeconds wait:
                            co.m_resumeAt = Time.time + wait.m_seconds;
                            return;
                        case Coroutine other:
                            co.m_waitFor = other;
                            co.m_resumeAt = 0f;
                            return;
                        case IEnumerator nested:
                            co.m_stack.Push(nested);
                            continue;
                        default:
                            co.m_resumeAt = Time.time + 1e-6f;
                            return;
                    }
                }
            }

            co.m_done = true;
            s_coroutines.Remove(co);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_invokes.Add(new PendingInvoke
                { Target = target, Method = method, At = Time.time + time, Repeat = repeat, Context = CaptureContext() });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            s_invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            s_invokes.Exists(i => i.Target == (object)target && i.Method == method);

        private static void RunInvokes()
        {
            foreach (PendingInvoke pending in s_invokes.ToArray())
            {
                if (pending.At > Time.time || !s_invokes.Contains(pending)) continue;
                if (!Object.Alive(pending.Target))
                {
                    s_invokes.Remove(pending);
                    continue;
                }

                if (pending.Repeat > 0f) pending.At += pending.Repeat;
                else s_invokes.Remove(pending);
                if (!pending.Target.gameObject.activeInHierarchy) continue;
                using (EnterContext(pending.Context)) Call(pending.Target, pending.Method);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// A plain field that any code can write, unlike Unity's read-only property. Only Step
        /// advances it, by the scaled delta.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Application
    {
        public static bool isBatchMode;
    }

    /// <summary>Where the engine, the game and the plug-ins print: the host shows it, tests read it.</summary>
    public static class Output
    {
        public static event Action<string> Written;
        public static readonly List<string> Errors = new();

        public static void Write(string line) => Written?.Invoke(line);
    }

    public static class Debug
    {
        public static void Log(object message) => Output.Write(message?.ToString());
        public static void LogWarning(object message) => Output.Write("Warning: " + message);

        public static void LogError(object message)
        {
            Output.Errors.Add(message?.ToString());
            Output.Write("Error: " + message);
        }

        public static void LogException(Exception exception) => LogError(exception);
    }
}
