/*
 * Extends sequences with helpers that LINQ leaves out, or that add a caller-supplied hint to their
 * exception messages. Several helpers build on each other: the plain ForEach feeds the indexed
 * one, the one-argument MinBy supplies the default comparer, Single relies on the hinted
 * SingleOrDefault, and SequenceEqual wraps its delegate in a private comparer. AsEnumerable,
 * Append and DistinctBy are deferred, while ForEach, MinBy and the hinted First and Single
 * variants enumerate as soon as they are called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace VelnoLin.Fundamentals.UI.Controls.Extensions
{
    public static class IEnumerableExtensions
    {
        #region ExtendedLinq

        /// <summary>
        ///     A enumerable extension to decide whether the enumerable is null or empty.
        /// </summary>
        /// <typeparam name="TItem">
        ///     Generic type parameter.
        /// </typeparam>
        /// <param name="enumerable">
        ///     The enumerable to act on.
        /// </param>
        /// <returns>
        ///     true if null or empty, false if not.
        /// </returns>
        [DebuggerNonUserCode]
        public static bool IsNullOrEmpty<TItem>(this IEnumerable<TItem> enumerable)
        {
            // Any stops after the first element, so a deferred sequence is only started, not run
            // to the end.
            return enumerable == null || !enumerable.Any();
        }

        /// <summary>
        /// A enumerable extension to decide whether the enumerable is not null or not empty.
        /// </summary>
        /// <typeparam name="TItem">Generic type parameter.</typeparam>
        /// <param name="enumerable">The enumerable to act on.</param>
        /// <returns>true if not null and not empty, false if not.</returns>
        [DebuggerNonUserCode]
        public static bool IsNotNullOrEmpty<TItem>(this IEnumerable<TItem> enumerable)
        {
            return !enumerable.IsNullOrEmpty();
        }

        /// <summary>
        /// returns single item. Can be useful 
        /// </summary>
        /// <typeparam name="TItem"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public static IEnumerable<TItem> AsEnumerable<TItem>(this TItem item)
        {
            // As an iterator, nothing runs until the result is enumerated; the item is yielded
            // once even when it is null.
            yield return item;
        }

        /// <summary>
        /// Concat is deferred, so the item is added only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public static IEnumerable<TItem> Append<TItem>(this IEnumerable<TItem> enumerable, TItem item) => enumerable.Concat(item.AsEnumerable());

        [DebuggerNonUserCode]
        public static IEnumerable<TItem> ForEach<TItem>(this IEnumerable<TItem> enumeration, Action<TItem> action)
        {
            // The index argument is dropped, so both overloads share one loop.
            return enumeration.ForEach((item, i) => action(item));
        }

        [DebuggerNonUserCode]
        public static IEnumerable<TItem> ForEach<TItem>(this IEnumerable<TItem> enumeration, Action<TItem, int> action)
        {
            if (action == null)
            {
                throw new ArgumentException("Action must not be null.");
            }

            int i = 0;
            // Runs at once over the whole sequence; i starts at 0, so for items a and b the action
            // sees (a,0) and then (b,1).
            foreach (TItem item in enumeration)
            {
                action(item, i++);
            }

            // The source itself is returned, so a deferred source is evaluated again by whoever
            // enumerates the result.
            return enumeration;
        }

        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            // Comparer<TKey>.Default orders keys through their IComparable implementation.
            return source.MinBy(selector, Comparer<TKey>.Default);
        }

        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        {
            if (source == null)
            {
                throw new ArgumentException("Source must not be null.");
            }
            if (selector == null)
            {
                throw new ArgumentException("Selector must not be null.");
            }
            if (comparer == null)
            {
                throw new ArgumentException("Comparer must not be null.");
            }
            using (IEnumerator<TSource> sourceIterator = source.GetEnumerator())
            {
                // An empty sequence throws instead of returning a default, because there is no
                // minimum to report.
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence was empty");
                }
                TSource min = sourceIterator.Current;
                TKey minKey = selector(min);
                while (sourceIterator.MoveNext())
                {
                    TSource candidate = sourceIterator.Current;
                    TKey candidateProjected = selector(candidate);
                    // A strict less-than keeps the earliest element among equal keys: keys 3, 1, 1
                    // return the second element.
                    if (comparer.Compare(candidateProjected, minKey) < 0)
                    {
                        min = candidate;
                        minKey = candidateProjected;
                    }
                }
                return min;
            }
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<Tuple<TKey, TValue>> tuples)
        {
            // Enumerable.ToDictionary throws ArgumentException when an Item1 value repeats.
            return tuples.ToDictionary(key => key.Item1, value => value.Item2);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource item in source)
            {
                // HashSet.Add returns false for a key already seen, so only the first item for
                // each key is yielded, lazily and in source order.
                if (seenKeys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        public static bool SequenceEqual<T>(
            this IEnumerable<T> first,
            IEnumerable<T> second,
            Func<T, T, bool> equalityCompareFunc)
        {
            // Wraps the delegate in an EqualityComparer so the standard SequenceEqual can use it;
            // the lengths and the order of elements must still match.
            return first.SequenceEqual(second, MyEqComparer<T>.Create(equalityCompareFunc));
        }

        private class MyEqComparer<T> : EqualityComparer<T>
        {
            private readonly Func<T, T, bool> _equals;

            public static IEqualityComparer<T> Create(Func<T, T, bool> equals)
            {
                return new MyEqComparer<T>(equals);
            }

            public MyEqComparer(Func<T, T, bool> equals) => _equals = equals;

            public override bool Equals(T x, T y)
            {
                return _equals(x, y);
            }

            /// <summary>
            /// GetHashCode throws, so this comparer suits only callers that compare pairs through
            /// Equals alone, as SequenceEqual does.
            /// </summary>
            public override int GetHashCode(T obj) => throw new NotSupportedException();
        }

        public static T First<T>(this IEnumerable<T> instance, string errorHint)
        {
            // Emptiness is detected through a null result, so a null first element throws the same
            // exception as an empty sequence.
            var tmp = instance.FirstOrDefault();
            if (tmp == null)
            {
                throw new InvalidOperationException(errorHint + " - Sequence contains no elements.");
            }
            return tmp;
        }

        public static T Single<T>(this IEnumerable<T> instance, string errorHint)
        {
            // Calls the hinted SingleOrDefault below, so more than one element throws there with
            // the hint, and an empty sequence throws here.
            var tmp = instance.SingleOrDefault(errorHint);
            if (tmp == null)
            {
                throw new InvalidOperationException(errorHint + " - Sequence contains no elements.");
            }
            return tmp;
        }

        public static T SingleOrDefault<T>(this IEnumerable<T> instance, string errorHint)
        {
            // ToList runs the whole sequence before the count is checked.
            var tmp = instance.ToList();
            if (tmp.Count > 1)
            {
                throw new InvalidOperationException(errorHint + " - Sequence contains more than one element.");
            }

            // Zero elements give default(T); exactly one gives that element.
            return tmp.FirstOrDefault();
        }
        public static bool In<T>(this T elem, params T[] elems)
        {
            // The params array lets a call read as x.In(a, b, c); Contains compares with default
            // equality.
            return elems.Contains(elem);
        }
        #endregion
    }
}
