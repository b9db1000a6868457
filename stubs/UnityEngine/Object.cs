// Stand-in for the Unity engine (no registry serves it): the object model of GameObjects and
// components, with the engine's messages found by reflection. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>
        /// The bare name is returned here; Unity's ToString adds the type name in parentheses after
        /// it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Destroys the object at the end of the frame (after t seconds when given).</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (!obj) return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here any object, even a child, marks its whole root tree as kept; Unity keeps only
            // root objects and just warns when given an object that has a parent.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (var c in go.components)
                    if (c is T found && (!(c is Behaviour b) || b.enabled)) return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Clone(original, null);
            GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
            // The pose is set after Clone has already run ActivateTree, so the clone's Awake and
            // OnEnable see the original's position and rotation; in Unity they already see the
            // given pose.
            go.transform.position = position;
            go.transform.rotation = rotation;
            return clone;
        }

        private static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) ((Component)pair.Value).CopyFieldsFrom(from, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.Register();
            copy.ActivateTree(true);
            return original is GameObject ? copy : map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isPrefab;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddNew(components.Length > 0 && components[0] == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
            EngineLoop.Register(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        /// <summary>The host's prefab: an object that stays out of the scene and is only cloned.</summary>
        public static GameObject CreatePrefab(string name)
        {
            EngineLoop.building++;
            var go = new GameObject(name) { isPrefab = true };
            EngineLoop.building--;
            EngineLoop.Unregister(go);
            return go;
        }

        /// <summary>A prefab with those components (a RectTransform first makes it a UI object).</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            EngineLoop.building++;
            var go = new GameObject(name, components) { isPrefab = true };
            EngineLoop.building--;
            EngineLoop.Unregister(go);
            return go;
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) ActivateTree(activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = AddNew(type);
            if (!EngineLoop.Defers(this) && activeInHierarchy) c.Activate(true);
            return c;
        }

        private Component AddNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // Each component copies the object's name only once, so a later rename, such as the
            // "(Clone)" suffix added in Clone, leaves the components with the old name; in Unity a
            // component's name is always its GameObject's.
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) list.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
                list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }

        /// <summary>
        /// Only the bare name is matched here; Unity's Find also accepts a path of names separated
        /// by slashes.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        /// <summary>
        /// A tag that no object has gives null here, whatever the string is; Unity throws for a tag
        /// that is not defined in its tag list.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            EngineLoop.SceneObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);

        internal void Register()
        {
            EngineLoop.Register(this);
            foreach (var child in transform.children) child.gameObject.Register();
        }

        internal void ActivateTree(bool on)
        {
            if (on && !activeInHierarchy) return;
            foreach (var c in components.ToArray()) c.Activate(on);
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.ActivateTree(on);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            EngineLoop.building++;
            var go = new GameObject(name, transform.GetType()) { tag = tag, layer = layer, active = active };
            EngineLoop.building--;
            EngineLoop.Unregister(go);
            map[this] = go;
            map[transform] = go.transform;
            go.transform.CopyPose(transform);
            foreach (var c in components.Skip(1))
            {
                var copy = go.AddNew(c.GetType());
                map[c] = copy;
            }
            foreach (var child in transform.children)
                child.gameObject.CopyTree(map).transform.SetParent(go.transform, false);
            return go;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            if (activeInHierarchy) foreach (var c in components) c.Activate(false);
            destroyed = true;
            transform.SetParent(null);
            foreach (var c in components.Skip(1).ToArray()) c.DestroyNow();
            transform.destroyed = true;
            EngineLoop.Unregister(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string value) => gameObject.CompareTag(value);

        internal virtual void Activate(bool on) { }

        internal virtual void DestroyNow()
        {
            if (destroyed) return;
            destroyed = true;
            gameObject.components.Remove(this);
        }

        /// <summary>Copies the serialized fields, re-pointing references inside the cloned tree.</summary>
        internal void CopyFieldsFrom(Component from, Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    f.SetValue(this, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a plain serializable class or a
            // Dictionary, ends up shared by the original and the clone here. Unity deep-copies
            // serializable class fields and does not serialize a Dictionary, so the clone keeps
            // its own initial one.
            return value;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal bool awoken;
        internal bool started;

        internal override void Activate(bool on)
        {
            if (on)
            {
                if (!awoken)
                {
                    awoken = true;
                    EngineLoop.Send(this, "Awake");
                }
                if (isEnabled && !destroyed) EngineLoop.Send(this, "OnEnable");
            }
            else
            {
                if (awoken && isEnabled) EngineLoop.Send(this, "OnDisable");
                OnDeactivate();
            }
        }

        internal virtual void OnDeactivate() { }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (awoken && isEnabled && gameObject.activeInHierarchy) EngineLoop.Send(this, "OnDisable");
            OnDeactivate();
            if (awoken) EngineLoop.Send(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        private readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)EngineLoop.FindMethod(GetType(), methodName).Invoke(this, null));

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.Runs(routine)) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) =>
            invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));

        public void CancelInvoke() => invokes.Clear();

        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.Value == methodName);

        public bool IsInvoking(string methodName) => invokes.Any(i => i.Value == methodName);

        internal void RunInvokes()
        {
            foreach (var due in invokes.Where(i => i.Key <= Time.time).ToList())
            {
                invokes.Remove(due);
                EngineLoop.Send(this, due.Value);
            }
        }

        internal override void OnDeactivate()
        {
            StopAllCoroutines();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the constructor arguments of HeaderAttribute and RangeAttribute; Unity
        /// keeps them in public readonly fields.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
