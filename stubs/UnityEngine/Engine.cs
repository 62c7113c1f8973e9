// Stand-in for the Unity player loop: the host registers scenes and prefabs and steps frames here.
// Lifecycle messages, coroutines, Instantiate, Destroy and level loads work as Unity's do, in plain form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, int> sceneIndex = new Dictionary<string, int>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int building;
        internal static bool buildingPrefab;
        static int loadedLevel = -1;

        /// <summary>Where notices and Debug.Log lines go; the host prints them.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Notice(string text) { Output(text); }


        public static void RegisterScene(string name, int index, Action build)
        {
            sceneIndex[name] = index;
            sceneBuilders[index] = build;
        }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

        internal static bool HasScene(string name) { return sceneIndex.ContainsKey(name); }
        internal static bool HasScene(int index) { return sceneBuilders.ContainsKey(index); }
        public static int SceneIndex(string name) { return sceneIndex.TryGetValue(name, out int i) ? i : -1; }
        internal static int LoadedLevel { get { return loadedLevel; } }

        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject p)) return p;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            return prefabs[path] = BuildTemplate(build);
        }

        /// <summary>Builds a prefab-like template in code (not in the scene; Instantiate makes live copies).</summary>
        public static GameObject BuildTemplate(Func<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            building++;
            try { return build(); }
            finally { building--; buildingPrefab = was; }
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static List<GameObject> Objects() { objects.RemoveAll(o => o.destroyed); return new List<GameObject>(objects); }

        /// <summary>Every live object in the scene, in creation order (the host's lookups).</summary>
        public static List<GameObject> AllObjects() { return Objects(); }
        public static List<GameObject> Roots() { return Objects().FindAll(o => o.transform.parent == null); }

        // ---- level loading ----
        public static void LoadLevel(int index)
        {
            if (!sceneBuilders.ContainsKey(index)) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
            // The old scene is destroyed and the new one built inside this call, whereas Unity
            // completes a non-async level load on the next frame.
            foreach (GameObject go in Objects())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            loadedLevel = index;
            Build(sceneBuilders[index]);
        }
        internal static void LoadAdditive(int index) { Build(sceneBuilders[index]); }

        static void Build(Action build)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(objects);
            building++;
            try { build(); }
            finally { building--; }
            List<GameObject> made = objects.FindAll(o => !before.Contains(o));
            foreach (GameObject go in made)
                if (go.transform.parent == null && !go.destroyed && go.activeInHierarchy) Activate(go);
        }

        // ---- lifecycle ----
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledFlag && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building > 0) return;
            foreach (Component c in go.components.ToArray()) { Wake(c); if (!go.activeInHierarchy) return; }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (value && !b.onEnableCalled) { b.onEnableCalled = true; Call(b, "OnEnable"); }
            else if (!value && b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found == null) found = m;
                    else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType
                        : ps[0].ParameterType.IsInstanceOfType(value) || (value is int && ps[0].ParameterType == typeof(float))))
                        { found = m; break; }
                }
            }
            methodCache[key] = found;
            return found;
        }

        static object Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour mb)) return null;
            MethodInfo m = FindMessage(b.GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0) return null;
            object result;
            try { result = m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e); return null; } // logged, the frame goes on
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
            return result;
        }

        // ---- frame loop ----
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            // Physics advances once a frame by the whole frame time and no FixedUpdate message is
            // sent, while Unity steps physics at a fixed interval and calls FixedUpdate before
            // each step.
            Physics.Step(Time.deltaTime);

            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
                if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live) if (b.started && IsLive(b)) Call(b, "Update");
            RunCoroutines(false);
            foreach (MonoBehaviour b in LiveBehaviours()) if (b.started && IsLive(b)) Call(b, "LateUpdate");
            Input.EndFrame();
            RunCoroutines(true);

            for (int i = timedDestroys.Count - 1; i >= 0; i--)
                if (timedDestroys[i].Key <= Time.time) { pendingDestroys.Add(timedDestroys[i].Value); timedDestroys.RemoveAt(i); }
            foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
            pendingDestroys.Clear();

            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.isDone) { loads.Remove(op); continue; }
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                loads.Remove(op);
                if (op.additive) LoadAdditive(op.level); else LoadLevel(op.level);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static bool IsLive(Behaviour b) { return !b.destroyed && b.enabledFlag && b.awoken && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour mb && IsLive(mb)) list.Add(mb);
            }
            return list;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
            owner.coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.done) return;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            if (y is WaitForSeconds w) co.waitFor = Time.time + w.seconds;
            else if (y is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested, null);
            else co.waitFor = y;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in Objects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.coroutines.Count == 0) continue;
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (!co.done && Ready(co, endOfFrame)) Step(co);
                    mb.coroutines.RemoveAll(co => co.done);
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is float until) return Time.time >= until;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0) timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a component comes back as the same object,
            // whereas Unity's Instantiate makes a copy, for example a new Material.
            if (source == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool was = buildingPrefab;
            buildingPrefab = false;
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            finally { building--; buildingPrefab = was; }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            // The clone takes the original's world scale as its local scale, while Unity copies
            // the original's local scale.
            copy.transform.localScale = source.transform.lossyScale;
            if (place != null) place(copy.transform);
            if (building == 0 && copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.SetActiveQuiet(source.activeSelf);
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRef = copy;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentRef = ct;
                ct.children.Add(cc.transform);
            }
            return copy;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map, 0));
        }

        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Delegate d)
            {
                if (d.Target != null && map.TryGetValue(d.Target, out object target) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                return d;
            }
            if (depth > 4 || value is string || value.GetType().IsValueType) return value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            Assembly asm = value.GetType().Assembly;
            if (asm == typeof(Engine).Assembly || asm.GetName().Name == "Assembly-CSharp")
            {
                // Nested objects from these assemblies are copied whether or not their class is
                // serializable, while Unity copies only serializable ones.
                object copy = value.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                map[value] = copy;
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
