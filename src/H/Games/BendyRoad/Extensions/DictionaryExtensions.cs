/*
 * Adds foreach enumeration without boxing, plus small LINQ-like queries, to Dictionary. Each wraps
 * the dictionary's struct enumerator in GCFreeEnumerator, whose GetEnumerator returns itself so
 * foreach can bind to it by pattern. Count, All, Any, FirstOrDefault and ToStringFull walk the
 * entries through the same wrapper with MoveNext and Current. As with any Dictionary enumerator,
 * changing the dictionary during a walk makes the next MoveNext throw.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace H.Games.BendyRoad.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Value-type wrapper: a copy carries its own position, so read Current from the same
        /// variable you advance.
        /// </summary>
        public struct GCFreeEnumerator<TKey, TValue>
        {
            private Dictionary<TKey, TValue>.Enumerator enumerator;

            public GCFreeEnumerator(Dictionary<TKey, TValue> collection)
            {
                this.enumerator = collection.GetEnumerator();
            }

            public KeyValuePair<TKey, TValue> Current
            {
                get
                {
                    return enumerator.Current;
                }
            }

            /// <summary>
            /// Returns a copy of itself, so a foreach over Each() binds to this struct rather than
            /// to a boxed IEnumerator.
            /// </summary>
            public GCFreeEnumerator<TKey, TValue> GetEnumerator()
            {
                return this;
            }

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }
        }

        public static GCFreeEnumerator<TKey, TValue> Each<TKey, TValue>(this Dictionary<TKey, TValue> collection)
        {
            return new GCFreeEnumerator<TKey, TValue>(collection);
        }

        /// <summary>
        /// Counts the entries that match; a null predicate yields 0 instead of throwing.
        /// </summary>
        public static int Count<TKey, TValue>(this Dictionary<TKey, TValue> collection, Predicate<KeyValuePair<TKey, TValue>> predicate)
        {
            if (predicate == null) return 0;
            int count = 0;
            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);
            while (e.MoveNext())
            {
                if (predicate(e.Current))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Stops at the first failing entry; an empty dictionary yields true, while a null
        /// predicate yields false.
        /// </summary>
        public static bool All<TKey, TValue>(this Dictionary<TKey, TValue> collection, Predicate<KeyValuePair<TKey, TValue>> predicate)
        {
            if (predicate == null) return false;

            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);
            while (e.MoveNext())
            {
                if (!predicate(e.Current))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops at the first match; a null predicate yields false.
        /// </summary>
        public static bool Any<TKey, TValue>(this Dictionary<TKey, TValue> collection, Predicate<KeyValuePair<TKey, TValue>> predicate)
        {
            if (predicate == null) return false;

            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);
            while (e.MoveNext())
            {
                if (predicate(e.Current))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first entry in enumeration order, or a pair with default key and value when
        /// the dictionary is empty.
        /// </summary>
        public static KeyValuePair<TKey, TValue> FirstOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> collection)
        {
            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);

            return e.MoveNext() ? e.Current : default;
        }

        /// <summary>
        /// Returns the first entry that matches, in enumeration order, or a default pair if none
        /// matches.
        /// </summary>
        public static KeyValuePair<TKey, TValue> FirstOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> collection, Predicate<KeyValuePair<TKey, TValue>> predicate)
        {
            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);
            while (e.MoveNext())
            {
                if (predicate(e.Current))
                {
                    return e.Current;
                }
            }

            return default;
        }

        /// <summary>
        /// Formats entries as key=value pairs; e.g. {a:1, b:2} gives "{ a=1, b=2 }", null gives
        /// "null" and empty gives "{}".
        /// </summary>
        public static string ToStringFull<TKey, TValue>(this Dictionary<TKey, TValue> collection)
        {
            if (collection == null)
            {
                return "null";
            }

            if (collection.Count <= 0)
            {
                return "{}";
            }

            StringBuilder list = new StringBuilder();
            list.Append("{ ");

            GCFreeEnumerator<TKey, TValue> e = new GCFreeEnumerator<TKey, TValue>(collection);

            while (e.MoveNext())
            {
                list.Append(e.Current.Key);
                list.Append("=");
                list.Append(e.Current.Value);
                list.Append(", ");
            }

            // Drops the separator after the last pair; at least one pair exists here because the
            // empty case has already returned.
            list.Remove(list.Length - 2, 2);

            list.Append(" }");

            return list.ToString();
        }
    }
}
