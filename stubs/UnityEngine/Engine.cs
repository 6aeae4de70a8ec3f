// Stand-in for the Unity engine: the runtime behind the API (object registry, frame loop,
// messages by name, wake-up rules, destroy, instantiate copies, coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static int assetMode, deferring;
        internal static bool inFrame;

        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }

        internal static void Register(GameObject go)
        {
            go.isAsset = assetMode > 0;
            (go.isAsset ? assets : live).Add(go);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived method of that name taking the given arguments (or none), private and inherited ones too.
        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            var key = (type, name, args.Length);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found == null) found = m;
                    if (ps.Length != args.Length || ps.Length == 0) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length; i++)
                        if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) ok = false;
                    if (ok) { found = m; break; }
                }
            methods[key] = found;
            return found;
        }

        // Calls the method by name; exceptions are logged as Unity does and the frame goes on.
        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                // Any message that returns IEnumerator is started as a coroutine, Update and the
                // other per-frame messages included; Unity logs an error for those and does not
                // run them.
                if (r is IEnumerator e && mb.go.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }
        internal static void LogException(Exception e)
        {
            var lines = (e.StackTrace ?? "").Split('\n');
            Debug.Write("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", Array.FindAll(lines, l => !l.TrimStart().StartsWith("at System."))), true);
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enableSent; }
        static void Broadcast(string name, bool needStarted = true)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runs(mb) && (mb.started || !needStarted)) Send(mb, name);
        }

        // ---- wake-up and enable/disable ----
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go.isAsset) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                if (deferring > 0) return;
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool on = active && mb.awoken && mb.enabled;
            if (on != mb.enableSent)
            {
                mb.enableSent = on;
                Send(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!active) StopCoroutines(mb);
        }
        internal static void RefreshTree(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (Transform ch in t.children.ToArray()) RefreshTree(ch);
        }
        // After a scene build: wakes every active, not yet awoken script in creation order.
        internal static void WakePending()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.awoken) Refresh(mb);
        }

        // ---- destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g ? g.isAsset : o is Component c && c.go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            pendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.timeD + t));
        }
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                go.transform.parentField = null;
                Kill(go.transform);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                KillComponent(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Kill(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray()) if (!(c is Transform)) KillComponent(c);
            foreach (Transform ch in t.children.ToArray()) Kill(ch);
            t.destroyed = true;
            t.go.destroyed = true;
        }
        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }
        static void FlushDestroys()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
                if (pendingDestroy[i].Value <= Time.timeD + 1e-6)
                {
                    Object o = pendingDestroy[i].Key;
                    pendingDestroy.RemoveAt(i--);
                    DestroyNow(o);
                }
            live.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---- instantiate ----
        static readonly Assembly stubs = typeof(Engine).Assembly;

        internal static Object Clone(Object original, Transform parent, bool posed, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                // The copy is made without running a constructor, so fields that the copy step
                // below skips stay zero or null instead of taking their initializers; Unity
                // constructs the new instance first and then copies serialized data into it.
                var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.id = Object.NewId();
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<Component>();
            GameObject root = CopyTree(src, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], pairs[i].GetType(), map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform;
            if (posed) { rt.SetParent(parent, false); rt.position = pos; rt.rotation = rot; }
            else if (parent != null) rt.SetParent(parent, false);
            else
            {
                rt.SetParent(null, false);
                rt.position = src.transform.position;
                rt.rotation = src.transform.rotation;
            }
            if (assetMode == 0) RefreshTree(rt);
            return (Object)map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(src.transform.GetType(), src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelfField;
            go.transform.SetLocal(src.transform);
            map[src] = go;
            for (int i = 0; i < src.comps.Count; i++)
            {
                Component c = i == 0 ? go.comps[0] : go.AddRaw(src.comps[i].GetType());
                map[src.comps[i]] = c;
                pairs.Add(src.comps[i]);
                pairs.Add(c);
            }
            foreach (Transform ch in src.transform.children)
            {
                Transform t = CopyTree(ch.go, map, pairs).transform;
                t.parentField = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }
        // Engine bookkeeping lives in these types and is never copied.
        static bool Bookkeeping(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
        }
        // Stand-in types: every field. Project types: what Unity serializes.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (Bookkeeping(t)) continue;
                bool engine = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(All))
                    if (engine ? !f.IsLiteral : Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            // An element type that is itself an array or List passes this check, so nested
            // collections such as int[][] or List<List<int>> are copied; Unity's serializer does
            // not serialize those.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return DeepCopied(t);
        }
        static bool DeepCopied(Type t)
        {
            if (!t.IsClass || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
                || t.Assembly == stubs && (t.Namespace ?? "").StartsWith("UnityEngine");
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null stays null in the copy; Unity's serializer does not keep null in a field of a
            // serializable plain class and gives the copy a new instance there.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            // Structs are returned as they are, so a struct holding a List or array shares it
            // between original and copy; Unity serializes such a struct field by field and gives
            // the copy its own collections.
            if (t.IsValueType || v is string) return v;
            if (v is Delegate d) return Repoint(d, map);
            // A plain object reached twice is copied once and shared, so two fields pointing to
            // one object still point to one object in the copy; Unity serializes such objects by
            // value and the copy gets two separate ones.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (!DeepCopied(t)) return v;
            object n = t.GetConstructor(All, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, t, map);
            return n;
        }

        // A listener on an object inside the copy calls the copy, as Unity re-points persistent
        // listeners; a lambda's captured objects are re-pointed the same way.
        static Delegate Repoint(Delegate d, Dictionary<object, object> map)
        {
            object target = d.Target;
            object copy = target is Object ? CopyValue(target, map) : Captures(target) ? CopyCaptures(target, map) : target;
            return copy == target ? d : Delegate.CreateDelegate(d.GetType(), copy, d.Method);
        }
        static bool Captures(object o)
        {
            return o != null && o.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false);
        }
        static object CopyCaptures(object c, Dictionary<object, object> map)
        {
            if (map.TryGetValue(c, out object done)) return done;
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(c.GetType());
            map[c] = n;
            foreach (FieldInfo f in c.GetType().GetFields(All))
            {
                object v = f.GetValue(c);
                f.SetValue(n, v is Object ? CopyValue(v, map) : Captures(v) ? CopyCaptures(v, map) : v);
            }
            return n;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true;
        }
        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; return; }
                if (!c.done && !more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.frame = Time.frameCount;
                c.wait = y as YieldInstruction;
                if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
                return;
            }
        }
        static void ResumeCoroutines(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && due(c)) Advance(c);
        }
        static bool Plain(Coroutine c)
        {
            if (c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) return false;
            if (c.wait is WaitForSeconds) return c.frame < Time.frameCount && Time.timeD >= c.until - 1e-6;
            if (c.wait is Coroutine other) return other.done;
            return c.frame < Time.frameCount;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.timeD + 1e-6 || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                if (!Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- the frame ----
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Runs(mb)) { mb.started = true; Send(mb, "Start"); }
        }
        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Time.Advance();
                EngineHost.RaiseFrameStarted();
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame here; Unity runs
                // zero or more fixed steps in a frame, as many as the elapsed time needs.
                Broadcast("FixedUpdate");
                Physics.Step();
                ResumeCoroutines(c => c.wait is WaitForFixedUpdate);
                RunStarts();
                Broadcast("Update");
                RunInvokes();
                ResumeCoroutines(Plain);
                Broadcast("LateUpdate");
                GUI.drawn.Clear();
                // OnGUI is called once per frame here; Unity calls it once for each GUI event,
                // with at least a layout and a repaint pass in a frame.
                Broadcast("OnGUI");
                ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
                FlushDestroys();
            }
            finally { inFrame = false; }
            RunPendingScene();
        }

        // ---- scenes ----
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string pendingScene, sceneName = "";
        internal static int sceneIndex = -1;
        static bool loading;

        internal static void RequestScene(string name)
        {
            if (scenes.FindIndex(s => s.Key == name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
            if (!inFrame && !loading) RunPendingScene();
        }
        // A load asked for during a load (by a builder or an Awake) follows it.
        static void RunPendingScene()
        {
            while (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                loading = true;
                try { LoadSceneNow(s); }
                finally { loading = false; }
            }
        }
        static void LoadSceneNow(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed && go.transform.parentField == null && !go.dontDestroy) DestroyNow(go);
            pendingDestroy.RemoveAll(p => !Object.Alive(p.Key));
            live.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            sceneName = name;
            sceneIndex = index;
            deferring++;
            try { scenes[index].Value(); }
            finally { deferring--; }
            WakePending();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) Send(mb, "OnLevelWasLoaded", index);
        }

        internal static void Reset()
        {
            foreach (GameObject g in live) Obliterate(g);
            foreach (GameObject g in assets) Obliterate(g);
            live.Clear(); assets.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); scenes.Clear(); prefabs.Clear();
            pendingScene = null; sceneName = ""; sceneIndex = -1;
            assetMode = deferring = 0;
            loading = inFrame = false;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Physics.contacts.Clear();
            Time.Reset();
        }
        static void Obliterate(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
        }
    }
}
