// Part of the engine stand-in: finds and calls the script messages (Awake, Update, OnClick...) by
// name through reflection, private ones included, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name) {
            MethodInfo found;
            if (s_Cache.TryGetValue((type, name), out found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length > found.GetParameters().Length) found = m;
                }
                if (found != null) break;
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        // Calls the message if the target has it; a returned IEnumerator runs as a coroutine.
        public static bool Call(object target, string name, object arg = null) {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        public static void Invoke(object target, MethodInfo m, object arg) {
            object result;
            try {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1) args = new[] { arg != null || !ps[0].ParameterType.IsValueType ? arg : Activator.CreateInstance(ps[0].ParameterType) };
                result = m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Engine.ReportException(e.InnerException ?? e);
                return;
            }
            var routine = result as IEnumerator;
            var mb = target as MonoBehaviour;
            if (routine != null && mb != null) Coroutines.Start(mb, routine, null);
        }

        // Sends to every script on the object; returns whether any had the method.
        public static bool SendToObject(GameObject go, string name, object arg) {
            bool any = false;
            foreach (var c in go.m_Components.ToArray()) {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                any |= Call(c, name, arg);
            }
            return any;
        }
    }
}
