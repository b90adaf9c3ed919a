/*
 * Small extension helpers that run an action over a sequence, and dictionary lookups that either
 * insert a created value or fall back to a default when the key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TorriNo.Utils
{
    public static class Extensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }

        public static K GetValueOrCreate<T, K>(this Dictionary<T, K> dictionary, T key, Func<T, K> createFunc)
        {
            K val;
            if (dictionary.TryGetValue(key, out val))
                return val;

            // createFunc runs only when the key is missing, and its result is stored, so later
            // calls with the same key return that same value.
            val = createFunc(key);
            dictionary.Add(key, val);
            return val;
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // default(TValue) is the fallback, e.g. null for reference types or 0 for int.
            return GetValueOrDefault(dictionary, key, default(TValue));
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue ifNotFound)
        {
            TValue val;
            return dictionary.TryGetValue(key, out val) ? val : ifNotFound;
        }
    }
}
