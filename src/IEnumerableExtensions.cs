using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// The items in ascending order of their keys; items with equal keys keep their order.
        /// </summary>
        public static IEnumerable<T> OrderBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return Enumerable.OrderBy(source, keySelector);
        }
    }
}
