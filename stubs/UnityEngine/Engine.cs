// The stand-in's engine loop (not Unity API): the scene's objects, the life-cycle messages,
// Invoke timers, deferred Destroy, Instantiate's copy of serialized fields, and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> running = new List<Behaviour>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int loading;
        static float fixedClock;

        class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        #region Scene
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> All()
        {
            var stack = new Stack<Transform>(roots.Where(r => !r.isAsset).Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (GameObject go in All().ToList())
            {
                if (!go.activeInHierarchy || go.isDestroyed) continue;
                if (go is T) yield return go as T;
                foreach (T c in go.components.OfType<T>().ToList()) if (!c.isDestroyed) yield return c;
            }
        }

        internal static void Clear()
        {
            DG.Tweening.DOTween.KillAll();
            foreach (GameObject go in roots.Where(r => !r.isAsset).ToList()) DestroyNow(go);
            toDestroy.Clear();
        }
        #endregion

        #region Life cycle
        internal static void Send(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            try { m.Invoke(b, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[key] = m;
        }

        internal static void OnComponentAdded(Component c)
        {
            var b = c as Behaviour;
            if (b != null && loading == 0 && c.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void OnActiveChanged(GameObject go, bool was)
        {
            if (loading > 0 || go.activeInHierarchy == was) return;
            if (was) Deactivate(go); else Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                if (!b.isDestroyed && go.activeInHierarchy) Wake(b);
            foreach (Transform t in go.transform.children.ToList())
                if (t.gameObject.activeSelf && go.activeInHierarchy) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Refresh(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.isAwake) { b.isAwake = true; Send(b, "Awake"); }
            Refresh(b);
        }

        internal static void Refresh(Behaviour b)
        {
            bool run = b.enabled && b.isAwake && !b.isDestroyed && b.gameObject.activeInHierarchy;
            if (run == b.isRunning) return;
            b.isRunning = run;
            if (run)
            {
                running.Add(b);
                if (!b.isStarted) toStart.Add(b);
                Send(b, "OnEnable");
            }
            else
            {
                running.Remove(b);
                Send(b, "OnDisable");
            }
        }
        #endregion

        #region Destroy and Instantiate
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                go.transform.isDestroyed = true;
                go.isDestroyed = true;
                Transform p = go.transform.myParent;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                return;
            }
            var comp = obj as Component;
            // Unity refuses to destroy a Transform and logs an error; here destroying a Transform
            // destroys its whole GameObject.
            if (comp is Transform && !comp.gameObject.isDestroyed) { DestroyNow(comp.gameObject); return; }
            var b = obj as Behaviour;
            if (b != null)
            {
                if (b.isRunning) { b.isRunning = false; running.Remove(b); Send(b, "OnDisable"); }
                if (b.isAwake) Send(b, "OnDestroy");
                invokes.RemoveAll(i => i.target == b);
            }
            obj.isDestroyed = true;
            if (comp != null) comp.gameObject.components.Remove(comp);
        }

        internal static Object Instantiate(Object original, Pose? pose)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (src == null)
            {
                Object copy = original is Material ? ((Material)original).CloneMaterial() : original.Copy();
                copy.isDestroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            loading++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            finally { loading--; }
            clone.name = src.name + "(Clone)";
            clone.transform.localScale = src.transform.localScale;
            clone.transform.position = pose.HasValue ? pose.Value.position : src.transform.position;
            clone.transform.rotation = pose.HasValue ? pose.Value.rotation : src.transform.rotation;
            if (clone.activeInHierarchy) Activate(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(true);
            map[src] = go;
            foreach (Component c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            CopyFields(src, go, map);
            if (parent == null) AddRoot(go);
            else { go.transform.myParent = parent; parent.children.Add(go.transform); }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (t.IsValueType) { object copy = v; CopyFields(v, copy, map); return copy; }
            if (t.IsSerializable)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Unity leaves a field of a type it cannot serialize at the value the new object's
            // constructor and initialisers gave it; here that field is set to null on the clone.
            return null;
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour b, string name, float time, float repeat)
        {
            if (Find(b.GetType(), name) == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { target = b, method = name, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name)
        {
            invokes.RemoveAll(i => i.target == b && (name == null || i.method == name));
        }
        internal static bool IsInvoking(MonoBehaviour b, string name)
        {
            return invokes.Any(i => i.target == b && i.method == name);
        }
        #endregion

        #region Frames
        internal static void Frame(float dt, Action input)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            RunStarts();
            fixedClock += Time.deltaTime;
            while (fixedClock >= Time.fixedDeltaTime && Time.timeScale > 0f)
            {
                fixedClock -= Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step();
            }
            Call("Update");
            if (input != null) input();
            RunInvokes();
            Animator.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            AudioSource.Tick(Time.deltaTime);
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            Call("LateUpdate");
            // Called once per frame here; Unity calls OnGUI once for each GUI event, so at least
            // for layout and repaint every frame.
            Call("OnGUI");
            EndOfFrame();
        }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                var list = toStart.ToList();
                toStart.Clear();
                foreach (Behaviour b in list)
                    if (b.isRunning && !b.isStarted) { b.isStarted = true; Send(b, "Start"); }
            }
        }

        static void Call(string message)
        {
            foreach (Behaviour b in running.ToList())
                if (b.isRunning && b.isStarted) Send(b, message);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.isDestroyed) { invokes.Remove(i); continue; }
                // A repeat of 0 is raised to 0.0001 seconds here and a negative one runs once;
                // Unity's InvokeRepeating throws for a rate of 0.00001 or below.
                if (i.repeat >= 0f) i.due += Math.Max(i.repeat, 0.0001f); else invokes.Remove(i);
                Send(i.target, i.method);
            }
        }

        internal static void EndOfFrame()
        {
            var due = toDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) { toDestroy.Remove(p); DestroyNow(p.Key); }
            SceneManagement.SceneManager.LoadPending();
        }
        #endregion
    }

    internal static class Tags
    {
        static readonly List<string> tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        static readonly string[] layers = new string[32];
        static readonly HashSet<int> ignored = new HashSet<int>();

        static Tags()
        {
            layers[0] = "Default"; layers[1] = "TransparentFX"; layers[2] = "Ignore Raycast"; layers[4] = "Water"; layers[5] = "UI";
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectSettings", "TagManager.txt");
            if (!System.IO.File.Exists(file)) return;
            foreach (string line in System.IO.File.ReadAllLines(file))
            {
                // Tags, layers and ignored layer pairs come from a text file here, read once.
                // Unity keeps tags and layers in TagManager.asset and the layer collision matrix
                // in the physics settings.
                string[] parts = line.Split(new[] { ' ' }, 3);
                if (parts[0] == "tag") tags.Add(parts[1]);
                else if (parts[0] == "layer") layers[int.Parse(parts[1])] = parts[2];
                else if (parts[0] == "ignore") { int a = NameToLayer(parts[1]), b = NameToLayer(parts[2]); ignored.Add(a * 32 + b); ignored.Add(b * 32 + a); }
            }
        }

        internal static void Check(string tag)
        {
            if (!tags.Contains(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
        }
        internal static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
        internal static string LayerToName(int layer) { return layers[layer] ?? ""; }
        /// <summary>The layer collision matrix: pairs of layers that never touch.</summary>
        internal static bool Collide(int a, int b) { return !ignored.Contains(a * 32 + b); }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
