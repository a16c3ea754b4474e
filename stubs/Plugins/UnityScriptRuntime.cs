// Stand-in for the Boo / UnityScript runtime (not that runtime): the two services that compiled
// UnityScript calls in ProjectileDecals, coercing a value to a type and enumerating a collection
// with write-back of the current element.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>
        /// The value itself when it already is of the type, else a conversion of it.
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, toType);
        }
    }
}

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        sealed class ListEnumerator : IEnumerator
        {
            internal readonly IList list;
            internal int index = -1;

            internal ListEnumerator(IList list) { this.list = list; }

            public object Current => list[index];
            public bool MoveNext() => ++index < list.Count;
            public void Reset() => index = -1;
        }

        public static IEnumerator GetEnumerator(object collection) =>
            collection is IList list ? new ListEnumerator(list) : ((IEnumerable)collection).GetEnumerator();

        /// <summary>
        /// Writes the value back into the list at the enumerator's place; other collections are
        /// left as they are.
        /// </summary>
        public static void Update(IEnumerator enumerator, object newValue)
        {
            if (enumerator is ListEnumerator e && !e.list.IsReadOnly) e.list[e.index] = newValue;
        }
    }
}
