/*
 * LINQ-style helpers that materialize sequences, draw random elements or orderings, and pick the
 * elements sharing a minimum key. ElemenentsWithMin and GetRandomDistinctElements are deferred, so
 * they run when enumerated, not when called.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace GalsaNia.Core.Util
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> AsMultiEnumerable<T>(this IEnumerable<T> @this)
        {
            // Collections pass through unchanged; any other sequence is copied to an array, so
            // enumerating it again does not rerun its query.
            return (@this as ICollection<T>) ?? @this.ToArray();
        }

        public static IEnumerable<T> GetRandomDistinctElements<T>(this IList<T> @this, int count)
        {
            // Because the method is an iterator, this check runs on first enumeration, not at the
            // call.
            if (count > @this.Count)
                throw new ArgumentException("count > this.Count", "count");
            
            var random = new Random();
            var indexList = new List<int>(@this.Count);
            for (int index = 0; index < @this.Count; index++) indexList.Add(index);

            // Each draw removes the picked index from the pool, so no element repeats; a count of
            // 0 yields nothing.
            while (count > 0)
            {
                int listIndex = random.Next(indexList.Count);
                int elemIndex = indexList[listIndex];
                indexList.RemoveAt(listIndex);
                --count;
                yield return @this[elemIndex];
            }
        }

        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }



        public static T[] AsArray<T>(this IEnumerable<T> @this)
        {
            return @this == null
                       ? null
                       : (@this as T[]) ?? @this.ToArray();
        }

        public static List<T> AsList<T>(this IEnumerable<T> @this)
        {
            return @this == null
                       ? null
                       : (@this as List<T>) ?? @this.ToList();
        }

        public static IEnumerable<T> ElemenentsWithMin<T, TCompare>(this IEnumerable<T> @this, Func<T, TCompare> func)
            where TCompare : IComparable
        {
            var minElement = default(T);
            bool found = false;

            // The filter reads minElement and found as the loop updates them, so only strictly
            // smaller keys pass. For keys 3, 1, 2, 1, the first 1 ends up as the minimum.
            foreach (var each in @this.Where(each => !found || func(each).CompareTo(func(minElement)) < 0))
            {
                minElement = each;
                found = true;
            }

            // Deferred query returning every element tied with the minimum, which is both 1s in
            // that example.
            return @this.Where(each => func(minElement).CompareTo(func(each)) == 0);
        }

        private static readonly Random _random = new Random();


        public static IEnumerable<T> Randomized<T>(this IEnumerable<T> @this)
        {
            return @this.OrderBy(item => _random.Next()).ToList();
        }

        public static IEnumerable<T> Randomized<T>(this IEnumerable<T> @this, int seed)
        {
            var random = new Random(seed);
            return @this.OrderBy(item => random.Next()).ToList();
        }
    }
}
