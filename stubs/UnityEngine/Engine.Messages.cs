// Stand-in for the Unity engine: messages by name (reflection), Invoke and coroutines of the player loop
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Calls methods by name through reflection for messages, delayed Invoke calls and
        /// coroutines. Each lookup is cached per runtime type, name and argument count, and a
        /// missing method is cached as null too. Invoke entries and coroutines sit in static lists.
        /// Each frame, RunInvokes and RunCoroutines walk copies of those lists, so calls made
        /// during the walk can add or remove entries. A coroutine takes its next step once Ready
        /// finds its yielded value satisfied. Finish marks a coroutine done, which lets any routine
        /// waiting on it go on.
        /// </summary>
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        // The first method of that name walking up from the runtime class, whatever its access
        // (scripts hide Awake/Start/Update with `new`); at that level the one taking argCount arguments if any.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo found;
            if (s_methods.TryGetValue((type, name, argCount), out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length == argCount) found = m;
                }
            s_methods[(type, name, argCount)] = found;
            return found;
        }

        // Calls the message on the component; a returned IEnumerator runs as a coroutine. False when there is no such method.
        internal static bool Send(Component c, string name, bool hasArg, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasArg ? 1 : 0);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            object result;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return true;
            }
            if (result is IEnumerator && c is MonoBehaviour && Object.Alive(c))
                StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
            return true;
        }

        // SendMessage: every component of the object that has the method, private or not, enabled or not.
        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
                if (Object.Alive(c)) received |= Send(c, name, value != null, value);
            return received;
        }

        // Invoke runs on scaled time, also on disabled or inactive scripts, as in Unity.
        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(i => i.target == target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(inv)) continue;
                if (!Object.Alive(inv.target)) { s_invokes.Remove(inv); continue; }
                if (inv.time > Time.time) continue;
                s_invokes.Remove(inv);
                if (!Send(inv.target, inv.method, false, null))
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // Runs the routine to its first yield at once, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, hasValue ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine;
            try { routine = m.Invoke(owner, args) as IEnumerator; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            return StartCoroutine(owner, routine, methodName);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == owner && which(co)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.m_done) { Finish(co); return; }
            object y = co.m_routine.Current;
            if (y is IEnumerator) y = StartCoroutine(co.m_owner, (IEnumerator)y, null);
            co.m_wait = y;
            co.m_frame = Time.frameCount;
            WaitForSeconds wait = y as WaitForSeconds;
            if (wait != null) co.m_until = Time.time + wait.m_seconds;
        }

        // Waits: null or anything else one frame, WaitForSeconds scaled time, WaitForEndOfFrame,
        // a nested coroutine until it ends, any object with a bool isDone until it is true.
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.m_wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= co.m_frame) return false;
            if (y is WaitForSeconds) return Time.time >= co.m_until;
            if (y is Coroutine) return ((Coroutine)y).m_done;
            PropertyInfo isDone = y == null ? null : y.GetType().GetProperty("isDone");
            if (isDone != null && isDone.PropertyType == typeof(bool)) return (bool)isDone.GetValue(y, null);
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!Object.Alive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }
    }
}
