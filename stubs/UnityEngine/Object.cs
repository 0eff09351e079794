// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, Transform. Scene objects run their messages through Engine; prefabs are assets and never do.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        internal int m_instanceId = ++s_nextId;
        internal bool m_destroyed;
        private string m_name = string.Empty;

        public virtual string name
        {
            get => m_name;
            set => m_name = value ?? string.Empty;
        }

        public int GetInstanceID() => m_instanceId;

        /// <summary>
        /// Gives only the name. Unity's Object.ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        internal static bool Alive(Object o) => o is not null && !o.m_destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return !Alive(a);
            if (a is null) return !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive(this);

        public override int GetHashCode() => m_instanceId;

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_instanceId = ++s_nextId;
            copy.m_destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Marks the root of whatever hierarchy the object is in, so a child protects its whole
            // tree. Unity honours DontDestroyOnLoad only for root GameObjects or components on
            // them, and warns otherwise.
            if (go is not null) Engine.s_dontDestroy.Add(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, null, null, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Instantiate(original, position, rotation, parent);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new();
        internal bool m_isAsset;
        internal bool m_activeSelf = true;
        private Transform m_transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_transform = new Transform { m_gameObject = this };
            m_components.Add(m_transform);
            if (!asset) Engine.s_sceneObjects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_isAsset && !m_destroyed && m_activeSelf &&
                                         (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var rect = (Transform)Activator.CreateInstance(type, true);
                rect.m_gameObject = this;
                rect.TakeOver(m_transform);
                m_components[m_components.IndexOf(m_transform)] = rect;
                m_transform = rect;
                return rect;
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            if (activeInHierarchy) Engine.Awaken(component);
            return component;
        }

        internal void AttachClone(Component component)
        {
            component.m_gameObject = this;
            if (component is Transform t)
            {
                m_components[0] = t;
                m_transform = t;
            }
            else
            {
                m_components.Add(component);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component is Object o ? Alive(o) : component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (Alive(c) && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!Alive(go) || (!includeInactive && !go.m_activeSelf)) return;
            foreach (Component c in go.m_components)
                if (Alive(c) && c is T t) list.Add(t);
            foreach (Transform child in go.m_transform.m_children)
                Collect(child.gameObject, list, includeInactive);
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive != activeInHierarchy) Engine.ActivationChanged(this, activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get => m_gameObject is null ? base.name : m_gameObject.name;
            set
            {
                if (m_gameObject is null) base.name = value;
                else m_gameObject.name = value;
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_enabled && Alive(m_gameObject) && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_onEnableCalled;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs here. Unity also calls Awake and OnEnable on a new
            // ScriptableObject instance.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            return so;
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new();
        private Vector3 m_localPosition;
        private Quaternion m_localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            m_localPosition = old.m_localPosition;
            m_localRotation = old.m_localRotation;
            m_parent = old.m_parent;
            m_children.AddRange(old.m_children);
            foreach (Transform child in m_children) child.m_parent = this;
            if (m_parent is not null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
        }

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_localRotation;
            set => m_localRotation = value;
        }

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent
        {
            get => m_parent;
            set => SetParent(value);
        }

        public Transform root => m_parent is null ? this : m_parent.root;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = newParent;
            newParent?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        /// <summary>
        /// localScale plays no part here or in InverseTransformPoint, so position and
        /// TransformPoint treat every ancestor as unscaled. Unity applies the lossy scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
    }

    public class RectTransform : Transform
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new();
        internal object m_context;
        internal float m_resumeAt;
        internal Coroutine m_waitFor;
        internal bool m_done;
    }
}
