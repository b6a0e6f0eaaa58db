/*
 * Swaps two list entries in place by index, using a temporary.
 */
using System.Collections.Generic;

namespace GalsaNia.Core.Util
{
    public static class ListExtensions
    {
        public static void Swap<T>(this IList<T> list, int n, int m)
        {
            T temp = list[n];
            list[n] = list[m];
            list[m] = temp;
        }
    }
}
