// The start program: a fresh start of the game in this process, as when the app opens anew. The
// game's static fields (its singletons, registries and caches) go back to what they held before the
// game first ran: values are put back, collections are emptied, singletons are dropped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Host
{
    static class Statics
    {
        static List<(FieldInfo field, object value)> snapshot;

        static IEnumerable<Type> Types() =>
            new[] { Assembly.Load("Game"), Assembly.Load("Stubs") }.SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters && t.Namespace?.StartsWith("UnityEngine") != true);

        public static void Restore()
        {
            if (snapshot == null)
            {
                snapshot = new List<(FieldInfo, object)>();
                foreach (var t in Types())
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral) snapshot.Add((f, Copy(f.GetValue(null))));
                }
                return;
            }
            foreach (var (f, value) in snapshot)
            {
                object now = f.GetValue(null);
                if (f.IsInitOnly)
                {
                    if (now is IList list && !(now is Array)) list.Clear();
                    else now?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(now, null);
                }
                else f.SetValue(null, Copy(value));
            }
        }

        /// <summary>Values and strings as they are, arrays copied, collections new and empty; other objects kept.</summary>
        static object Copy(object v)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Array a) return a.Clone();
            if (v is IEnumerable && v.GetType().GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(v.GetType());
            return v;
        }
    }
}
