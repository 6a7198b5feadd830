// Stand-in for the Unity engine (UnityEngine): the player loop. Messages by name through
// reflection, waking, frames with fixed steps, coroutines, cloning, destroying and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a player loop over a shared list of game objects. Frame advances the clocks and
    /// finishes pending scene loads. It then runs fixed steps (FixedUpdate, then contacts), then
    /// Update, animators, coroutines, end-of-frame coroutines and due destroys, in that order. Wake
    /// gives a live component Awake and then OnEnable, and Build holds both back until a whole
    /// build or clone is wired; Start runs just before a component's first broadcast message.
    /// Messages are found by reflection and cached per type and name, and an enumerator they return
    /// is started as a coroutine; Reset clears all the shared static state.
    /// </summary>
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        internal static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static int building;
        static long serial;
        static long buildSerial;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject g)
        {
            g.serial = ++serial;
            objects.Add(g);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.ToArray().Where(g => g.activeInHierarchy);
        }

        #region messages
        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                // The most derived declaration only, at any access level.
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>
        /// Calls the named method if the component has one; an exception is logged, as Unity does,
        /// and the frame goes on.
        /// </summary>
        internal static object Send(Component c, string name, object value, bool hasValue)
        {
            var method = Method(c.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                var args = method.GetParameters().Length == 0 ? null : new[] { value };
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Call(Component c, string name)
        {
            var result = Send(c, name, null, false);
            if (result is IEnumerator routine && c is MonoBehaviour mono)
            {
                StartCoroutine(mono, routine);
            }
        }
        #endregion

        #region waking
        static bool Live(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy;
        }

        static bool Enabled(Component c)
        {
            return !(c is Behaviour b) || b.enabled;
        }

        internal static Component Create(Type type, GameObject g)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = g;
            g.components.Add(component);
            return component;
        }

        internal static void Wake(Component c)
        {
            if (building > 0 || !Live(c))
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (Enabled(c) && !c.enableCalled && Live(c))
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Disable(b);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var child in g.transform.children.ToArray())
            {
                foreach (var below in Tree(child.gameObject))
                {
                    yield return below;
                }
            }
        }

        internal static void ActivationChanged(GameObject g, bool wasActive)
        {
            bool active = g.activeInHierarchy;
            if (active == wasActive)
            {
                return;
            }
            // The object itself, whose own flag has just changed, and the active objects below it.
            foreach (var o in Tree(g).Where(o => o == g || o.activeSelf).ToArray())
            {
                foreach (var c in o.components.ToArray())
                {
                    if (active)
                    {
                        Wake(c);
                    }
                    else
                    {
                        Disable(c);
                        coroutines.RemoveAll(r => r.owner == c);
                    }
                }
            }
        }

        /// <summary>
        /// Objects built inside wake only once the whole build is wired.
        /// </summary>
        internal static void Build(Action build)
        {
            if (building++ == 0)
            {
                buildSerial = serial;
            }
            try
            {
                build();
            }
            finally
            {
                if (--building == 0)
                {
                    foreach (var g in objects.ToArray().Where(o => o.serial > buildSerial))
                    {
                        foreach (var c in g.components.ToArray())
                        {
                            Wake(c);
                        }
                    }
                }
            }
        }
        #endregion

        #region cloning
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = null;
            Build(() =>
            {
                var map = new Dictionary<Object, Object>();
                clone = CloneTree(original, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component source && !(source is Transform))
                    {
                        CopyFields(source, (Component)pair.Value, map);
                    }
                }
                clone.name = original.name + "(Clone)";
                clone.transform.localPosition = position;
                clone.transform.localRotation = rotation;
            });
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var g = new GameObject(original.name) { layer = original.layer, tag = original.tag };
            if (!original.activeSelf)
            {
                g.SetActive(false);
            }
            map[original] = g;
            map[original.transform] = g.transform;
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localRotation = original.transform.localRotation;
            g.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = Create(c.GetType(), g);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledField = b.enabledField;
                }
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.Detach();
                childClone.transform.parentField = g.transform;
            }
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        /// <summary>
        /// Serialized fields (public or [SerializeField]) of the game's scripts, every field of the
        /// stand-ins' own components; references into the cloned hierarchy point at the clones.
        /// </summary>
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized ||
                        !(own || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (CopyValue(f.GetValue(source), map, out var value))
                    {
                        f.SetValue(copy, value);
                    }
                }
            }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    CopyValue(array.GetValue(i), map, out var item);
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    CopyValue(element, map, out var item);
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (type.IsSerializable && !(type.Namespace ?? "").StartsWith("System") && !(value is Delegate))
            {
                var result = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsNotSerialized && CopyValue(f.GetValue(value), map, out var item))
                    {
                        f.SetValue(result, item);
                    }
                }
                copy = result;
                return true;
            }
            return false;
        }
        #endregion

        #region destroying
        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject g)
            {
                var tree = Tree(g).ToArray();
                foreach (var c in tree.SelectMany(o => o.components).ToArray())
                {
                    Disable(c);
                }
                foreach (var c in tree.SelectMany(o => o.components).ToArray())
                {
                    if (c.awoken)
                    {
                        Call(c, "OnDestroy");
                    }
                }
                g.transform.Detach();
                foreach (var o in tree)
                {
                    foreach (var c in o.components)
                    {
                        Forget(c);
                    }
                    o.destroyed = true;
                    objects.Remove(o);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                Disable(c);
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds wait)
            {
                c.resumeAt = Time.time + wait.seconds;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.frame >= Time.frameCount)
            {
                return false;
            }
            switch (c.waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt - 1e-5f;
                case Coroutine child:
                    return child.done;
                case AsyncOperation operation:
                    return operation.isDone;
                case WaitForEndOfFrame _:
                    return false;
                default:
                    return true;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c) || !Live(c.owner))
                {
                    continue;
                }
                if (endOfFrame ? c.waitFor is WaitForEndOfFrame : Ready(c))
                {
                    Step(c);
                }
            }
        }
        #endregion

        #region frame
        static void Broadcast(string message)
        {
            foreach (var g in ActiveObjects().ToArray())
            {
                foreach (var c in g.components.ToArray())
                {
                    if (Live(c) && c.awoken && c is Behaviour b && b.enabled)
                    {
                        if (!c.started)
                        {
                            c.started = true;
                            Call(c, "Start");
                        }
                        if (Live(c) && b.enabled)
                        {
                            Call(c, message);
                        }
                    }
                }
            }
        }

        internal static void Frame(float frameTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.delta = frameTime * Time.timeScale;
            Time.time += Time.delta;
            foreach (var load in loads.ToArray())
            {
                loads.Remove(load);
                Build(scenes[load.Key]);
                load.Value.isDone = true;
            }
            Input.BeginFrame();
            Time.fixedPending += Time.delta;
            // The catch-up loop has no cap, so a long frame runs as many fixed steps as fit in it,
            // unlike Unity, which limits the fixed time simulated per frame by its maximum allowed
            // timestep.
            while (Time.fixedPending >= Time.fixedDeltaTime - 1e-5f)
            {
                Time.fixedPending -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step();
                Time.inFixedStep = false;
            }
            // Only FixedUpdate and Update are broadcast here, and no LateUpdate is ever sent,
            // unlike Unity, which calls LateUpdate after Update on each enabled behaviour every
            // frame.
            Broadcast("Update");
            // Animators update after every script's Update.
            foreach (var animator in ActiveObjects().SelectMany(g => g.components.OfType<Animator>()).ToArray())
            {
                if (Live(animator) && animator.awoken && animator.enabled)
                {
                    animator.Step();
                }
            }
            // Coroutines waiting on null or WaitForSeconds resume here, after the animators have
            // stepped, unlike Unity, where they resume after Update but before the animation
            // update.
            StepCoroutines(false);
            StepCoroutines(true);
            foreach (var pair in destroys.ToArray())
            {
                if (pair.Value <= Time.time + 1e-5f)
                {
                    destroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            loads.Clear();
            scenes.Clear();
            assets.Clear();
            building = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.contacts.Clear();
            PlayerPrefs.values = null;
            AudioListener.volume = 1f;
            Application.loadedLevelName = null;
            Host.QuitRequested = false;
        }
        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
