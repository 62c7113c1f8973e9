// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain record-keeping; the lifecycle messages are called by name as Unity does (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Returns only the name, whereas Unity's Object.ToString also appends the type in
        /// parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isPrefab;
        bool active = true;

        /// <summary>
        /// A plain field, so any string is kept here, whereas Unity's tag setter rejects a tag that
        /// is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isPrefab = Engine.buildingPrefab;
            components.Add(new Transform { gameObjectRef = this });
            if (!isPrefab) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isPrefab) return false;
                for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        internal void SetActiveQuiet(bool value) { active = value; }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() where T : class
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            List<T> list = new List<T>();
            collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void collect<T>(Transform t, List<T> list, bool includeInactive) where T : class
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isPrefab) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) collect(child, list, includeInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            // While Engine.building is nonzero, no Wake call happens here, whereas Unity's
            // AddComponent on an active object runs Awake at once.
            if (Engine.building == 0 && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                object result;
                try { result = m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e); continue; }
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public T GetComponent<T>() where T : class { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() where T : class { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy) Engine.SetEnabled(this, value);
            }
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string methodName;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMessage(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
        }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
    }
}
